// Stand-in for TaskEx of Microsoft.Bcl.Async (assembly Microsoft.Threading.Tasks), the async
// pack for .NET 4.0, which no registry here serves. On .NET 4.5 and later its members are those
// of Task, so each call hands on to Task.Run / Task.Delay.
namespace System.Threading.Tasks
{
    /// <summary>
    /// Task helpers of the .NET 4.0 async pack.
    /// </summary>
    public static class TaskEx
    {
        /// <summary>
        /// Runs the action on the thread pool.
        /// </summary>
        public static Task Run(Action action)
        {
            return Task.Run(action);
        }

        /// <summary>
        /// Runs the action on the thread pool, unless the token is cancelled first.
        /// </summary>
        public static Task Run(Action action, CancellationToken cancellationToken)
        {
            return Task.Run(action, cancellationToken);
        }

        /// <summary>
        /// Runs the function on the thread pool, unless the token is cancelled first.
        /// </summary>
        public static Task<TResult> Run<TResult>(Func<TResult> function, CancellationToken cancellationToken)
        {
            return Task.Run(function, cancellationToken);
        }

        /// <summary>
        /// Runs the asynchronous function on the thread pool; the returned task ends with it.
        /// </summary>
        public static Task Run(Func<Task> function)
        {
            return Task.Run(function);
        }

        /// <summary>
        /// Runs the asynchronous function on the thread pool, unless the token is cancelled first.
        /// </summary>
        public static Task Run(Func<Task> function, CancellationToken cancellationToken)
        {
            return Task.Run(function, cancellationToken);
        }

        /// <summary>
        /// Runs the asynchronous function on the thread pool; the returned task ends with its result.
        /// </summary>
        public static Task<TResult> Run<TResult>(Func<Task<TResult>> function)
        {
            return Task.Run(function);
        }

        /// <summary>
        /// A task that completes after the delay, or is cancelled with the token.
        /// </summary>
        public static Task Delay(int millisecondsDelay, CancellationToken cancellationToken)
        {
            return Task.Delay(millisecondsDelay, cancellationToken);
        }
    }
}
