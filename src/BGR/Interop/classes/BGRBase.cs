/*
 * Serves as the base for interop wrappers over bgr_shared.dll: it hands a native instance pointer
 * up to BaseObject and supplies the one helper that turns a native UTF-16 string result into a
 * managed string and frees the native buffer. BGRApp passes each of its native string results
 * through that helper.
 */
using System;
using System.Runtime.InteropServices;
using Peru;

namespace BGR.interop.classes
{
    public class BGRBase : BaseObject
    {
        #region public mmebers (for readyness and general informations)
        #endregion public members (for readyness and general informations)

        #region protected mmebers (for readyness and general informations)
        protected const string DllName = "bgr_shared.dll";

        /*void BGR_ReleaseString( IntPtr pObject );*/
        [DllImport(DllName, EntryPoint = "BGR_ReleaseString", CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
        private static extern void BGR_ReleaseString(IntPtr pObject);

        /// <summary>
        /// Integer forms of false and true, 0 and 1.
        /// </summary>
        protected static int BGRBase_FALSE = 0;
        protected static int BGRBase_TRUE = 1;
        #endregion protected members (for readyness and general informations)

        #region private mmebers (for readyness and general informations)
        #endregion private members (for readyness and general informations)

        #region general methods
        /// <summary>
        /// The string must be copied before it is released. PtrToStringUni reads up to the
        /// terminating null, and only then does BGR_ReleaseString free the buffer; swapping the two
        /// would read freed memory. A zero pointer yields null, and zero is still passed to the
        /// release call.
        /// </summary>
        public static string getStringFromIntPtr(IntPtr p)
        {
            string sValue = Marshal.PtrToStringUni(p);
            BGR_ReleaseString(p);

            return sValue;
        }
        #endregion general methods

        #region object event
        #endregion object event

        #region constructor
        public BGRBase(IntPtr _Instance)
            : base(_Instance)
        {
        }
        #endregion constructor
    }
}
