using System;

namespace Common.Logging.Interfaces
{
    /// <summary>
    /// Logger of one class.
    /// </summary>
    public interface ILog
    {
        void Exception(Exception ex);
    }
}
