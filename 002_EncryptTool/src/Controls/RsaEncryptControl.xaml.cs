/*
 * Fills the RSA public and private key text boxes from a file dropped on them, replacing any typed
 * text with the file's bytes decoded as UTF-8; failures show the localized errorFile balloon.
 */
using EncryptModel;
using EncryptTool.Utility;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Win32;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Clipboard = System.Windows.Clipboard;

namespace EncryptTool.Controls
{
    /// <summary>
    /// RsaEncryptControl.xaml 的交互逻辑
    /// </summary>
    public partial class RsaEncryptControl : UserControl
    {
        public RsaEncryptControl()
        {
            InitializeComponent();
        }

        private void txtPublicKey_DragEnter(object sender, DragEventArgs e)
        {
            try
            {
                var files = (Array)e.Data.GetData(DataFormats.FileDrop);
                // Only the first dropped path is read; any further files are ignored.
                var filePath = files.GetValue(0).ToString();

                FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                // The buffer is sized to the whole stream and filled with a single Read call.
                byte[] bytes = new byte[fs.Length];
                fs.Read(bytes, 0, bytes.Length);
                txtPublicKey.Text = System.Text.Encoding.UTF8.GetString(bytes);

                fs.Close();
            }
            catch (Exception)
            {
                // Covers a drag without files, an empty drop array, and open or read errors alike.
                EncryptHelper.ShowFancyBallon(LanguageHelper.GetValue("errorFile"));
            }
        }

        private void txtPrivateKey_DragEnter(object sender, DragEventArgs e)
        {
            try
            {
                var files = (Array)e.Data.GetData(DataFormats.FileDrop);
                // Same steps as the public key handler, but the text lands in txtPrivateKey.
                var filePath = files.GetValue(0).ToString();

                FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                byte[] bytes = new byte[fs.Length];
                fs.Read(bytes, 0, bytes.Length);
                txtPrivateKey.Text = System.Text.Encoding.UTF8.GetString(bytes);

                fs.Close();
            }
            catch (Exception)
            {
                EncryptHelper.ShowFancyBallon(LanguageHelper.GetValue("errorFile"));
            }
        }
    }
}
