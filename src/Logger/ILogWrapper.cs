namespace RaldaNo.Logger
{
    /// <summary>
    /// The log calls the project makes
    /// </summary>
    public interface ILogWrapper
    {
        void Debug(object message);

        void DebugFormat(string format, params object[] args);

        void Info(object message);

        void Warn(object message);

        void ErrorFormat(string format, params object[] args);
    }
}
