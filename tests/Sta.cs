using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using Xunit;

namespace RaldaNo.Tests
{
    /// <summary>
    /// Runs a job on a fresh STA thread with no SynchronizationContext, as a WinForms program's UI thread would
    /// </summary>
    internal static class Sta
    {
        public static void Run(Action job)
        {
            Exception error = null;
            var thread = new Thread(() =>
            {
                try
                {
                    job();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(60000), "the job did not end");
            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }
    }
}
