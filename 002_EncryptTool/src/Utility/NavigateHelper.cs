/*
 * Gives the frame of the main window, or null when the main window isn't a MainWindow.
 */
using System.Windows;
using System.Windows.Controls;

namespace EncryptTool.Utility
{
    public class NavigateHelper
    {
        public static Frame Frame
        {
            get { return (Application.Current.MainWindow as MainWindow)?.frame; }
        }
    }
}
