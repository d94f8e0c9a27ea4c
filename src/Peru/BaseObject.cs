using System;

namespace Peru
{
    /// <summary>
    /// Base of the managed wrappers over native engine objects. It holds the native handle that
    /// the derived classes pass to every native call.
    /// </summary>
    public class BaseObject
    {
        #region protected members
        /// <summary>
        /// Native handle of the wrapped object, IntPtr.Zero where there is none.
        /// </summary>
        protected IntPtr instance;
        #endregion protected members

        #region constructor
        public BaseObject(IntPtr _Instance)
        {
            instance = _Instance;
        }
        #endregion constructor
    }
}
