/*
 * Backs the RSA key, encrypt and sign page. CreateKeyCommand asks the helper for a 2048-bit key
 * pair and puts both halves into the bound key properties. Encrypting uses PublicKey and signing
 * uses PrivateKey; both read InData and write OutData. SaveKeyCommand writes the two keys as UTF-8
 * text files to a folder the user picks. RsaNextCommand swaps the hosted content from the encrypt
 * control to the sign control, and Cleanup clears everything so the next visit starts from the
 * encrypt control.
 */
using Encrypt.Service.IService;
using Encrypt.Service.Service;
using Encrypt.Service.Utility;
using EncryptTool.Controls;
using EncryptTool.Utility;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.IO;
using System.Text;
using System.Windows;

namespace EncryptTool.ViewModel
{
    public class RSAEncryptViewModel : ViewModelBase
    {
        /// <summary>
        /// A single helper shared by key creation, encryption and signing.
        /// </summary>
        private IRSAHelper _IRSAHelper;
        /// <summary>
        /// Set from the folder picker in SaveKeyCommandExcuted and used there to build both key
        /// file paths.
        /// </summary>
        private string saveFolder;
        /// <summary>
        /// The last generated pair. PrivateKey and PublicKey are set from it but can later be
        /// edited through bindings without changing it.
        /// </summary>
        private RSAKey _key;

        public RSAEncryptViewModel()
        {
            _IRSAHelper = new RSAEncrypt();
            CreateKeyCommand = new RelayCommand(CreateKeyCommandExcuted);
            SaveKeyCommand = new RelayCommand(SaveKeyCommandExcuted);
            SignCommand = new RelayCommand(SignCommandExcuted);
            EncryptCommand = new RelayCommand(EncryptCommandExcuted);
            RsaNextCommand = new RelayCommand(RsaNextCommandExcuted);
        }

        private void RsaNextCommandExcuted()
        {
            // Replaces the content with a new RsaSignControl. The encrypt control comes back only
            // after Cleanup resets the content to null.
            RSAEncryptContent = new RsaSignControl();
        }

        private void EncryptCommandExcuted()
        {
            // Empty input is ignored with no message, while a missing public key shows a balloon.
            if (string.IsNullOrWhiteSpace(InData))
            {
                return;
            }
            if (string.IsNullOrWhiteSpace(PublicKey))
            {
                EncryptHelper.ShowFancyBallon("Public Key Is Not Null");
                return;
            }

            // Errors are reported through isSuccess; on failure OutData is left unchanged.
            var value = _IRSAHelper.RsaEncrypt(PublicKey, InData, out var isSuccess);
            if (isSuccess)
            {
                OutData = value;
            }
            else
            {
                EncryptHelper.ShowFancyBallon(LanguageHelper.GetValue("errorEncrypt"));
            }
        }

        private void SignCommandExcuted()
        {
            if (string.IsNullOrWhiteSpace(InData))
            {
                return;
            }
            if (string.IsNullOrWhiteSpace(PrivateKey))
            {
                // This check reports through a MessageBox, while the other checks in this class
                // use balloons.
                MessageBox.Show("Private Key Is Not Null");
                return;
            }
            var value = _IRSAHelper.RSASign(InData, PrivateKey, out var isSuccess);
            if (isSuccess)
            {
                OutData = value;
            }
            else
            {
                EncryptHelper.ShowFancyBallon(LanguageHelper.GetValue("SignFail"));
            }
        }

        private void GoBackeNavigate()
        {
        }

        private void SaveKeyCommandExcuted()
        {
            // Both keys must be non-blank; a pair with either half empty is not saved at all.
            if (string.IsNullOrWhiteSpace(PrivateKey) || string.IsNullOrWhiteSpace(PublicKey))
            {
                EncryptHelper.ShowFancyBallon("Key Is Not Null");
                return;
            }
            CommonOpenFileDialog folder = new CommonOpenFileDialog();
            folder.IsFolderPicker = true;

            if (folder.ShowDialog() == CommonFileDialogResult.Ok)
            {
                saveFolder = folder.FileName;

                // Keys are written as UTF-8 text.
                byte[] privateKeyBytes = Encoding.UTF8.GetBytes(PrivateKey);
                byte[] publicKeyBytes = Encoding.UTF8.GetBytes(PublicKey);

                // Each file name carries a 14-digit local timestamp in the form yyyyMMddHHmmss, so
                // saves made in different seconds produce separate files.
                var privateKeyPath = Path.Combine(saveFolder, "PrivateKey_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".txt");
                var publicKeyPath = Path.Combine(saveFolder, "PublicKey_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".txt");

                // Both streams are opened before either write, and the nested usings dispose them
                // even if a write throws.
                using (FileStream privateKeyFs = new FileStream(privateKeyPath, FileMode.OpenOrCreate, FileAccess.ReadWrite))
                {
                    using (FileStream publicKeyFs = new FileStream(publicKeyPath, FileMode.OpenOrCreate, FileAccess.ReadWrite))
                    {
                        privateKeyFs.Write(privateKeyBytes, 0, privateKeyBytes.Length);
                        // Flush(true) also flushes the operating system's buffers to disk, not
                        // only the stream's own buffer.
                        privateKeyFs.Flush(true);

                        publicKeyFs.Write(publicKeyBytes, 0, publicKeyBytes.Length);
                        publicKeyFs.Flush(true);
                    }
                }
            }
        }

        private void CreateKeyCommandExcuted()
        {
            // The key size is fixed at 2048 bits, and the helper decides the text format of both
            // returned keys.
            _key = _IRSAHelper.CreateRsaKey(RsaSize.R2048);
            PrivateKey = _key.PrivateKey;
            PublicKey = _key.PublicKey;
        }

        private string privateKey;

        /// <summary>
        /// 私钥
        /// </summary>
        public string PrivateKey
        {
            get { return privateKey; }
            set { Set(ref privateKey, value); }
        }

        private string publicKey;

        /// <summary>
        /// 公钥
        /// </summary>
        public string PublicKey
        {
            get { return publicKey; }
            set { Set(ref publicKey, value); }
        }

        private string inData;

        /// <summary>
        /// 输入的数据
        /// </summary>
        public string InData
        {
            get { return inData; }
            set { Set(ref inData, value); }
        }

        private string outData;

        /// <summary>
        /// 加密后的数据
        /// </summary>
        public string OutData
        {
            get { return outData; }
            set { Set(ref outData, value); }
        }

        public RelayCommand CreateKeyCommand { get; private set; }
        public RelayCommand SaveKeyCommand { get; set; }
        public RelayCommand SignCommand { get; set; }
        public RelayCommand EncryptCommand { get; set; }

        private object rsaEncryptContent;

        /// <summary>
        /// RSA加密功能主页面
        /// </summary>
        public object RSAEncryptContent
        {
            get
            {
                if (rsaEncryptContent == null)
                {
                    rsaEncryptContent = new RsaEncryptControl();
                }
                return rsaEncryptContent;
            }
            set { Set(ref rsaEncryptContent, value); }
        }

        /// <summary>
        /// Nulling the content makes the next read of RSAEncryptContent build a new encrypt
        /// control.
        /// </summary>
        public override void Cleanup()
        {
            RSAEncryptContent = null;
            InData = string.Empty;
            OutData = string.Empty;
            PrivateKey = string.Empty;
            PublicKey = string.Empty;
            _key = null;
        }

        public RelayCommand RsaNextCommand { get; private set; }
    }
}
