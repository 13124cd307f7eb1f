/*
 * Code-behind for the RSA encryption page; its back button calls App.Locator.Cleanup and then
 * replaces the frame content with a newly created MainPage.
 */
using System.Windows;
using System.Windows.Controls;

namespace EncryptTool.Views
{
    /// <summary>
    /// RSAEncryptPage.xaml 的交互逻辑
    /// </summary>
    public partial class RSAEncryptPage : Page
    {
        public RSAEncryptPage()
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
