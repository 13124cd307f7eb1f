/*
 * Code-behind for the encrypt page. Its back button leaves the page only when the shared frame has
 * history. It calls Locator.Cleanup before going back and reports an encrypt_back_click event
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
    /// EncryptPrivoderPage.xaml 的交互逻辑
    /// </summary>
    public partial class EncryptPrivoderPage : Page
    {

        public EncryptPrivoderPage()
        {
            InitializeComponent();
        }

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            if (NavigateHelper.Frame.CanGoBack)
            {
                // Cleanup runs before GoBack, so the locator is reset before the previous page is
                // shown.
                App.Locator.Cleanup();
                NavigateHelper.Frame.GoBack();
                BelviLixAnalysisUnite.BelviLixAnalysisManager.ReportCustomEvent("encrypt_back_click");
            }
        }
    }
}
