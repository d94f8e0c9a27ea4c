/*
 * Exposes a native parameter object through P/Invoke calls into bgr_shared.dll, so callers can
 * check it for validity and read its integer values by index. Each public method passes the
 * inherited instance handle to its matching native export and returns the result unchanged.
 */
namespace BGR.Interop.classes
{
    using Common.Logging.Interfaces;
    using System;
    using System.Runtime.InteropServices;

    public class BGRParamObject : BGR.interop.classes.BGRBase
    {
        /// <summary>
        /// The native bool is one byte, so it is marshalled as I1, not as a 4-byte Win32 BOOL.
        /// </summary>
        [DllImport("bgr_shared.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "BGRParamObject_IsValid", ExactSpelling = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        protected static extern bool BGRParamObject_IsValid(IntPtr pParamObject);
        /// <summary>
        /// Returns the number of integer values that the native object reports.
        /// </summary>
        [DllImport("bgr_shared.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "BGRParamObject_getIntValueCount", ExactSpelling = true)]
        protected static extern int BGRParamObject_getIntValueCount(IntPtr pParamObject);
        [DllImport("bgr_shared.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "BGRParamObject_getIntValue", ExactSpelling = true)]
        protected static extern int BGRParamObject_getIntValue(IntPtr pParamObject, int nNumber);
        private ILog log = Common.Logging.Classes.LogfileManager.Instance.GetCurrentClassLogger();
        public BGRParamObject(IntPtr _Instance) : base(_Instance)
        {
        }
        public bool IsValid()
        {
            return BGRParamObject_IsValid(this.instance);
        }
        public int GetIntValueCount()
        {
            return BGRParamObject_getIntValueCount(this.instance);
        }
        /// <summary>
        /// The nNumber index is passed to native code without any range check here, so callers
        /// should bound it by GetIntValueCount.
        /// </summary>
        public int GetIntValue(int nNumber)
        {
            return BGRParamObject_getIntValue(this.instance, nNumber);
        }
    }
}
