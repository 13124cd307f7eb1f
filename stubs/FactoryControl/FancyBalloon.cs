// Stand-in for the control vendor's FactoryControl library, which can't be had here.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace FactoryControl
{
    /// <summary>
    /// A balloon that shows itself, with whatever declared it, in a small topmost window at the
    /// lower right of the screen once that has been built, and with AutoClose closes it after
    /// CloseTime ms. FadeOut, Radius and SizeToContent are kept for the markup that sets them;
    /// the stand-in neither fades nor rounds, and its window always sizes to the content.
    /// </summary>
    public class FancyBalloon : ContentControl
    {
        public bool AutoClose { get; set; }

        public bool FadeOut { get; set; }

        public int CloseTime { get; set; }

        public double Radius { get; set; }

        public SizeToContent SizeToContent { get; set; }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            Dispatcher.BeginInvoke(new Action(Show), DispatcherPriority.Loaded);
        }

        private void Show()
        {
            FrameworkElement root = this;
            while (LogicalTreeHelper.GetParent(root) is FrameworkElement parent)
            {
                root = parent;
            }
            var window = new Window
            {
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                ShowActivated = false,
                Topmost = true,
                SizeToContent = SizeToContent.WidthAndHeight,
                Background = Background,
                Content = root
            };
            window.Loaded += (s, e) =>
            {
                window.Left = SystemParameters.WorkArea.Right - window.ActualWidth;
                window.Top = SystemParameters.WorkArea.Bottom - window.ActualHeight;
            };
            window.Show();
            if (AutoClose)
            {
                var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(CloseTime) };
                timer.Tick += (s, e) =>
                {
                    timer.Stop();
                    window.Close();
                };
                timer.Start();
            }
        }
    }
}
