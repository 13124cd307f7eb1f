/*
 * Code-behind for a page of buttons that start targets built from each button's Tag followed by
 * its Content, plus a back button that calls App.Locator.Cleanup before going back.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace EncryptTool.Views
{
    /// <summary>
    /// MorePage.xaml 的交互逻辑
    /// </summary>
    public partial class MorePage : Page
    {
        public MorePage()
        {
            this.InitializeComponent();
        }
        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            if (Utility.NavigateHelper.Frame.CanGoBack)
            {
                App.Locator.Cleanup();
                Utility.NavigateHelper.Frame.GoBack(); 
            }
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var item = sender as Button;

            Process.Start($"{item.Tag}{item.Content}");
         
        }
        private void Button_Click1(object sender, RoutedEventArgs e)
        {
            var item = sender as Button;
            string url = $"{item.Tag}{item.Content}";
            // Outside the zh-CN culture, compared case-insensitively, every "_cn" in the target
            // becomes "_en", e.g. "help_cn.html" turns into "help_en.html".
            if (Utility.LanguageHelper.CultureName.ToLower() != "zh-cn")
            {
              url= url.Replace("_cn", "_en");
               
            }
            Process.Start(url);

        }
    }
}
