using System;
using System.Windows;
using System.Diagnostics;
using System.Windows.Threading;
using LorvaNo.Tools.CANFi.ToolSuite.Views;

namespace LorvaNo.Tools.CANFi.ToolSuite
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Inner trace object
        /// </summary>
        private TraceSource _trace;

        /// <summary>
        /// Constructor
        /// </summary>
        public App()
        {
            //Initialize the trace object
            _trace = new TraceSource("AppTraceSrc");
            _trace.TraceInformation("==== Application started {0} ====", DateTime.Now.ToString());
            _trace.TraceInformation("OS Version: {0}, (64Bit={1})", Environment.OSVersion, Environment.Is64BitOperatingSystem);
            // Flushed at once so the start lines reach the log even if the process ends abruptly.
            _trace.Flush();

            //Register error handling
            Application.Current.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(Current_DispatcherUnhandledException);
            // Application.Current already refers to this instance here, because the base
            // Application constructor sets it.
            Application.Current.Exit += new ExitEventHandler(Current_Exit);
        }

        /// <summary>
        /// Handle the application exit
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Current_Exit(object sender, ExitEventArgs e)
        {
            // Both handlers are detached so neither runs after the exit line is written.
            Application.Current.DispatcherUnhandledException -= Current_DispatcherUnhandledException;
            Application.Current.Exit -= Current_Exit;

            //Record the application exit
            _trace.TraceInformation("==== Application exited {0} ====", DateTime.Now.ToString());
            _trace.Flush();
        }

        /// <summary>
        /// Display previously unhandled exceptions to the user
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Current_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            //Post to debug log
            _trace.TraceEvent(TraceEventType.Error, 0, e.Exception.ToString());
            // Flushed before the viewer opens so the error is logged even if showing the viewer
            // fails.
            _trace.Flush();

            //Display the exception
            ExceptionViewer errViewer = new ExceptionViewer();
            errViewer.DataContext = e.Exception;
            // Show is non-modal. Because the event is marked handled below, the application keeps
            // running after an unhandled dispatcher exception.
            errViewer.Show();

            //Mark the event as handled
            e.Handled = true;
        }
    }
}
