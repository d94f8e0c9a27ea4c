/*
 * Wraps the native bgr_shared.dll exports behind a single lazily created BGRApp object. Startup
 * and shutdown are exposed as BeforeStartup, Init_LogFiles, Init_GUI, OnWindowShown and DeInit,
 * with the window helper kept between OnWindowShown and DeInit. Settings are stored and loaded by
 * name, and file questions pass a Uri's string form. Every native string result is copied and
 * released through BGRBase.getStringFromIntPtr. Image editing starts on a worker thread while the
 * calling thread keeps pumping UI events.
 */
using Common.Logging.Classes;
using Common.Logging.Interfaces;
using Common;
using System.Runtime.InteropServices;
using System;
using Peru;
using System.Windows;
using BGR.interop.classes;
using BGR.Interop.classes;
using System.Windows.Interop;
using System.Threading;

#pragma warning disable CS1591 // no documentation comment
#pragma warning disable CS0618

namespace BGR.Interop.classes
{
    /// <summary>
    /// Most public methods forward their arguments unchanged to one native export; the exceptions
    /// add thread handling, window handle creation or struct size checks.
    /// </summary>
    public class BGRApp
    {
        #region public mmebers (for readyness and general informations)       
        #endregion public members (for readyness and general informations)

        #region protected mmebers (for readyness and general informations)
        /// <summary>
        /// Same library name as in BGRBase; every DllImport in this class resolves against it.
        /// </summary>
        protected const string DllName = "bgr_shared.dll";
        #endregion protected members (for readyness and general informations)

        #region private mmebers (for readyness and general informations)
        /// <summary>
        /// Set by OnWindowShown and cleared by DeInit; holds the helper whose window handle was
        /// given to native code.
        /// </summary>
        private WindowInteropHelper m_ashInetWindowInteropHelper = null;

        /// <summary>
        /// Backing field for Instance; stays null until Instance is first read.
        /// </summary>
        private static BGRApp _instance;
        #endregion private members (for readyness and general informations)

        #region general methods
        /// <summary>
        /// nAction takes one of the startup action codes listed above BeforeStartup. sCommand is
        /// marshaled as a null-terminated UTF-16 string, as is every LPWStr parameter in this
        /// class.
        /// </summary>
        [DllImport(DllName, EntryPoint = "BGR_BeforeStartup")]
        private static extern int BGR_BeforeStartup(int nAction,
                                                        [MarshalAs(UnmanagedType.LPWStr)]String sCommand);
        /// <summary>
        /// All three names cross as UTF-16 strings; the int result reaches the caller uninterpreted
        /// through Init_LogFiles.
        /// </summary>
        [DllImport(DllName, EntryPoint = "BGR_Init_LogFiles")]
        private static extern int BGR_Init_LogFiles([MarshalAs(UnmanagedType.LPWStr)]String sApplicationName,
                                                        [MarshalAs(UnmanagedType.LPWStr)]String sRegularLogFile,
                                                        [MarshalAs(UnmanagedType.LPWStr)]String sCrashLogfile);

        [DllImport(DllName, EntryPoint = "BGR_DeInit")]
        private static extern void BGR_DeInit();

        /// <summary>
        /// Its int result is returned unchanged by BreakCallbacks.
        /// </summary>
        [DllImport(DllName, EntryPoint = "BGR_BreakCallbacks")]
        private static extern int BGR_BreakCallbacks();

        #region BGR_Init_GUI
        /* ashint BGR_Init_GUI( const wchar_t* sApplicationName, const wchar_t* sProductNumber, const wchar_t* sWindowsRegistryKey, const wchar_t* sCurrentLanguageId ); */
        [DllImport(DllName, EntryPoint = "BGR_Init_GUI", ExactSpelling = true)]
        private static extern int BGR_Init_GUI([MarshalAs(UnmanagedType.LPWStr)] string sApplicationName,
                                                    [MarshalAs(UnmanagedType.LPWStr)] string sProductNumber,
                                                    [MarshalAs(UnmanagedType.LPWStr)] string sUpdateVersionShort,
                                                    [MarshalAs(UnmanagedType.LPWStr)] string sWindowsRegistryKey,
                                                    [MarshalAs(UnmanagedType.LPWStr)] string sCurrentLanguageId);
        #endregion BGR_Init_GUI

