/*
 * Code-behind for the decrypt page. Its back button leaves the page only when the shared frame has
 * history. It calls Locator.Cleanup before going back and reports a descrypt_back_click event
 * after.
 */
using EncryptTool.Utility;
using EncryptTool.ViewModel;
using GalaSoft.MvvmLight;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace EncryptTool.Views
{
    /// <summary>
    /// DescryptProviderPage.xaml 的交互逻辑
    /// </summary>
    public partial class DescryptProviderPage : Page
    {

        public DescryptProviderPage()
        {
            InitializeComponent();
        }

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            // When there is no back entry, nothing happens: no cleanup, no navigation and no
            // event.
            if (NavigateHelper.Frame.CanGoBack)
            {
                App.Locator.Cleanup();
                NavigateHelper.Frame.GoBack();
                BelviLixAnalysisUnite.BelviLixAnalysisManager.ReportCustomEvent("descrypt_back_click");
            }
        }
    }
}
