/*
 * Runs a command-line cutout. It checks for two paths and sets up the application singleton. It
 * then loads the first image, runs object detection, exports the result to the second path and
 * shuts down. This class reports progress to the console as the IProgressWindow. The exit code is
 * 1 for a wrong argument count, 2 when loading fails, and 0 otherwise.
 */
using BGR.Interop.classes;
using System;
using System.IO;
using System.Windows.Media;

namespace BGRemover
{
    /// <summary>
    /// Example start of the interop layer: loads an image, cuts out its object and exports the
    /// cutout. It is its own progress window and shows the progress on the console.
    /// </summary>
    class Program : IProgressWindow
    {
        public void ShowProgress(bool bProgressVisible)
        {
            // true prints "working..." and false prints "done".
            Console.WriteLine(bProgressVisible ? "working..." : "done");
        }

        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.WriteLine("usage: BGRemover <image> <exported image>");
                return 1;
            }

            Program progressWindow = new Program();
            BGRApp app = BGRApp.Instance;
            // Setup runs in this order before any image is loaded, and the startup call gets the
            // arguments joined by spaces.
            AllocationTracker.GlobalInstance.Init();
            app.BeforeStartup(0, string.Join(" ", args));
            app.Init_LogFiles(Codeman.ApplicationName, Codeman.ModuleName + ".log", Codeman.ModuleName + "_crash.log");
            app.Init_GUI(Codeman.ApplicationName, Codeman.ProductNumber, Codeman.UpdateVersionShort, Codeman.WindowsRegistryKey, "en");

            // Paths are made absolute before they are wrapped as URIs, so relative arguments
            // resolve against the current directory.
            BGR_ImageProcessorObject image = app.BGR_LoadEditImageThreaded(progressWindow, new Peru.Uri(Path.GetFullPath(args[0])));
            if (image == null)
            {
                Console.WriteLine(app.GetLastErrorMessage());
                app.DeInit();
                return 2;
            }

            // Detection runs in three steps: init with two colours, the first cutout step, then
            // the end of init.
            image.ObjectDetection_Init(Colors.Green, Colors.Red);
            image.ObjectDetection_DoCutoutStep1Threaded(progressWindow);
            image.ObjectDetection_EndInitThreaded(progressWindow, false);

            Int32 nResult = 0;
            // The export fills nResult, which is printed as a number; the exit code stays 0
            // whatever it holds.
            image.ExportAsDependenceThreaded(progressWindow, true, new Peru.Uri(Path.GetFullPath(args[1])), ref nResult);
            Console.WriteLine(nResult);

            app.DeInit();
            return 0;
        }
    }
}
