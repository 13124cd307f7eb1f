using Microsoft.VisualBasic.ApplicationServices;
using System.Windows;

namespace EncryptTool
{
    /// <summary>
    /// 单实例启动：第一次启动时创建、初始化并运行 App；再次启动不会创建第二个 App，
    /// 而是显示并还原正在运行的主窗口。
    /// </summary>
    public class SingleInstanceAppWrapper : WindowsFormsApplicationBase
    {
        private App app;

        public SingleInstanceAppWrapper()
        {
            IsSingleInstance = true;
        }

        protected override bool OnStartup(Microsoft.VisualBasic.ApplicationServices.StartupEventArgs eventArgs)
        {
            app = new App();
            app.InitializeComponent();
            app.Run();
            return false;
        }

        /// <summary>
        /// Raised in the running instance, off its UI thread, when the program is launched again.
        /// </summary>
        protected override void OnStartupNextInstance(StartupNextInstanceEventArgs eventArgs)
        {
            app.Dispatcher.Invoke(() =>
            {
                app.MainWindow.Show();
                app.MainWindow.WindowState = WindowState.Normal;
                app.MainWindow.Activate();
            });
        }
    }
}
