/*
 * Code-behind for a WPF page that only loads its XAML markup when constructed.
 */
using System.Windows.Controls;

namespace EncryptTool.Views
{
    /// <summary>
    /// MainPage.xaml 的交互逻辑
    /// </summary>
    public partial class MainPage : Page
    {
        public MainPage()
        {
            InitializeComponent();
        }
    }
}
