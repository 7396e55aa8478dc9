/*
 * Walks InnerException chains: one unwraps nested AggregateExceptions to the first exception in
 * the chain that is not one, the other joins every message from outermost to innermost, e.g.
 * "Outer; Inner".
 */
namespace SOLVOFEN.NetExtension.Extensions
{
    public static class ExceptionExtensions
    {
        public static Exception SkipAggregateExceptions(this Exception exception)
        {
            var currentException = exception;
            while (currentException is AggregateException aEx)
            {
                currentException = aEx.InnerException;
            }

            return currentException;
        }

        public static string JoinExceptionMessages(this Exception e, string joinSymbol = "; ")
        {
            var messages = new List<string>([e.Message]);
            var ex = e.InnerException;
            while (ex != null)
            {
                messages.Add(ex.Message);
                ex = ex.InnerException;
            }

            return string.Join(joinSymbol, messages);
        }
    }
}
