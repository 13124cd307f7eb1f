// Stand-in for the control vendor's FactoryControl library, which can't be had here.
using System.Windows;
using System.Windows.Controls;

namespace FactoryControl
{
    /// <summary>
    /// A TextBox that shows HintText while it is empty (see Themes/Generic.xaml).
    /// </summary>
    public class HintTextBox : TextBox
    {
        public static readonly DependencyProperty HintTextProperty =
            DependencyProperty.Register(nameof(HintText), typeof(string), typeof(HintTextBox));

        static HintTextBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HintTextBox), new FrameworkPropertyMetadata(typeof(HintTextBox)));
        }

        public string HintText
        {
            get { return (string)GetValue(HintTextProperty); }
            set { SetValue(HintTextProperty, value); }
        }
    }
}
