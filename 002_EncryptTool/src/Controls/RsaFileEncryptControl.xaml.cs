/*
 * Fills the public-key and private-key text boxes with the UTF-8 text of a file as soon as the
 * file is dragged over them. It also plays the NullKey storyboard on the create-key button
 * whenever a message arrives under the null-key token. The storyboard target is set once in the
 * constructor, so later messages only need to start it.
 */
using EncryptTool.Utility;
using FactoryControl;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace EncryptTool.Controls
{
    /// <summary>
    /// RsaFileEncryptControl.xaml 的交互逻辑
    /// </summary>
    public partial class RsaFileEncryptControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// The resource is looked up on every access, and the `as` cast gives null if the resource
        /// is not a Storyboard, so callers use ?.Begin().
        /// </summary>
        private Storyboard NullKeyAnimation => FindResource("NullKey") as Storyboard;

        public RsaFileEncryptControl()
        {
            InitializeComponent();
            Storyboard.SetTarget(NullKeyAnimation, btnCreateKey);
            // Only messages sent with EncryptHelper.NullKeyToken reach NullKey, and their payload
            // is ignored.
            Messenger.Default.Register<object>(this, EncryptHelper.NullKeyToken, NullKey);
        }

        private void NullKey(object obj)
        {
            NullKeyAnimation?.Begin();
        }

        private void txtPublicKey_DragEnter(object sender, DragEventArgs e)
        {
            try
            {
                // Only the first dropped path is read, and any exception from opening or reading
                // it shows the localized errorFile balloon instead of changing the text.
                FileStream fs = new FileStream(((Array)e.Data.GetData(DataFormats.FileDrop)).GetValue(0).ToString(), FileMode.Open, FileAccess.Read);
                // The buffer is sized to the whole file, so the content is decoded as one UTF-8
                // string.
                byte[] bytes = new byte[fs.Length];
                fs.Read(bytes, 0, bytes.Length);
                txtPublicKey.Text = Encoding.UTF8.GetString(bytes);
                fs.Close();
            }
            catch (Exception)
            {
                EncryptHelper.ShowFancyBallon(LanguageHelper.GetValue("errorFile"));
            }
        }

        private void txtPrivataKey_DragEnter(object sender, DragEventArgs e)
        {
            try
            {
                // This follows the same flow as the public-key handler, but writes into the
                // private-key box.
                FileStream fs = new FileStream(((Array)e.Data.GetData(DataFormats.FileDrop)).GetValue(0).ToString(), FileMode.Open, FileAccess.Read);
                byte[] bytes = new byte[fs.Length];
                fs.Read(bytes, 0, bytes.Length);
                txtPrivataKey.Text = Encoding.UTF8.GetString(bytes);
                fs.Close();
            }
            catch (Exception)
            {
                EncryptHelper.ShowFancyBallon(LanguageHelper.GetValue("errorFile"));
            }
        }
    }
}
