/*
 * Holds balloon content; the string constructor puts the given text into the txt element once
 * InitializeComponent has created it.
 */
using System.Windows.Controls;

namespace EncryptTool.Controls
{
    /// <summary>
    /// FancyBalloon.xaml 的交互逻辑
    /// </summary>
    public partial class FancyBalloon : UserControl
    {
        public FancyBalloon()
        {
            InitializeComponent();
        }

        public FancyBalloon(string text)
        {
            InitializeComponent();
            txt.Text = text;
        }
    }
}
