// Stand-in for the control vendor's FactoryControl library, which can't be had here.
using System.Windows;
using System.Windows.Controls;

namespace FactoryControl
{
    /// <summary>
    /// A Button that shows its ContentText. IsShowIcon, IconCode, IconSize and IsSelected are
    /// kept for the markup that sets them, but no icon font is here, so no glyph is drawn.
    /// </summary>
    public class CustomButton : Button
    {
        public static readonly DependencyProperty ContentTextProperty =
            DependencyProperty.Register(nameof(ContentText), typeof(string), typeof(CustomButton),
                new PropertyMetadata(null, (d, e) => ((CustomButton)d).Content = e.NewValue));

        static CustomButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CustomButton), new FrameworkPropertyMetadata(typeof(CustomButton)));
        }

        public string ContentText
        {
            get { return (string)GetValue(ContentTextProperty); }
            set { SetValue(ContentTextProperty, value); }
        }

        public bool IsShowIcon { get; set; }

        public string IconCode { get; set; }

        public double IconSize { get; set; }

        public bool IsSelected { get; set; }
    }
}
