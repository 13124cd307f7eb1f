/*
 * Code-behind for the ContentDescrypt user control; its constructor only builds the XAML-defined
 * content through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace EncryptTool.Controls
{
    /// <summary>
    /// ContentDescrypt.xaml 的交互逻辑
    /// </summary>
    public partial class ContentDescrypt : UserControl
    {
        public ContentDescrypt()
        {
            InitializeComponent();
        }
    }
}
