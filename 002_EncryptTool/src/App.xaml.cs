/*
 * Application class that runs the startup sequence and the process-wide error reporting. The
 * startup handler stamps the install directory's last write time, makes sure a first-install time
 * is stored in user settings, reports the launch, then hooks three unhandled-exception handlers
 * before loading the language and showing MainWindow; the AnalysisServices channel is started
 * last. Each exception handler forwards the error to both AnalysisServices.SendExceptionTrack and
 * BelviLixAnalysisManager.ReportException, and the Exit handler ends the whole process.
 */
using EncryptTool;
using EncryptTool.Utility;
using EncryptTool.ViewModel;
using FactoryService.Util;
using GoogleAnalysis.Shared;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using static BelviLixAnalysisUnite.BelviLixAnalysisManager;
using DataServicesPlatform = BelviLixAnalysisUnite.DataServicesPlatform;
using EncryptTool.Properties;
using EncryptTool.Views;
using System.Net.NetworkInformation;

namespace EncryptTool
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// 获取ViewModelLocator的实例
        /// </summary>
        public static ViewModelLocator Locator { get { return Current.Resources["Locator"] as ViewModelLocator; } }

        /// <summary>
        /// 判断当前应用程序是否处于设计模式下
        /// </summary>
        public static bool IsInDesignMode { get { return !(System.Windows.Application.Current is App) || (bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue; } }
        public static readonly WindowStatus PreviousWindowStatus = new WindowStatus();
        public static bool IsNewOpenVideo = false;
        

        /// <summary>
        /// This channel goes to AnalysisServices. The BelviLix launch report uses
        /// BelviLixPackageChanne below.
        /// </summary>
        public static readonly GoogleAnalysis.Shared.DataServicesPlatform PackageChannel = GoogleAnalysis.Shared.DataServicesPlatform.Evritra;

        public static readonly DataServicesPlatform BelviLixPackageChanne = DataServicesPlatform.PC;
        public static readonly Version PackageVesion = Assembly.GetExecutingAssembly().GetName().Version;

        private static Mutex mutex;
        public static DateTime FirstInstallTime;
        /// <summary>
        /// Install-directory last write time in Unix milliseconds, filled at startup and passed to
        /// ReportAppLaunch.
        /// </summary>
        private long updateTime;

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            DirectoryInfo diDir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // DateTimeOffset pairs the local time with the machine's offset, so the result counts
            // milliseconds since the Unix epoch in UTC; a local 08:00 at +08:00 counts as 00:00
            // UTC.
            updateTime = new DateTimeOffset(diDir.LastWriteTime).ToUnixTimeMilliseconds();

            Settings setting = EncryptTool.Properties.Settings.Default;
            // The first-install time is written only when the setting is null or empty, so later
            // launches keep the first value; Save persists it to the user settings store.
            if (string.IsNullOrEmpty(setting["FirstInstallTime"]?.ToString()))
            {
                string installdate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                setting["FirstInstallTime"] = installdate;
                setting.Save();
            }
            // Convert.ToDateTime parses the stored text with the current culture, so it relies on
            // the yyyy-MM-dd HH:mm:ss form written above.
            FirstInstallTime = Convert.ToDateTime(setting["FirstInstallTime"]);

            // The install time is sent as its int hash code, not as a date.
            ReportAppLaunch("windows.netpower.encrypttool", PackageVesion.ToString(3), BelviLixPackageChanne, FirstInstallTime.GetHashCode(), updateTime, "EncryptTool", false, true);

            // The handlers are attached before the language is loaded and the window is created,
            // so errors from those steps and everything after them are reported.
            this.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(App_DispatcherUnhandledException);
            TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            LanguageHelper.LoadLanguage();

            this.MainWindow = new MainWindow();
            this.MainWindow.Show();


            try
            {
                // Analytics setup runs only after the window is shown; Init comes before Start,
                // and an exception from either is caught so it cannot stop startup.
                AnalysisServices.Init("UA-00000000-0", "加密软件", PackageVesion.ToString(3), PackageChannel);
                AnalysisServices.Start();
            }
            catch (Exception ex)
            {
            }
        }


        public void TaskbarIconInit()
        {
          
        }

        private void App_Startup(object sender, StartupEventArgs e)
        {
            
        }

        /// <summary>
        /// Subscribes the exit handler and App_Startup before Run can raise either event.
        /// </summary>
        public App()
        {
            this.Exit += this.Application_Exit;
            this.Startup += this.App_Startup;
        }

        /// <summary>
        /// Calls Shutdown and then Environment.Exit(0), which ends the process with code 0 whatever
        /// ApplicationExitCode held, along with any foreground threads still running.
        /// </summary>
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            System.Windows.Application.Current.Shutdown();
            Environment.Exit(0);
        }

        /// <summary>
        /// The base call raises the Startup event, so without it the startup handlers would not
        /// run.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
        }

        /// <summary>
        /// This handler cannot keep the process alive, and when IsTerminating is true the message
        /// says so. A thrown object that is not an Exception is appended as text and wrapped in a
        /// new Exception for ReportException.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                StringBuilder msg = new StringBuilder();
                if (e.IsTerminating)
                    msg.Append("程序发生致命错误，将终止，请联系运营商！\n");
                msg.Append("捕获未处理异常：");
                if (e.ExceptionObject is Exception)
                    msg.Append(((Exception)e.ExceptionObject).Message);
                else
                    msg.Append(e.ExceptionObject);
                AnalysisServices.SendExceptionTrack(msg.ToString(), false);


                Exception exception = e.ExceptionObject as Exception ?? new Exception(e.ExceptionObject?.ToString());

                BelviLixAnalysisUnite.BelviLixAnalysisManager.ReportException(exception);
            }
            catch (Exception ex)
            {
                //重大BUG，捕获器异常
            }
        }

        private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            try
            {
                string msg = "捕获线程内未处理异常：" + e.Exception.Message;
                // SetObserved marks the task's exception as handled so the runtime does not
                // escalate it. The full ToString, including the stack trace, is what gets sent.
                e.SetObserved();
                AnalysisServices.SendExceptionTrack(e.Exception.ToString(), false);

                BelviLixAnalysisUnite.BelviLixAnalysisManager.ReportException(e.Exception);

            }
            catch (Exception ex)
            {
                //重大BUG，捕获器异常
            }
        }

        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                // Setting Handled to true keeps the dispatcher running, so an exception on the UI
                // thread is reported and the application goes on instead of closing.
                e.Handled = true;
                AnalysisServices.SendExceptionTrack(e.Exception.ToString(), false);

                BelviLixAnalysisUnite.BelviLixAnalysisManager.ReportException(e.Exception);
            }
            catch
            {

            }
        }
    }
}
