/*
 * Wraps one native image processor object from bgr_shared.dll as a managed class, with queries for
 * errors, sizes and unsaved changes, generic commands, export, a cutout workflow and a
 * change-background workflow. Every wrapper passes the inherited instance field as the first
 * native argument. Bool arguments become BGRBase_TRUE or BGRBase_FALSE, and string pointers go
 * through getStringFromIntPtr. The longer calls start a new STA worker thread and show a progress
 * window on the calling thread, which polls the worker every 50 ms and calls the application's
 * DoEvents between polls. When the worker ends, the caller hides the window and returns the status
 * the worker captured. The order of steps within the cutout and background workflows is left to
 * callers, because each wrapper passes its call straight through without tracking which step has
 * run.
 */
using BGR.interop.classes;
using Common;
using Common.Logging;
using Common.Logging.Classes;
using Common.Logging.Interfaces;
using Peru;
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using Uri = Peru.Uri;

namespace BGR.Interop.classes
{
    /// <summary>
    /// Managed state is only the image URI and a logger. Everything else is read from or sent to
    /// the native object on each call, so no size, flag or status is cached here between calls.
    /// </summary>
    public class BGR_ImageProcessorObject : BGRBase
    {
        // Private Deklarationen der unmanaged Dll
        [DllImport("bgr_shared.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
        private static extern IntPtr BGR_ImageProcessorObject_GetLoadingError(IntPtr pImageObject);

        /// <summary>
        /// Like the loading-error and last-command-error imports, this returns a raw pointer rather
        /// than a marshalled string, and the public wrapper converts it through
        /// getStringFromIntPtr.
        /// </summary>
        [DllImport("bgr_shared.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
        private static extern IntPtr BGR_ImageProcessorObject_GetLoadingErrorId(IntPtr pImageObject);


        [DllImport("bgr_shared.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
        private static extern IntPtr BGR_ImageProcessorObject_GetLastCommandError(IntPtr pImageObject);

        /// <summary>
        /// The engine returns a one-byte C++ bool, so the result is marshalled as I1 and not as a
        /// 4-byte Win32 BOOL, whose upper bytes the engine leaves unset.
        /// </summary>
        [DllImport("bgr_shared.dll", CallingConvention = CallingConvention.StdCall,  ExactSpelling = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        protected static extern bool BGR_ImageProcessorObject_IsValid(IntPtr pImageObject);

        [DllImport("bgr_shared.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
        private static extern IntPtr BGR_ImageProcessorObject_GetSupportedFileExtensionsSave(IntPtr pImageObject);

        /// <summary>
        /// GetWidth and GetHeight use this pair, while GetRealWidth and GetRealHeight use the
        /// image-pixel pair below. Each is a separate native query, and this side applies no
        /// conversion between them.
        /// </summary>
        [DllImport("bgr_shared.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
        protected static extern Int32 BGR_ImageProcessorObject_GetWidthForDisplayPixel(IntPtr pImageObject);

        [DllImport("bgr_shared.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
        protected static extern Int32 BGR_ImageProcessorObject_GetHeightForDisplayPixel(IntPtr pImageObject);

        [DllImport("bgr_shared.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
        protected static extern Int32 BGR_ImageProcessorObject_GetImageWidthPixel(IntPtr pImageObject);

        [DllImport("bgr_shared.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
        protected static extern Int32 BGR_ImageProcessorObject_GetImageHeightPixel(IntPtr pImageObject);

        /// <summary>
        /// The engine writes into memory owned by the caller. pTargetBuffer must point to at least
        /// nBufferSize bytes that stay valid for the whole call, since the pointer is passed
        /// through as a raw IntPtr.
        /// </summary>
        [DllImport("bgr_shared.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
        private static extern Int32 BGR_ImageProcessorObject_FillExternalBufferStream(IntPtr pImageProcessorObject,
            Int32 nType, IntPtr pTargetBuffer, Int32 nBufferSize, Int32 nWidth, Int32 nHeight);

        /// <summary>
        /// The DoCommand imports differ in the arguments that follow the command code. Where
        /// nParamCount is taken, it is forwarded exactly as given and never compared with the
        /// values actually passed.
        /// </summary>
        [DllImport("bgr_shared.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
		private static extern Int32 BGR_ImageProcessorObject_DoCommand(IntPtr pImageProcessorObject, UInt64 nCommand);

		/// <summary>
		/// Receives the HWND that DoCommandWithWindowHandle obtains from a WPF window.
		/// </summary>
		[DllImport("bgr_shared.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
		private static extern Int32 BGR_ImageProcessorObject_DoCommandWithWindowHandle(IntPtr pImageProcessorObject, UInt64 nCommand, IntPtr MainWindowHandle);

		[DllImport("bgr_shared.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
        private static extern Int32 BGR_ImageProcessorObject_DoCommand_5i(IntPtr pImageProcessorObject,
            UInt64 nCommand, Int32 nParamCount, Int32 nValue1, Int32 nValue2, Int32 nValue3, Int32 nValue4, Int32 nValue5);

        [DllImport("bgr_shared.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
        private static extern Int32 BGR_ImageProcessorObject_DoCommand_6i(IntPtr pImageProcessorObject,
            UInt64 nCommand, Int32 nParamCount, Int32 nValue1, Int32 nValue2, Int32 nValue3, Int32 nValue4, Int32 nValue5, Int32 nValue6);

        /// <summary>
        /// The arguments are passed by value in declared order: four Int32 values, then eight
        /// doubles from x1,y1 to x4,y4.
        /// </summary>
        [DllImport("bgr_shared.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
        private static extern Int32 BGR_ImageProcessorObject_DoCommand_4i_8f(IntPtr pImageProcessorObject,
            UInt64 nCommand, Int32 nParamCount, Int32 i1, Int32 i2,  Int32 i3, Int32 i4,  Double x1, Double y1, Double x2, Double y2, Double x3, Double y3, Double x4, Double y4);

        [DllImport("bgr_shared.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
        private static extern bool BGR_ImageProcessorObject_UpdateParams(IntPtr pImageProcessorObject, Int32 nQuality);

        /// <summary>
        /// Marshalled as I1 for the same reason given for IsValid.
        /// </summary>
        [DllImport("bgr_shared.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool BGR_ImageProcessorObject_HasUnsavedChanges(IntPtr pImageProcessorObject);

        /// <summary>
        /// This import and the two below return a 64-bit long. Their wrappers forward it unchanged
        /// and return -1 only when the call throws on the managed side.
        /// </summary>
        [DllImport("bgr_shared.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
        private static extern long BGR_ImageProcessorObject_HasAlreadyEffect(IntPtr pImageProcessorObject,UInt64 nCommand);

        [DllImport("bgr_shared.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
        private static extern long BGR_ImageProcessorObject_CommandNeedsUndo(IntPtr pImageProcessorObject, UInt64 nCommand);

        [DllImport("bgr_shared.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
        private static extern long BGR_ImageProcessorObject_RevertHistoryToId(IntPtr pImageProcessorObject, long nHistoryId);

        /// <summary>
        /// The URI goes out as a UTF-16 string and the status comes back through nResult by
        /// reference. The wrapper discards the returned pointer.
        /// </summary>
        [DllImport("bgr_shared.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
        private static extern IntPtr BGR_ImageProcessorObject_ExportAs(IntPtr pImageProcessorObject,
            [MarshalAs(UnmanagedType.LPWStr)] string sUri, ref Int32 nResult);

        // Change Background Interface
        [DllImport("bgr_shared.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
        private static extern Int32 BGR_ImageProcessorObject_ChangeBackground_Init(IntPtr pImageProcessorObject);

        /// <summary>
        /// nBreak is an Int32 flag that the wrapper builds from a bool, and the two offsets pass
        /// through unchanged.
        /// </summary>
        [DllImport("bgr_shared.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
        private static extern Int32 BGR_ImageProcessorObject_ChangeBackground_EndInit(IntPtr pImageProcessorObject, Int32 nBreak, Double fOffsetX, Double fOffsetY);

        /// <summary>
        /// Fills four caller-owned doubles by reference. The wrapper starts them at zero, so a call
        /// that writes nothing yields an empty Rect at the origin.
        /// </summary>
        [DllImport("bgr_shared.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
        private static extern Int32 BGR_ImageProcessorObject_ChangeBackground_GetOriginalOverlayRect(IntPtr pImageProcessorObject,  ref Double fFGImageOffsetX,
            ref Double fFGImageOffsetY, ref Double fFGImageWidth, ref Double fFGImageHeight);

        [DllImport("bgr_shared.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
        private static extern Int32 BGR_ImageProcessorObject_ChangeBackground_HandleDirectCommand(IntPtr pImageProcessorObject, UInt64 nCommand);

        /// <summary>
        /// The background image URI goes out as a UTF-16 string. The wrapper turns a null URI into
        /// an empty string before the call.
        /// </summary>
        [DllImport("bgr_shared.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
        private static extern Int32 BGR_ImageProcessorObject_ChangeBackground_SetBackgroundModeAndImage(IntPtr pImageProcessorObject,
            Int32 nBGMode, Int32 nColorMode, [MarshalAs(UnmanagedType.LPWStr)] string sBackgroundImageUri);

        /// <summary>
        /// bKeepAspectRatio is an Int32 flag, and the fitted width and height come back through the
        /// two ref doubles.
        /// </summary>
        [DllImport("bgr_shared.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
        private static extern Int32 BGR_ImageProcessorObject_ChangeBackground_UpdateOverlayImage(IntPtr pImageProcessorObject,
            Int32 nOpacity, Double fPositionX, Double fPositionY,  Double fDestinationWidth, Double fDestinationHeight,
            Int32 bKeepAspectRatio, ref Double fResultWidth, ref Double fResultHeight);

        [DllImport("bgr_shared.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
        private static extern Int32 BGR_ImageProcessorObject_ChangeBackground_MoveOverlayImage(IntPtr pImageProcessorObject, Double fPositionX, Double fPositionY);

        [DllImport("bgr_shared.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
        private static extern Int32 BGR_ImageProcessorObject_ChangeBackground_UpdateBGImage(IntPtr pImageProcessorObject, Int32 nBlurFactor);

        /// <summary>
        /// Both sizes come back by reference into locals that the wrapper zeroes first.
        /// </summary>
        [DllImport("bgr_shared.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
        private static extern Int32 BGR_ImageProcessorObject_ChangeBackground_GetOverlayImageSize(IntPtr pImageProcessorObject, ref Double fWidth, ref Double fHeight);


        // Cutout Interface
        [DllImport("bgr_shared.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
        private static extern Int32 BGR_ImageProcessorObject_ObjectDetection_Init(IntPtr pImageProcessorObject,
			Int32 nAddRed, Int32 nAddGreen, Int32 nAddBlue, Int32 nRemoveRed, Int32 nRemoveGreen, Int32 nRemoveBlue);

        [DllImport("bgr_shared.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
        private static extern Int32 BGR_ImageProcessorObject_Objectdetection_DoCutoutStep1(IntPtr pImageProcessorObject);

		/// <summary>
		/// The matting mode, two thresholds and erode size are plain Int32 values that the threaded
		/// wrapper forwards unchanged.
		/// </summary>
		[DllImport("bgr_shared.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
		private static extern Int32 BGR_ImageProcessorObject_Objectdetection_DoCutoutStep2(IntPtr pImageProcessorObject,
			Int32 nMattingMode, Int32 nForegroundThreshold, Int32 nBackgroundThreshold, Int32 nErodeSize);

		/// <summary>
		/// Takes the same four tuning values as step 2, preceded by a frame given as X, Y, Width
		/// and Height doubles.
		/// </summary>
		[DllImport("bgr_shared.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
		private static extern Int32 BGR_ImageProcessorObject_ObjectDetection_DoObjectDetectionInFrame(IntPtr pImageProcessorObject,
            double X, double Y, double Width, double Height,
            Int32 nMattingMode, Int32 nForegroundThreshold, Int32 nBackgroundThreshold, Int32 nErodeSize);

		[DllImport("bgr_shared.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
		private static extern Int32 BGR_ImageProcessorObject_Objectdetection_StartUsermaskEdit(IntPtr pImageProcessorObject);

		/// <summary>
		/// Each call adds one shape at an offset with a radius, and nMaskMode is forwarded as
		/// given.
		/// </summary>
		[DllImport("bgr_shared.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
		private static extern Int32 BGR_ImageProcessorObject_Objectdetection_AddUserMaskShape(IntPtr pImageProcessorObject, 
            Int32 nMaskMode, double fOffsetX, double fOffsetY, double fRadius);

		/// <summary>
		/// nCancel carries BGRBase_TRUE or BGRBase_FALSE, as mapped from a bool by the threaded
		/// wrapper.
		/// </summary>
		[DllImport("bgr_shared.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
		private static extern Int32 BGR_ImageProcessorObject_Objectdetection_FinishUserMaskEdit(IntPtr pImageProcessorObject, Int32 nCancel);

        [DllImport("bgr_shared.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
        private static extern Int32 BGR_ImageProcessorObject_ObjectDetection_EndInit(IntPtr pImageProcessorObject, Int32 nBreak);

        [DllImport("bgr_shared.dll", CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
        private static extern Int32 BGR_ImageProcessorObject_ObjectDetection_Reset(IntPtr pImageProcessorObject);


        /// <summary>
        /// Set once in the constructor and never reassigned in this class. ActualUri and both
        /// export paths return it.
        /// </summary>
        private Uri m_ImageUri;

        /// <summary>
        /// Each catch block below writes the caught exception here before it returns its fallback
        /// value.
        /// </summary>
        ILog log = LogfileManager.Instance.GetCurrentClassLogger();

        /// <summary>
        /// The native handle goes to BGRBase, and the wrappers use the inherited instance field.
        /// imageUri is stored without a check, so a null here is later returned as null.
        /// </summary>
        public BGR_ImageProcessorObject(IntPtr _Instance, Uri imageUri) : base(_Instance)
        {
            m_ImageUri = imageUri;
        }

        public string GetLoadingErrorId()
        {
            // Unlike the long-returning queries further down, the string queries have no
            // try/catch. An exception from the native call or from the conversion therefore
            // reaches the caller.
            return getStringFromIntPtr(BGR_ImageProcessorObject_GetLoadingErrorId(instance));
        }

        public string GetLoadingError()
        {
            return getStringFromIntPtr(BGR_ImageProcessorObject_GetLoadingError(instance));
        }

        public string GetLastCommandError()
        {
            return getStringFromIntPtr(BGR_ImageProcessorObject_GetLastCommandError(instance));
        }

        public bool IsValid()
        {
            return BGR_ImageProcessorObject_IsValid(instance);
        }

        public string GetSupportedFileExtensionsSave()
        {
            return getStringFromIntPtr(BGR_ImageProcessorObject_GetSupportedFileExtensionsSave(instance));
        }

        public Int32 GetWidth()
        {
            return BGR_ImageProcessorObject_GetWidthForDisplayPixel(instance);
        }

        public Int32 GetHeight()
        {
            return BGR_ImageProcessorObject_GetHeightForDisplayPixel(instance);
        }

        public Int32 GetRealWidth()
        {
            return BGR_ImageProcessorObject_GetImageWidthPixel(instance);
        }

        public Int32 GetRealHeight()
        {
            return BGR_ImageProcessorObject_GetImageHeightPixel(instance);
        }

        public Int32 PutImageInBuffer(Int32 nType, IntPtr pTargetBuffer, Int32 nBufferSize, Int32 nWidth, Int32 nHeight)
        {
            // The only bound the engine receives is nBufferSize. Sizing the buffer for nWidth by
            // nHeight in the chosen nType is up to the caller, and the return value is the
            // engine's status.
            return BGR_ImageProcessorObject_FillExternalBufferStream(instance, nType, pTargetBuffer, nBufferSize, nWidth, nHeight);
        }

        public Int32 DoCommand(UInt64 nCommand)
        {
            // Runs on the calling thread with no progress window, unlike the Threaded methods.
            return BGR_ImageProcessorObject_DoCommand(instance, nCommand);
        }

        public Int32 DoCommandWithWindowHandle(UInt64 nCommand, Window window)
        {
            // EnsureHandle creates the Win32 handle if the window has none yet, so a window that
            // has not been shown still yields a valid HWND for the native call.
            var interopHelper = new WindowInteropHelper(window);
            var handle = interopHelper.EnsureHandle();

            return BGR_ImageProcessorObject_DoCommandWithWindowHandle(instance, nCommand, handle);
        }

        public Int32 DoCommand_6i(UInt64 nCommand, Int32 nParamCount, Int32 nValue1, Int32 nValue2, Int32 nValue3, Int32 nValue4, Int32 nValue5, Int32 nValue6)
        {
            // All six values are always sent, whatever nParamCount says.
            return BGR_ImageProcessorObject_DoCommand_6i(instance, nCommand, nParamCount, nValue1, nValue2, nValue3, nValue4, nValue5, nValue6);
        }

        public Int32 DoCommand_4i_8f(UInt64 nCommand, Int32 nParamCount, Int32 i1, Int32 i2, Int32 i3, Int32 i4, Double x1, Double y1, Double x2, Double y2, Double x3, Double y3, Double x4, Double y4)
        {
            return BGR_ImageProcessorObject_DoCommand_4i_8f(instance, nCommand, nParamCount, i1, i2, i3, i4, x1, y1, x2, y2, x3, y3, x4, y4);
        }

        public void UpdateParams(Int32 nQuality)
        {
            // The bool that the native call returns is discarded, so a caller cannot learn from
            // here whether the update took effect.
            BGR_ImageProcessorObject_UpdateParams(instance, nQuality);
        }

        public bool HasUnsavedChanges()
        {
            try
            {
                // Any exception is logged and reported as false. A failed call therefore looks the
                // same to callers as a document with no unsaved changes.
                return BGR_ImageProcessorObject_HasUnsavedChanges(instance);
            }
            catch (Exception ex)
            {
                log.Exception(ex);
                return false;
            }
        }

        public long CommandNeedsUndo(UInt64 nCommand)
        {
            try
            {
                // A return of -1 marks an exception on this side; any other value is the engine's
                // own result.
                return BGR_ImageProcessorObject_CommandNeedsUndo(instance, nCommand);
            }
            catch (Exception ex)
            {
                log.Exception(ex);
                return -1;
            }
        }

        public long RevertHistoryToId(Int64 nHistoryId)
        {
            try
            {
                // nHistoryId goes to the engine as a 64-bit long. On a managed exception the
                // method logs the exception and returns -1.
                return BGR_ImageProcessorObject_RevertHistoryToId(instance, nHistoryId);
            }
            catch (Exception ex)
            {
                log.Exception(ex);
                return -1;
            }
        }

        public long HasAlreadyEffect(UInt64 nCommand)
        {
            try
            {
                return BGR_ImageProcessorObject_HasAlreadyEffect(instance,nCommand);
            }
            catch (Exception ex)
            {
                log.Exception(ex);
                return -1;
            }
        }

        /// <summary>
        /// Runs the export either on the calling thread or on a worker thread with the progress
        /// window shown. Both paths return the URI this object was created with, not exportUri. The
        /// native status is reported through nResult.
        /// </summary>
        public Uri ExportAsDependenceThreaded(IProgressWindow ProgressWindow, bool bUseThread, Uri exportUri, ref Int32 nResult)
        {
            // Without a thread, the export blocks the caller and no progress window appears, and
            // the engine writes straight into the caller's nResult.
            if (!bUseThread)
            {
                try
                {
                    BGR_ImageProcessorObject_ExportAs(instance, exportUri.ToString(), ref nResult);
                }
                catch (Exception ex)
                {
                    log.Exception(ex);
                }
                // Reached even if ExportAs threw, because the catch only logs.
                return m_ImageUri;
            }

            // A ref parameter cannot be captured by a lambda in C#, so the status travels through
            // this local. It starts with the caller's value, the worker's ExportAs call overwrites
            // it, and it is copied back after the thread ends. If the export throws, the caller
            // gets its original value back.
            Int32 nTResult = nResult;
            var thread = new Thread(() =>
            {

                try
                {
                    BGR_ImageProcessorObject_ExportAs(instance, exportUri.ToString(), ref nTResult);

                }
                catch (Exception ex)
                {
                    log.Exception(ex);
                }

            });


            // SetApartmentState must come before Start, which is why it is set here. The worker
            // then runs in a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Priority = ThreadPriority.Normal;

            thread.Start();

            // The window is shown only after Start, so the export is already running while the
            // window opens.
            ProgressWindow.ShowProgress(true);

            // Join(50) waits at most 50 ms and returns true once the worker has ended. For an
            // export of about 120 ms, the first two waits time out and DoEvents runs twice, then
            // the third Join returns true and the loop exits. The IsAlive test also ends the loop
            // when a wait times out after the thread has stopped.
            while (!thread.Join(50) && thread.IsAlive)
            {
                // DoEvents is called only while an application object exists, and the cast
                // requires Application.Current to be an AshApplication.
                if (System.Windows.Application.Current != null)
                    ((AshApplication)System.Windows.Application.Current).DoEvents();
            }

            ProgressWindow.ShowProgress(false);
            // Read only after the loop, once the worker has finished writing it.
            nResult = nTResult;
            return m_ImageUri;
        }

        public Uri ActualUri()
        {
            return m_ImageUri;
        }

        public Int32 ObjectDetection_Init(Color addColor, Color removeColor)
        {
            // Color channels are bytes, so each one widens to an Int32 from 0 to 255. For example,
            // pure red as the add color sends 255, 0, 0, and the alpha of either color is not
            // passed.
            return BGR_ImageProcessorObject_ObjectDetection_Init(instance, addColor.R,
                addColor.G, addColor.B, removeColor.R, removeColor.G, removeColor.B);
        }

        public Int32 ObjectDetection_DoCutoutStep1Threaded(IProgressWindow ProgressWindow)
        {
            // Stays 0 if the native call throws, because the catch only logs, so callers cannot
            // tell that case from a native result of 0.
            Int32 nResult = 0;

            var thread = new Thread(() =>
            {

                try
                {
                    // The lambda writes this captured local from the worker thread, and the caller
                    // reads it only after the join loop has ended.
                    nResult = BGR_ImageProcessorObject_Objectdetection_DoCutoutStep1(instance);

                }
                catch (Exception ex)
                {
                    // Catching here keeps the exception from going unhandled on the worker thread,
                    // which in .NET would end the process.
                    log.Exception(ex);
                }

            });


            thread.SetApartmentState(ApartmentState.STA);
            thread.Priority = ThreadPriority.Normal;

            thread.Start();

            // Shown after the worker starts and hidden at the end of the method, so the window
            // stays up for exactly the duration of the join loop.
            ProgressWindow.ShowProgress(true);

            while (!thread.Join(50) && thread.IsAlive)
            {
                if (System.Windows.Application.Current != null)
                    ((AshApplication)System.Windows.Application.Current).DoEvents();
            }

            ProgressWindow.ShowProgress(false);
            return nResult;
        }

        public Int32 ObjectDetection_DoCutoutStep2Threaded(IProgressWindow ProgressWindow, Int32 nMattingMode, Int32 nForegroundThreshold, Int32 nBackgroundThreshold, Int32 nErodeSize)
        {
            Int32 nResult = 0;

            var thread = new Thread(() =>
            {

                try
                {
                    // The four tuning values are captured by the lambda and forwarded unchanged.
                    nResult = BGR_ImageProcessorObject_Objectdetection_DoCutoutStep2(instance,nMattingMode,nForegroundThreshold,nBackgroundThreshold,nErodeSize);

                }
                catch (Exception ex)
                {
                    log.Exception(ex);
                }

            });


            thread.SetApartmentState(ApartmentState.STA);
            thread.Priority = ThreadPriority.Normal;

            thread.Start();

            ProgressWindow.ShowProgress(true);

            while (!thread.Join(50) && thread.IsAlive)
            {
                if (System.Windows.Application.Current != null)
                    ((AshApplication)System.Windows.Application.Current).DoEvents();
            }

            ProgressWindow.ShowProgress(false);
            return nResult;
        }


        /// <summary>
        /// The frame coordinates are captured along with the tuning values. Like the other threaded
        /// calls, this one does not return until the worker finishes, even though DoEvents runs
        /// between waits.
        /// </summary>
        public Int32 ObjectDetection_DoObjectDetectionInFrame(IProgressWindow ProgressWindow, Double X,Double Y,Double Width, Double Height,
            Int32 nMattingMode, Int32 nForegroundThreshold, Int32 nBackgroundThreshold, Int32 nErodeSize)
        {
            Int32 nResult = 0;

            var thread = new Thread(() =>
            {
                try
                {
                    nResult = BGR_ImageProcessorObject_ObjectDetection_DoObjectDetectionInFrame(instance, X, Y, Width, Height,
                        nMattingMode, nForegroundThreshold, nBackgroundThreshold, nErodeSize);
                }
                catch (Exception ex)
                {
                    log.Exception(ex);
                }
            });


            thread.SetApartmentState(ApartmentState.STA);
            thread.Priority = ThreadPriority.Normal;

            thread.Start();

            ProgressWindow.ShowProgress(true);

            while (!thread.Join(50) && thread.IsAlive)
            {
                if (System.Windows.Application.Current != null)
                    ((AshApplication)System.Windows.Application.Current).DoEvents();
            }

            ProgressWindow.ShowProgress(false);
            return nResult;
        }

        /// <summary>
        /// Starts the user mask edit that AddUserMaskShape draws into and FinishUserMaskEditThreaded ends.
        /// </summary>
        public Int32 Objectdetection_StartUsermaskEdit()
        {
            return BGR_ImageProcessorObject_Objectdetection_StartUsermaskEdit(instance);
        }

        public Int32 Objectdetection_AddUserMaskShape(
            Int32 nMaskMode, double fOffsetX, double fOffsetY, double fRadius)
        {
            // Runs on the calling thread, so each shape reaches the engine at once, without a
            // worker or progress window.
            return BGR_ImageProcessorObject_Objectdetection_AddUserMaskShape(instance, nMaskMode, fOffsetX, fOffsetY, fRadius);
        }

        public Int32 Objectdetection_FinishUserMaskEditThreaded(IProgressWindow ProgressWindow, bool bCancel)
        {
            Int32 nResult = 0;

            var thread = new Thread(() =>
            {

                try
                {
                    // The bool is mapped to BGRBase_TRUE or BGRBase_FALSE, the Int32 values that
                    // the native flag parameter takes.
                    nResult = BGR_ImageProcessorObject_Objectdetection_FinishUserMaskEdit(instance, bCancel ? BGRBase_TRUE : BGRBase_FALSE);

                }
                catch (Exception ex)
                {
                    log.Exception(ex);
                }

            });


            thread.SetApartmentState(ApartmentState.STA);
            thread.Priority = ThreadPriority.Normal;

            thread.Start();

            ProgressWindow.ShowProgress(true);

            while (!thread.Join(50) && thread.IsAlive)
            {
                if (System.Windows.Application.Current != null)
                    ((AshApplication)System.Windows.Application.Current).DoEvents();
            }

            ProgressWindow.ShowProgress(false);
            return nResult;
        }

        public Int32 ObjectDetection_Reset()
        {
            // Runs synchronously on the calling thread, unlike EndInit below.
            return BGR_ImageProcessorObject_ObjectDetection_Reset(instance);
        }

        public Int32 ObjectDetection_EndInitThreaded(IProgressWindow ProgressWindow, bool bBreak)
        {
            Int32 nResult = 0;

            var thread = new Thread(() =>
            {

                try
                {
                    // bBreak is mapped to the Int32 flag values from BGRBase, and a thrown
                    // exception leaves the result at 0.
                    nResult = BGR_ImageProcessorObject_ObjectDetection_EndInit(instance,bBreak ? BGRBase_TRUE : BGRBase_FALSE);

                }
                catch (Exception ex)
                {
                    log.Exception(ex);
                }

            });


            thread.SetApartmentState(ApartmentState.STA);
            thread.Priority = ThreadPriority.Normal;

            thread.Start();

            ProgressWindow.ShowProgress(true);

            while (!thread.Join(50) && thread.IsAlive)
            {
                if (System.Windows.Application.Current != null)
                    ((AshApplication)System.Windows.Application.Current).DoEvents();
            }

            ProgressWindow.ShowProgress(false);
            return nResult;
        }

        // Change Background Interface
        public Int32 ChangeBackground_InitThreaded(IProgressWindow ProgressWindow)
        {
            Int32 nResult = 0;

            var thread = new Thread(() =>
            {
                try
                {
                    // The background init takes only the handle; its status is returned to the
                    // caller after the join loop.
                    nResult = BGR_ImageProcessorObject_ChangeBackground_Init(instance);
                }
                catch (Exception ex)
                {
                    log.Exception(ex);
                }

            });

            thread.SetApartmentState(ApartmentState.STA);
            thread.Priority = ThreadPriority.Normal;

            thread.Start();

            ProgressWindow.ShowProgress(true);

            while (!thread.Join(50) && thread.IsAlive)
            {
                if (System.Windows.Application.Current != null)
                    ((AshApplication)System.Windows.Application.Current).DoEvents();
            }

            ProgressWindow.ShowProgress(false);

            return nResult;
        }

        public System.Windows.Rect ChangeBackground_GetOriginalOverlayRect()
        {
            // The native status is ignored, and the Rect is built from whatever the engine wrote.
            // For example, offsets 10 and 20 with size 300 by 200 give Rect(10, 20, 300, 200). A
            // negative width or height makes the Rect constructor throw.
            Double fOffsetX = 0, fOffsetY = 0, fWidth = 0, fHeight = 0;

            BGR_ImageProcessorObject_ChangeBackground_GetOriginalOverlayRect(instance,ref fOffsetX, ref fOffsetY, ref fWidth, ref fHeight);

            return new System.Windows.Rect(fOffsetX, fOffsetY, fWidth, fHeight);
        }

        public Int32 ChangeBackground_HandleDirectCommandThreaded(IProgressWindow ProgressWindow, UInt64 nCommand)
        {
            Int32 nResult = 0;

            var thread = new Thread(() =>
            {
                try
                {
                    // nCommand is captured and forwarded unchanged. A failure on the managed side
                    // returns 0 after logging.
                    nResult = BGR_ImageProcessorObject_ChangeBackground_HandleDirectCommand(instance, nCommand);
                }
                catch (Exception ex)
                {
                    log.Exception(ex);
                }

            });

            thread.SetApartmentState(ApartmentState.STA);
            thread.Priority = ThreadPriority.Normal;

            thread.Start();

            ProgressWindow.ShowProgress(true);

            while (!thread.Join(50) && thread.IsAlive)
            {
                if (System.Windows.Application.Current != null)
                    ((AshApplication)System.Windows.Application.Current).DoEvents();
            }

            ProgressWindow.ShowProgress(false);

            return nResult;
        }


        public Int32 ChangeBackground_EndInitThreaded(IProgressWindow ProgressWindow, bool bBreak, Double fOffsetX, Double fOffsetY)
        {
            Int32 nResult = 0;

            var thread = new Thread(() =>
            {
                try
                {
                    // bBreak becomes BGRBase_TRUE or BGRBase_FALSE, and the offsets pass through
                    // unchanged.
                    nResult = BGR_ImageProcessorObject_ChangeBackground_EndInit(instance, bBreak ? BGRBase_TRUE : BGRBase_FALSE, fOffsetX, fOffsetY);
                }
                catch (Exception ex)
                {
                    log.Exception(ex);
                }

            });


            thread.SetApartmentState(ApartmentState.STA);
            thread.Priority = ThreadPriority.Normal;

            thread.Start();

            ProgressWindow.ShowProgress(true);

            while (!thread.Join(50) && thread.IsAlive)
            {
                if (System.Windows.Application.Current != null)
                    ((AshApplication)System.Windows.Application.Current).DoEvents();
            }

            ProgressWindow.ShowProgress(false);

            return nResult;
        }

        public Int32 ChangeBackground_SetBackgroundModeAndImageThreaded
            (IProgressWindow ProgressWindow, Int32 nBGMode, Int32 nColorMode, Uri backgroundImageUri)
        {
            Int32 nResult = 0;

            var thread = new Thread(() =>
            {
                try
                {
                    // A null URI is sent as an empty string. The conversion runs inside the
                    // worker's try, so an exception from ToString is caught and logged there too.
                    string sUri = "";
                    if (backgroundImageUri != null)
                    {
                        sUri = backgroundImageUri.ToString();
                    }
                    nResult = BGR_ImageProcessorObject_ChangeBackground_SetBackgroundModeAndImage(instance, nBGMode, nColorMode, sUri);
                }
                catch (Exception ex)
                {
                    log.Exception(ex);
                }
            });


            thread.SetApartmentState(ApartmentState.STA);
            thread.Priority = ThreadPriority.Normal;

            thread.Start();

            ProgressWindow.ShowProgress(true);

            while (!thread.Join(50) && thread.IsAlive)
            {
                if (System.Windows.Application.Current != null)
                    ((AshApplication)System.Windows.Application.Current).DoEvents();
            }

            ProgressWindow.ShowProgress(false);

            return nResult;
        }

        public System.Windows.Size ChangeBackground_GetOverlayImageSize()
        {
            Double fWidth = 0, fHeight = 0;

            // The status is ignored here as well. A negative width or height from the engine makes
            // the Size constructor throw.
            BGR_ImageProcessorObject_ChangeBackground_GetOverlayImageSize(instance, ref fWidth, ref fHeight);

            return new System.Windows.Size(fWidth, fHeight);
        }

        public Int32 ChangeBackground_UpdateBGImageThreaded(IProgressWindow ProgressWindow, Int32 nBlurFactor)
        {
            Int32 nResult = 0;

            var thread = new Thread(() =>
            {
                try
                {
                    // The blur factor is forwarded unchanged, and the result stays 0 if the call
                    // throws.
                    nResult = BGR_ImageProcessorObject_ChangeBackground_UpdateBGImage(instance, nBlurFactor);
                }
                catch (Exception ex)
                {
                    log.Exception(ex);
                }

            });

            thread.SetApartmentState(ApartmentState.STA);
            thread.Priority = ThreadPriority.Normal;

            thread.Start();

            ProgressWindow.ShowProgress(true);

            while (!thread.Join(50) && thread.IsAlive)
            {
                if (System.Windows.Application.Current != null)
                    ((AshApplication)System.Windows.Application.Current).DoEvents();
            }

            ProgressWindow.ShowProgress(false);
            return nResult;
        }

        public Int32 ChangeBackground_UpdateOverlayImage(Int32 nOpacity, Double fPositionX, Double fPositionY, Double fDestinationWidth, Double fDestinationHeight,
            bool bKeepAspectRatio, ref Double fResultWidth, ref Double fResultHeight)
        {
            // Runs synchronously. The engine writes the fitted size into fResultWidth and
            // fResultHeight, which keep the caller's values if it writes nothing.
            return BGR_ImageProcessorObject_ChangeBackground_UpdateOverlayImage(instance,
                 nOpacity, fPositionX, fPositionY, fDestinationWidth, fDestinationHeight, bKeepAspectRatio ? BGRBase_TRUE : BGRBase_FALSE,
                 ref fResultWidth, ref fResultHeight);
        }

        public Int32 ChangeBackground_MoveOverlayImage(Double fPositionX, Double fPositionY)
        {
            // Sends only the position, with no size, opacity or result out-parameters, and runs on
            // the calling thread.
            return BGR_ImageProcessorObject_ChangeBackground_MoveOverlayImage(instance, fPositionX, fPositionY);
        }
    }
}
