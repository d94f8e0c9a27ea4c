using System;
using System.Windows;
using System.Windows.Threading;

namespace Common
{
    /// <summary>
    /// The host's WPF application. The *Threaded calls pump its messages while they wait for the
    /// engine.
    /// </summary>
    public class AshApplication : Application
    {
        /// <summary>
        /// Processes the messages pending on the dispatcher of the application.
        /// </summary>
        public void DoEvents()
        {
            Dispatcher.Invoke(new Action(() => { }), DispatcherPriority.Background);
        }
    }
}
