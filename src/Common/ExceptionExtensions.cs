using System;
using System.Collections.Generic;

namespace RaldaNo.Common
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// The exception's message followed by its inner exceptions' messages
        /// </summary>
        public static string GetExceptionMessage(this Exception exception)
        {
            var messages = new List<string>();
            for (var ex = exception; ex != null; ex = ex.InnerException)
            {
                messages.Add(ex.Message);
            }
            return string.Join(" -> ", messages);
        }
    }

    /// <summary>
    /// Nothing was found for a request
    /// </summary>
    public class NotFoundException : Exception
    {
        public NotFoundException(string message) : base(message)
        {
        }
    }
}
