using System;
using System.Threading;

namespace RaldaNo
{
    public static class TaskExtensions
    {
        /// <summary>
        /// Runs the action with the value and exception on the context when one is given (Send), else at once
        /// </summary>
        public static void ExecuteAction<T>(Action<T, Exception> action, T value, Exception exception, SynchronizationContext context)
        {
            if (context == null)
            {
                action(value, exception);
                return;
            }
            context.Send(_ => action(value, exception), null);
        }
    }
}
