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

        /// <summary>
        /// Runs on PreviewDragEnter, so the file is read as soon as the drag enters, before any
        /// drop.
        /// </summary>
        private void txtPublicKey_DragEnter(object sender, DragEventArgs e)
        {
            try
            {
                var o = (Array)e.Data.GetData(DataFormats.FileDrop);
                // Only the first dropped path is read.
                var filePath = o.GetValue(0).ToString();

                FileStream stream2 = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                byte[] bytes = new byte[stream2.Length];
                // A single Read call can return fewer bytes than asked for, and its return value
                // is not checked.
                stream2.Read(bytes, 0, bytes.Length);
                // Bytes are decoded as UTF-8, so a key file in another encoding shows garbled
                // text.
                txtPublicKey.Text = System.Text.Encoding.UTF8.GetString(bytes);

                // If Read or GetString throws, this Close is skipped and the stream stays open
                // until it is finalized.
                stream2.Close();
            }
            catch (Exception)
            {
                EncryptHelper.ShowFancyBallon(LanguageHelper.GetValue("errorFile"));
            }
        }

        private void txtPrivateKey_DragEnter(object sender, DragEventArgs e)
        {
            try
            {
                var o = (Array)e.Data.GetData(DataFormats.FileDrop);
                var filePath = o.GetValue(0).ToString();

                // Same steps as the public key handler, filling the private key box instead.
                FileStream stream2 = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                byte[] bytes = new byte[stream2.Length];
                stream2.Read(bytes, 0, bytes.Length);
                txtPrivateKey.Text = System.Text.Encoding.UTF8.GetString(bytes);

                stream2.Close();
            }
            catch (Exception)
            {
                EncryptHelper.ShowFancyBallon(LanguageHelper.GetValue("errorFile"));
            }
        }
    }
}
