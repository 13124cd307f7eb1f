/*
 * Code-behind for the RSA file encryption page; the back button calls App.Locator.Cleanup first
 * and then sets the frame content to a new MainPage rather than calling GoBack.
 */
using System.Windows;
using System.Windows.Controls;

namespace EncryptTool.Views
{
    /// <summary>
    /// RSAFileEncryptPage.xaml 的交互逻辑
    /// </summary>
    public partial class RSAFileEncryptPage : Page
    {
        public RSAFileEncryptPage()
        {
            InitializeComponent();
        }
        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            App.Locator.Cleanup();
            Utility.NavigateHelper.Frame.Content = new MainPage();
        }
    }
}
