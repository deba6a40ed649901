/*
 * Wraps log4net loggers behind ILogWrapper, so the rest of the code depends only on that
 * interface. Each call to GetLogWrapper makes a new wrapper around the logger that log4net returns
 * for the type, and every wrapper method forwards directly to the matching ILog method.
 */
using System;
using log4net;

namespace RaldaNo.Logger
{
    /// <summary>
    /// Hands out log wrappers that write through log4net
    /// </summary>
    public static class LogWrapperManager
    {
        public static ILogWrapper GetLogWrapper(Type type)
        {
            // Makes a new wrapper on every call. log4net names the logger after the type's full
            // name, and its configuration decides which levels are written.
            return new LogWrapper(LogManager.GetLogger(type));
        }

        private class LogWrapper : ILogWrapper
        {
            private readonly ILog m_Log;

            public LogWrapper(ILog log)
            {
                m_Log = log;
            }

            public void Debug(object message)
            {
                m_Log.Debug(message);
            }

            public void DebugFormat(string format, params object[] args)
            {
                // args is forwarded as the params array, so log4net formats the message only when
                // debug output is enabled.
                m_Log.DebugFormat(format, args);
            }

            public void Info(object message)
            {
                m_Log.Info(message);
            }

            public void Warn(object message)
            {
                m_Log.Warn(message);
            }

            public void ErrorFormat(string format, params object[] args)
            {
                m_Log.ErrorFormat(format, args);
            }
        }
    }
}
