/*
 * A user control whose code only initializes its XAML-defined layout.
 */
namespace EncryptTool.Controls
{
    /// <summary>
    /// RsaSignControl.xaml 的交互逻辑
    /// </summary>
    public partial class RsaSignControl : System.Windows.Controls.UserControl
    {
        private string _content;
        private string _name;

        public RsaSignControl()
        {
            InitializeComponent();
        }
    }
}
