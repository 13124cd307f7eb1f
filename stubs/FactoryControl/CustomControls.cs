// Stand-in for the control vendor's FactoryControl library, which can't be had here.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace FactoryControl
{
    public class CustomToggleButton : ToggleButton
    {
    }

    public class CustomTabItem : TabItem
    {
    }

    /// <summary>
    /// The attached CornerRadius is kept for the markup that sets it; the stand-in draws no
    /// rounded corners.
    /// </summary>
    public static class ContentControlEx
    {
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.RegisterAttached("CornerRadius", typeof(CornerRadius), typeof(ContentControlEx));

        public static CornerRadius GetCornerRadius(DependencyObject element)
        {
            return (CornerRadius)element.GetValue(CornerRadiusProperty);
        }

        public static void SetCornerRadius(DependencyObject element, CornerRadius value)
        {
            element.SetValue(CornerRadiusProperty, value);
        }
    }
}