        /* ashint BGR_OnWindowShown( HWND MainWindowHandle ); */
        [DllImport(DllName, EntryPoint = "BGR_OnWindowShown", ExactSpelling = true)]
        private static extern int BGR_OnWindowShown(IntPtr MainWindowHandle);

        #region BGR_IsFileOnReadOnlyMedium
        // pposmethode ... rufe mich mit einer URI die eine lokaleDatei und einen CD/DVD/BD_Root darstellt und ich gebe true if sie sich auf readonly- Medien wie cd und dvd befindet.
        //		bool BGR_IsFileOnReadOnlyMedium( const wchar_t* sUri );
        [DllImport(DllName, EntryPoint = "BGR_IsFileOnReadOnlyMedium", ExactSpelling = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool BGR_IsFileOnReadOnlyMedium([MarshalAs(UnmanagedType.LPWStr)] string sUri);
        #endregion BGR_IsFileOnReadOnlyMedium

        #region BGR_DeleteFile
        // bool	BGR_DeleteFile( const wchar_t* sUri );
        [DllImport(DllName, EntryPoint = "BGR_DeleteFile", ExactSpelling = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool BGR_DeleteFile([MarshalAs(UnmanagedType.LPWStr)] string sUri);
        #endregion BGR_DeleteFile

        #region BGR_LoadImage
        #endregion BGR_LoadImage

        #region BGR_StartEditImage
        // BGR_IMAGE_PROCESSOR	BGR_StartEditImage( const wchar_t* sUri );
        [DllImport(DllName, EntryPoint = "BGR_StartEditImage", ExactSpelling = true)]
        private static extern IntPtr BGR_StartEditImage([MarshalAs(UnmanagedType.LPWStr)] string sUri);
        #endregion BGR_StartEditImage

        #region BGR_SetCurrentFolderUri
        //void BGR_SetCurrentFolderUri( const wchar_t* sUri );
        [DllImport(DllName, EntryPoint = "BGR_SetCurrentFolderUri", ExactSpelling = true)]
        private static extern IntPtr BGR_SetCurrentFolderUri([MarshalAs(UnmanagedType.LPWStr)] string sUri);
        #endregion BGR_SetCurrentFolderUri

        // void	BGR_StoreString( const wchar_t* sName, const wchar_t* sValue );
        [DllImport( DllName, EntryPoint = "BGR_StoreString", ExactSpelling = true )]
        private static extern void BGR_StoreString( [MarshalAs( UnmanagedType.LPWStr )] string sName,
        					[MarshalAs( UnmanagedType.LPWStr )] string sValue );

        // wchar* BGR_LoadString( const wchar_t* sName, const wchar_t* sDefault ); 
        [DllImport(DllName, EntryPoint = "BGR_LoadString", ExactSpelling = true)]
        private static extern IntPtr BGR_LoadString([MarshalAs(UnmanagedType.LPWStr)] string sName,
                            [MarshalAs(UnmanagedType.LPWStr)] string sDefault);

        // void	BGR_StoreInt( const wchar_t* sName, int nValue );
        [DllImport(DllName, EntryPoint = "BGR_StoreInt", ExactSpelling = true)]
        private static extern void BGR_StoreInt([MarshalAs(UnmanagedType.LPWStr)] string sName,
                               int nValue);

        // int	 BGR_LoadInt( const wchar_t* sName, int nDefault );
        [DllImport(DllName, EntryPoint = "BGR_LoadInt", ExactSpelling = true)]
        private static extern int BGR_LoadInt([MarshalAs(UnmanagedType.LPWStr)] string sName,
                            int nDefault);

        // long long	BGR_LoadInt64( const wchar_t* sName, int nDefault );
        [DllImport(DllName, EntryPoint = "BGR_LoadInt64", ExactSpelling = true)]
        private static extern Int64 BGR_LoadInt64([MarshalAs(UnmanagedType.LPWStr)] string sName,
                            Int64 nDefault);

        // void	BGR_StoreInt64( const wchar_t* sName, int nValue );
        [DllImport(DllName, EntryPoint = "BGR_StoreInt64", ExactSpelling = true)]
        private static extern void BGR_StoreInt64([MarshalAs(UnmanagedType.LPWStr)] string sName,
                               Int64 nValue);

        // char*	BGR_ConvertAndResizeImage( const wchar_t* sUri, ashint nLargestDimension, ashint nResize, ashint nConvertToJPEG, ASH_INET_RESULT_CONVERT_IMAGE& nConverterResult );
        [DllImport(DllName, EntryPoint = "BGR_ConvertAndResizeImage", ExactSpelling = true)]
        private static extern IntPtr BGR_ConvertAndResizeImage([MarshalAs(UnmanagedType.LPWStr)] string sUri,
                                 int nLargestDimension,
                                 int nResize,
                                 int nConvertToJPEG,
                                 ref int nConverterResult);

        // void	BGR_StoreSystemString( const wchar_t* sName, const wchar_t* sValue );
        [DllImport(DllName, EntryPoint = "BGR_StoreSystemString", ExactSpelling = true)]
        private static extern void BGR_StoreSystemString([MarshalAs(UnmanagedType.LPWStr)] string sName,
                                 [MarshalAs(UnmanagedType.LPWStr)] string sValue);

        // ashwchar* BGR_LoadSystemString( const wchar_t* sName, const wchar_t* sDefault ); 
        [DllImport(DllName, EntryPoint = "BGR_LoadSystemString", ExactSpelling = true)]
        private static extern IntPtr BGR_LoadSystemString([MarshalAs(UnmanagedType.LPWStr)] string sName,
                                  [MarshalAs(UnmanagedType.LPWStr)] string sDefault);

        // ashwchar* BGR_LoadStaticString( const wchar_t* sName, const wchar_t* sDefault ); 
        [DllImport(DllName, EntryPoint = "BGR_LoadStaticString", ExactSpelling = true)]
        private static extern IntPtr BGR_LoadStaticString([MarshalAs(UnmanagedType.LPWStr)] string sName,
                                  [MarshalAs(UnmanagedType.LPWStr)] string sDefault);

        // ash_cchandle BGR_GetSupportedFileExtensionsLoad();
        [DllImport(DllName, EntryPoint = "BGR_GetSupportedFileExtensionsLoad", ExactSpelling = true)]
        private static extern IntPtr BGR_GetSupportedFileExtensionsLoad();

        #region BGR_ShowHelp
        // void BGR_ShowHelp( const wchar_t* sCurrentLanguageId, const wchar_t* sHelpTopic = NULL );
        [DllImport(DllName, EntryPoint = "BGR_ShowHelp", ExactSpelling = true)]
        private static extern int BGR_ShowHelp([MarshalAs(UnmanagedType.LPWStr)] string sCurrentLanguageId,
                                                   [MarshalAs(UnmanagedType.LPWStr)] string sHelpTopic);
        #endregion BGR_ShowHelp

        #region BGR_UpdateContextMenuEntries
        /* int BGR_UpdateContextMenuEntries( const wchar_t* sCaption ); */
        [DllImport(DllName, EntryPoint = "BGR_UpdateContextMenuEntries", ExactSpelling = true)]
        private static extern int BGR_UpdateContextMenuEntries([MarshalAs(UnmanagedType.LPWStr)] string sCaption);
        #endregion BGR_UpdateContextMenuEntries

        [DllImport(DllName, EntryPoint = "BGR_CheckProgramInstallation", ExactSpelling = true)]
        private static extern int BGR_CheckProgramInstallation();

        [DllImport(DllName, EntryPoint = "BGR_InstallObjectDetectionLibs", ExactSpelling = true)]
        private static extern int BGR_InstallObjectDetectionLibs(int nMode);

        /// <summary>
        /// The I1 return marshaling reads the native result as a one-byte bool; without it the
        /// default four-byte Win32 BOOL would be assumed.
        /// </summary>
        [DllImport(DllName, EntryPoint = "BGR_FileExists", ExactSpelling = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool BGR_FileExists( [MarshalAs( UnmanagedType.LPWStr )] string sUri );
        /// <summary>
        /// Takes a raw log manager pointer that is forwarded without any managed ownership or
        /// lifetime tracking.
        /// </summary>
        [DllImport(DllName, EntryPoint = "BGR_AddProxyLogManager", ExactSpelling = true)]
        private static extern void BGR_AddProxyLogManager(IntPtr pLogManagerPtr);

        [DllImport(DllName, EntryPoint = "BGR_RemoveProxyLogManager", ExactSpelling = true)]
        private static extern void BGR_RemoveProxyLogManager(IntPtr pLogManagerPtr);

        #region BGR_FillFeatures
        /// <summary>
        /// ref passes the struct by address so native code can read nStructSize and write it back.
        /// </summary>
        [DllImport(DllName, EntryPoint = "BGR_FillFeatures", ExactSpelling = true)]
        private static extern int BGR_FillFeatures(ref InteropBGRFeaturesStruct pFeaturesStruct);
        #endregion BGR_FillFeatures

        #region BGR_DEBUG_CheckCommand
        // int BGR_DEBUG_CheckCommand( ash_uint64_t nCommand, int nTotalCommandCount );
        [DllImport(DllName, EntryPoint = "BGR_DEBUG_CheckCommand", ExactSpelling = true)]
        private static extern int BGR_DEBUG_CheckCommand(UInt64 nCommand,
                                                             int nTotalCommandCount);
        #endregion BGR_DEBUG_CheckCommand

        #region BGR_GetLastErrorMessage
        // wchar_t* BGR_GetLastErrorMessage( ashclass* pInstance );
        [DllImport(DllName, EntryPoint = "BGR_GetLastErrorMessage", ExactSpelling= true)]
        private static extern IntPtr BGR_GetLastErrorMessage();
        #endregion BGR_GetLastErrorMessage

        #region BGR_GetLastErrorType
        // wchar_t* BGR_GetLastErrorType( ashclass* pInstance );
        [DllImport(DllName, EntryPoint = "BGR_GetLastErrorType", ExactSpelling = true)]
        private static extern IntPtr BGR_GetLastErrorType();
        #endregion BGR_GetLastErrorType

        #endregion general methods

        #region event handling methods
        #endregion event handling methods

        #region public methods
        /// <summary>
        /// Created on first read and returned on every later read; the private constructor makes
        /// this the only way to get an instance.
        /// </summary>
        public static BGRApp Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new BGRApp();
                return _instance;
            }
        }

        /// <summary>
        /// A field initializer, so the logger is fetched when Instance first constructs the object;
        /// the image-loading worker logs its exceptions here.
        /// </summary>
        private ILog log = LogfileManager.Instance.GetCurrentClassLogger();
        #endregion public methods

        #region constructor, destructor
        private BGRApp()
        {
        }
        #endregion constructor, destructor

        #region interface methods
        #region commands
        #endregion commands

        #region Startup and Shutdown
        /// Special Actions
        //define BGR_STARTUP_ACTION_DEFAULT            0
        //define BGR_STARTUP_ACTION_CONTEXT_MENU        1
        //define BGR_STARTUP_ACTION_MENU_SETTINGS        2
        //define BGR_STARTUP_ACTION_INSTALL_VSTO        3
        //define BGR_STARTUP_ACTION_ADV_SEARCH        4
        //define BGR_STARTUP_ACTION_DO_ATTACHMENT        5
        //define BGR_STARTUP_ACTION_DO_LAUNCHAPP        6
        //define BGR_STARTUP_ACTION_PLAY_MEDIA        7
        //define BGR_STARTUP_ACTION_WAKE                8
        //define BGR_STARTUP_ACTION_PROCESS_LINK        9
        //define BGR_STARTUP_ACTION_PROCESS_CONTAINER    10
        //define BGR_STARTUP_ACTION_OPEN_URI            11

        public int BeforeStartup(int nSpecialAction, string sCommand)
        {
            // nSpecialAction takes one of the codes in the define list above, for example 11 to
            // open a URI; the native result is passed back as is.
            return BGR_BeforeStartup(nSpecialAction, sCommand);
        }

        public int Init_LogFiles(string sApplicationName, string sRegularLogFile, string sCrashLogfile)
        {
            return BGR_Init_LogFiles(sApplicationName, sRegularLogFile, sCrashLogfile);
        }

        public void AddProxyLogManager(IntPtr pLogManagerPtr)
        {
            // The pointer goes to native code exactly as given; RemoveProxyLogManager below takes
            // the same kind of pointer.
            BGR_AddProxyLogManager(pLogManagerPtr);
        }

        public void RemoveProxyLogManager(IntPtr pLogManagerPtr)
        {
            BGR_RemoveProxyLogManager(pLogManagerPtr);
        }

        public int BreakCallbacks()
        {
            return BGR_BreakCallbacks();
        }

        public void DeInit()
        {
            // Native teardown runs first, then the helper is dropped, so a later OnWindowShown
            // starts from a new helper.
            BGR_DeInit();
            m_ashInetWindowInteropHelper = null;
        }

        public int Init_GUI(string sApplicationName, string sProductNumber, string sUpdateVersionShort, string sWindowsRegistryKey, string sCurrentLanguageId)
        {
            // The five strings keep the extern's order, with sUpdateVersionShort between the
            // product number and the registry key.
            return BGR_Init_GUI(sApplicationName, sProductNumber, sUpdateVersionShort, sWindowsRegistryKey, sCurrentLanguageId);
        }

        public int OnWindowShown(Window window)
        {
            // A new helper is made on every call and replaces any earlier one.
            m_ashInetWindowInteropHelper = new WindowInteropHelper(window);
            // EnsureHandle creates the Win32 handle if the window does not have one yet, so native
            // code gets a real HWND even before the window is shown.
            return BGR_OnWindowShown(m_ashInetWindowInteropHelper.EnsureHandle());
        }
        /// <summary>
        /// Empty; nothing is done here before the end.
        /// </summary>
        public void OnBeforeEnd()
        {
        }
        #endregion Startup and Shutdown

        public void StoreString(string sName, string sValue)
        {
            // Stored under sName; LoadString reads it back under the same name.
            BGR_StoreString(sName, sValue);
        }

        public string LoadString(string sName, string sDefault)
        {
            // Native returns an allocated UTF-16 buffer, which getStringFromIntPtr copies and then
            // releases, so the raw pointer is never used again.
            return BGRBase.getStringFromIntPtr(BGR_LoadString(sName, sDefault));
        }

        public void StoreInt(string sName, int nValue)
        {
            BGR_StoreInt(sName, nValue);
        }

        public int LoadInt(string sName, int nDefault)
        {
            // The int comes back by value, so no native buffer needs releasing.
            return BGR_LoadInt(sName, nDefault);
        }

        public Int64 LoadInt64(string sName, Int64 nDefault)
        {
            // Int64 matches the native long long and is returned by value.
            return BGR_LoadInt64(sName, nDefault);
        }

        public void StoreInt64(string sName, Int64 nValue)
        {
            BGR_StoreInt64(sName, nValue);
        }

        public void StoreSystemString(string sName, string sValue)
        {
            // Same shape as StoreString but goes to a separate native entry point.
            BGR_StoreSystemString(sName, sValue);
        }

        public string LoadSystemString(string sName, string sDefault)
        {
            // Same copy-then-release path as LoadString.
            return BGRBase.getStringFromIntPtr(BGR_LoadSystemString(sName, sDefault));
        }

        public string LoadStaticString(string sName, string sDefault)
        {
            // Same copy-then-release path as LoadString.
            return BGRBase.getStringFromIntPtr(BGR_LoadStaticString(sName, sDefault));
        }

        public bool IsFileOnReadOnlyMedium(Peru.Uri uri)
        {
            // A null uri throws NullReferenceException at ToString before native code is reached;
            // the same holds for DeleteFile, SetCurrentFolderUri and FileExists.
            return BGR_IsFileOnReadOnlyMedium(uri.ToString());
        }

        public bool DeleteFile(Peru.Uri uri)
        {
            // Native code receives the uri's string form; its one-byte bool result is returned
            // directly.
            return BGR_DeleteFile(uri.ToString());
        }

        /// <summary>
        /// Returns null in four cases: the uri is null, native code yields no processor, the worker
        /// throws, or the wrapper reports itself invalid.
        /// </summary>
        public BGR_ImageProcessorObject BGR_LoadEditImageThreaded(IProgressWindow ProgressWindow, Peru.Uri uri)
        {
            // Checked before ProgressWindow is touched, so a null ProgressWindow only throws when
            // the uri is non-null.
            if (uri == null)
            {
                return null;
            }

            // Written by the worker thread and read here only after the wait loop has seen that
            // thread finish.
            IntPtr pResultImage = IntPtr.Zero;

            // The native call runs off the calling thread so the caller can keep dispatching UI
            // events while it works.
            Thread t = new Thread(new ThreadStart(() =>
            {
                try
                {
                    pResultImage = BGR_StartEditImage(uri.ToString());
                }
                catch (Exception e)
                {
                    // The exception is logged and swallowed; pResultImage stays IntPtr.Zero, so
                    // the method returns null.
                    log.Exception(e);
                }
            }));

            // The apartment state must be set before Start; the worker runs in a single-threaded
            // apartment.
            t.SetApartmentState(ApartmentState.STA);
            t.Priority = ThreadPriority.Normal;
            t.Start();

            // Progress is shown before the wait and hidden after it, bracketing the whole native
            // call.
            ProgressWindow.ShowProgress(true);
            // Join(50) waits up to 50 ms per round and returns true once the thread ends. Between
            // rounds, Application.Current, when present, must be an AshApplication or the cast
            // throws, and DoEvents keeps the UI responsive.
            while (t.Join(50) == false && t.IsAlive)
            {
                // Prozesslast
                if (System.Windows.Application.Current != null)
                {
                    ((AshApplication)System.Windows.Application.Current).DoEvents();
                }
            }
            // Reached only after the worker has ended, so pResultImage holds its final value.
            ProgressWindow.ShowProgress(false);

            if (pResultImage == IntPtr.Zero)
            {
                return null;
            }

            // The wrapper takes the native processor pointer together with the uri it came from.
            BGR_ImageProcessorObject imageProcessorObject = new BGR_ImageProcessorObject(pResultImage, uri);

            // An invalid wrapper is discarded and null is returned instead.
            if (imageProcessorObject == null || !imageProcessorObject.IsValid())
            {
                return null;
            }

            return imageProcessorObject;
        }

        public void SetCurrentFolderUri(Peru.Uri uri)
        {
            BGR_SetCurrentFolderUri(uri.ToString());
        }

        public string GetSupportedFileExtensionsLoad()
        {
            // The supported load extensions come back as one native string, copied and released
            // like the other string results.
            return BGRBase.getStringFromIntPtr(BGR_GetSupportedFileExtensionsLoad());
        }

        public void ShowHelp(string sCurrentLanguageId, string sHelpTopic)
        {
            // The native int result is dropped, since ShowHelp returns nothing.
            BGR_ShowHelp(sCurrentLanguageId, sHelpTopic);
        }

        public int UpdateContextMenuEntries(string sCaption)
        {
            // The caption crosses as UTF-16; the native int is returned unchanged.
            return BGR_UpdateContextMenuEntries(sCaption);
        }

        public int CheckProgramInstallation()
        {
            return BGR_CheckProgramInstallation();
        }

        public int InstallObjectDetectionLibs(int nMode)
        {
            // nMode is passed through unchanged, and so is the native result.
            return BGR_InstallObjectDetectionLibs(nMode);
        }

        public bool FileExists(Peru.Uri uri)
        {
            return BGR_FileExists(uri.ToString());
        }

        public string GetLastErrorMessage()
        {
            // Each call copies and releases a fresh native string holding the last error message.
            return BGRBase.getStringFromIntPtr(BGR_GetLastErrorMessage());
        }

        public string GetLastErrorType()
        {
            // Same as GetLastErrorMessage, but for the last error type.
            return BGRBase.getStringFromIntPtr(BGR_GetLastErrorType());
        }

        public AppFeatures Features
        {
            get
            {
                // A fresh struct starts with nStructSize 0 until the next line sets it.
                InteropBGRFeaturesStruct InteropFeatures = new InteropBGRFeaturesStruct();
                // With Pack = 1 and a single int field, Marshal.SizeOf gives 4; native code
                // receives this size to recognise the layout.
                InteropFeatures.nStructSize = Marshal.SizeOf(InteropFeatures);

                // A zero result means native code did not fill the struct, and the property
                // throws.
                if (BGR_FillFeatures(ref InteropFeatures) == 0)
                {
                    throw new Exception("could not fill features struct. Maybe the structsize is different to the native part?");
                }
                // Native code writes its own size back; if it reported 8 while the managed size is
                // 4, the layouts differ and this throws.
                if (InteropFeatures.nStructSize != Marshal.SizeOf(InteropFeatures))
                {
                    throw new Exception("struct sizes for features does not match");
                }

                // Reached only after both checks pass; the returned AppFeatures keeps bFeatures at
                // its default false.
                return new AppFeatures();
            }
        }

        #endregion interface methods

        /// <summary>
        /// Sequential with Pack = 1, so fields sit back to back with no padding and their offsets
        /// match a one-byte-packed native layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
        private struct InteropBGRFeaturesStruct
        {
            public int nStructSize;
        }

        /// <summary>
        /// The public type returned by the Features property.
        /// </summary>
        public struct AppFeatures
        {
            public bool bFeatures;
        };

#pragma warning restore CS1591
    } // BGRApp
}
