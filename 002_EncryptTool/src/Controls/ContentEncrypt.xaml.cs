/*
 * Relabels this content panel's encrypt button as text signing when an EncryptType message on
 * EncryptHelper.SignToken reports sign mode with asymmetric encryption.
 */
using EncryptModel;
using EncryptTool.Utility;
using GalaSoft.MvvmLight.Messaging;
using System.Windows.Controls;
using Clipboard = System.Windows.Clipboard;

namespace EncryptTool.Controls
{
    /// <summary>
    /// ContentEncrypt.xaml 的交互逻辑
    /// </summary>
    public partial class ContentEncrypt : UserControl
    {
        public ContentEncrypt()
        {
            InitializeComponent();
            Messenger.Default.Register<EncryptType>(this, EncryptHelper.SignToken, ChangeTextContent);
        }

        private void ChangeTextContent(EncryptType obj)
        {
            // Both flags must match; any other message leaves the label as it is, and nothing here
            // restores it.
            if (obj.IsSign && obj.Encrypt == EncryptEnum.Asymmetry)
            {
                EncryptButton.ContentText = "文本签名";
            }
        }
    }
}
