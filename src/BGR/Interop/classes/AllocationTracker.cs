/*
 * Relays native allocation and free notifications into the .NET garbage collector, so unmanaged
 * memory held by the native library counts toward collection decisions. GlobalInstance yields one
 * lazily created tracker. Init hands the two static callbacks to the native side, and after that
 * each reported allocation adds memory pressure and each reported free removes it. Both callbacks
 * share a running byte total guarded by one lock.
 */
using System;
using System.Runtime.InteropServices;

namespace BGR.Interop.classes
{
    public class AllocationTracker : BGR.interop.classes.BGRBase
    {
        #region public mmebers (for readyness and general informations)
        #endregion public members (for readyness and general informations)

        #region protected mmebers (for readyness and general informations)
        [DllImport(DllName, EntryPoint = "POS_AllocationTracker_Init")]
        private static extern int POS_AllocationTracker_Init([MarshalAs(UnmanagedType.FunctionPtr)] OnAllocFunc AddMemoryPressureCallbackPtr,
                                                            [MarshalAs(UnmanagedType.FunctionPtr)] OnFreeFunc RemoveMemoryPressureCallbackPtr,
                                                            IntPtr pUserData);

        [UnmanagedFunctionPointer(CallingConvention.Winapi)]
        private delegate void OnAllocFunc(UInt32 nValue, IntPtr pUserData);
        [UnmanagedFunctionPointer(CallingConvention.Winapi)]
        private delegate void OnFreeFunc(UInt32 nValue, IntPtr pUserData);
        #endregion protected members (for readyness and general informations)

        #region private mmebers (for readyness and general informations)
        private static AllocationTracker _instance;
        #endregion private members (for readyness and general informations)

        #region public methods
        public static AllocationTracker GlobalInstance
        {
            get
            {
                if (_instance == null)
                    _instance = new AllocationTracker();
                return _instance;
            }
        }
        #endregion public methods

        #region constructor, destructor
        /// <summary>
        /// The base receives a zero instance pointer because the tracker wraps no native object of
        /// its own.
        /// </summary>
        private AllocationTracker ()
            :
            base(IntPtr.Zero)
        {
        }

        public void Init ()
        {
            // Both callbacks are registered with a zero user pointer, and both lambdas ignore
            // pUserData.
            POS_AllocationTracker_Init(m_OnAllocCallbackFunc, m_OnFreeCallbackFunc, IntPtr.Zero);
        }
        #endregion constructor, destructor

        #region general methods
        private static object counterLock = new object();
        /// <summary>
        /// Net bytes, reported as allocated minus freed; it is changed only inside counterLock so
        /// concurrent callbacks do not lose updates.
        /// </summary>
        private static long nCounter = 0;

        /// <summary>
        /// Held in a static field so the delegate stays reachable while native code keeps its
        /// function pointer; a collected delegate would leave native code calling a freed thunk.
        /// </summary>
        private static OnAllocFunc m_OnAllocCallbackFunc = new OnAllocFunc((nValue, pUserData) => {
            // GC.AddMemoryPressure throws on zero, so zero-byte reports are dropped before they
            // touch the counter or the GC.
            if (nValue > 0)
            {
                lock (counterLock)
                {
                    nCounter += nValue;
                }
                GC.AddMemoryPressure(nValue);
            }
        });

        private static OnFreeFunc m_OnFreeCallbackFunc = new OnFreeFunc((nValue, pUserData) => {
            if (nValue > 0)
            {
                lock (counterLock)
                {
                    nCounter -= nValue;
                }
                // Mirrors the amount added on allocation; for example, alloc 4096 then free 4096
                // returns both nCounter and the added pressure to where they started.
                GC.RemoveMemoryPressure(nValue);
            }
        });
        #endregion general methods
    }
}
