/*
 * Loads public-key and private-key text for verification into two text boxes. The text comes
 * either from a file dragged over a box or from a file picked in an open-file dialog. Every path
 * decodes the file as UTF-8, and any exception shows the localized errorFile balloon instead of
 * changing the box.
 */
using EncryptTool.Utility;
using Microsoft.Win32;
using System;
using System.IO;
using System.Text;
using System.Windows;

namespace EncryptTool.Controls
{
    /// <summary>
    /// RsaVertify.xaml 的交互逻辑
    /// </summary>
    public partial class RsaVertify : System.Windows.Controls.UserControl
    {
        public RsaVertify()
        {
            InitializeComponent();
        }

        private void publicText_DragEnter(object sender, DragEventArgs e)
        {
            try
            {
                // Only the first dropped path is used, and the whole file is read into a buffer of
                // its length before it is decoded.
                FileStream fs = new FileStream(((Array)e.Data.GetData(DataFormats.FileDrop)).GetValue(0).ToString(), FileMode.Open, FileAccess.Read);
                byte[] bytes = new byte[fs.Length];
                fs.Read(bytes, 0, bytes.Length);
                publicText.Text = Encoding.UTF8.GetString(bytes);
                fs.Close();
            }
            catch (Exception)
            {
                EncryptHelper.ShowFancyBallon(LanguageHelper.GetValue("errorFile"));
            }
        }

        private void privateText_DragEnter(object sender, DragEventArgs e)
        {
            try
            {
                // This reads the first dropped path with File.ReadAllText instead of reading a
                // stream by hand.
                string file = ((Array)e.Data.GetData(DataFormats.FileDrop)).GetValue(0).ToString();
                privateText.Text = File.ReadAllText(file, Encoding.UTF8);
            }
            catch (Exception)
            {
                EncryptHelper.ShowFancyBallon(LanguageHelper.GetValue("errorFile"));
            }
        }

        private void PublicButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog dialog = new OpenFileDialog();
                dialog.Multiselect = false;
                // Cancelling the dialog returns false and leaves the box unchanged, while read
                // errors fall to the catch below.
                if ((bool)dialog.ShowDialog())
                {
                    publicText.Text = File.ReadAllText(dialog.FileName, Encoding.UTF8);
                }
            }
            catch (Exception)
            {
                EncryptHelper.ShowFancyBallon(LanguageHelper.GetValue("errorFile"));
            }
        }

        private void PrivateButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // This mirrors PublicButton_Click, but fills the private-key box.
                OpenFileDialog dialog = new OpenFileDialog();
                dialog.Multiselect = false;
                if ((bool)dialog.ShowDialog())
                {
                    privateText.Text = File.ReadAllText(dialog.FileName, Encoding.UTF8);
                }
            }
            catch (Exception)
            {
                EncryptHelper.ShowFancyBallon(LanguageHelper.GetValue("errorFile"));
            }
        }
    }
}
