/*
 * Main window that, once it has loaded, fills its frame element with a new MainPage, so the page
 * is created only after the window's visual tree is ready.
 */
using EncryptTool.Views;
using System.Windows;
using System.Windows.Controls;

namespace EncryptTool
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            this.Loaded += MainWindow_Loaded;
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            frame.Content = new MainPage();
        }
    }
}
