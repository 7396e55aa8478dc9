/*
 * Helpers that test or wait for a task reaching any end state.
 */
namespace SOLVOFEN.NetExtension.Extensions
{
    using System.Threading.Tasks;

    /// <summary>
    /// Расширения для класса Task.
    /// </summary>
    public static class TaskExtensions
    {
        public static bool IsFinished(this Task task) => task.IsCanceled || task.IsCompleted || task.IsFaulted;

        /// <summary>
        /// Wait throws when the task faulted or was canceled, so the catch turns that end into
        /// true; false means the timeout passed.
        /// </summary>
        public static bool WaitForAnyResult(this Task task, int millisecondsTimeout)
        {
            try
            {
                return task.Wait(millisecondsTimeout);
            }
            catch
            {
                //Unhandled exceptions recieved
                return true;
            }
        }
    }
}
