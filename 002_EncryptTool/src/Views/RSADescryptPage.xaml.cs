/*
 * Code-behind for the RSA decryption page; its back button calls App.Locator.Cleanup and then
 * shows a newly created MainPage in the navigation frame.
 */
using System.Windows;
using System.Windows.Controls;

namespace EncryptTool.Views
{
    /// <summary>
    /// RSADescryptPage.xaml 的交互逻辑
    /// </summary>
    public partial class RSADescryptPage : Page
    {
        public RSADescryptPage()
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
