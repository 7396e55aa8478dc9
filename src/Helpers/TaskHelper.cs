/*
 * Runs an action on the thread pool and blocks until it ends. Returns false once the token is
 * cancelled, while the task itself may keep running. An exception thrown by the action surfaces as
 * an AggregateException, not as false.
 */
namespace SOLVOFEN.NetExtension.Helpers;

public static class TaskHelper
{
    public static bool RunSyncWithCancellation(Action method, CancellationToken cancellationToken)
    {
        try
        {
            Task.Run(method, cancellationToken).Wait(cancellationToken);
        }
        catch (OperationCanceledException)
        {
            return false;
        }

        return true;
    }
}
