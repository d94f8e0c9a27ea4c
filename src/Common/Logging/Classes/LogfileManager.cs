using Common.Logging.Interfaces;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Common.Logging.Classes
{
    /// <summary>
    /// Hands out the loggers of the classes. The single object is reached through Instance.
    /// </summary>
    public class LogfileManager
    {
        #region private members
        private static LogfileManager _instance;
        #endregion private members

        #region public methods
        /// <summary>
        /// Created on first read and reused afterwards.
        /// </summary>
        public static LogfileManager Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new LogfileManager();
                return _instance;
            }
        }

        /// <summary>
        /// Logger named after the class of the calling method. It is not inlined, so that the
        /// caller's frame stays on the stack.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ILog GetCurrentClassLogger()
        {
            return new ClassLogger(new StackFrame(1, false).GetMethod().DeclaringType.FullName);
        }
        #endregion public methods

        /// <summary>
        /// Writes the class name and the exception through System.Diagnostics.Trace.
        /// </summary>
        private class ClassLogger : ILog
        {
            private string m_sClassName;

            public ClassLogger(string sClassName)
            {
                m_sClassName = sClassName;
            }

            public void Exception(Exception ex)
            {
                Trace.WriteLine(ex.ToString(), m_sClassName);
            }
        }
    }
}
