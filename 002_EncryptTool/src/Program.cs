/*
 * Entry point that hands the command-line arguments to SingleInstanceAppWrapper. RunCommand builds
 * and runs the App the first time, keeping it in the static app field. When app is already set, it
 * shows the main window again, restores it to Normal and forces a redraw.
 */
using GoogleAnalysis.Shared;
using System;

namespace EncryptTool
{
    class Program
    {
        private static App app;

        /// <summary>
        /// The entry point of the program, where the program control starts and ends.
        /// </summary>
        /// <param name="args">The command-line arguments.</param>
        [STAThread()]
        public static void Main(string[] args)
        {
            SingleInstanceAppWrapper wrapper = new SingleInstanceAppWrapper();
            wrapper.Run(args);
        }

        private static void RunCommand(string[] args)
        {

            if (app == null)
            {
                try
                {
                    app = new App();
                    // InitializeComponent loads App.xaml, including the resources that Locator
                    // reads. Run then blocks until the application shuts down.
                    app.InitializeComponent();
                    app.Run(app.MainWindow);
                }
                catch (Exception ex)
                {
                }
            }
            else
            {
                app.MainWindow.Show();
                app.MainWindow.WindowState = System.Windows.WindowState.Normal;
                app.MainWindow.InvalidateVisual();
            }
        }
    }
}
