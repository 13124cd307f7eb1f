/*
 * Backs the text-based RSA decrypt and signature-check page. Both commands share the same bound
 * strings. Decrypting passes PrivateKey and InData to the RSA helper and writes the result to
 * OutData. Verifying passes OutData, InData and PublicKey, so it uses whatever OutData holds at
 * that moment, such as the last decrypt result. Outcomes appear as balloon messages with localized
 * text, and Cleanup resets the content page and all four strings.
 */
using Encrypt.Service.IService;
using Encrypt.Service.Service;
using EncryptTool.Controls;
using EncryptTool.Utility;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Microsoft.WindowsAPICodePack.Dialogs;

namespace EncryptTool.ViewModel
{
    public class RSADescryptViewModel : ViewModelBase
    {
        private IRSAHelper _IRSAHelper;

        public RSADescryptViewModel()
        {
            // One helper instance serves both commands for the whole lifetime of the view model.
            _IRSAHelper = new RSAEncrypt();
            VertifyCommand = new RelayCommand(VertifyCommandExcuted);
            DescryptCommand = new RelayCommand(DescryptCommandExcuted);
        }

        private void DescryptCommandExcuted()
        {
            // Failure comes back through isSuccess rather than an exception; when it fails,
            // OutData keeps its previous value.
            var value = _IRSAHelper.RsaDecrypt(PrivateKey, InData, out var isSuccess);
            if (isSuccess)
            {
                OutData = value;
            }
            else
            {
                EncryptHelper.ShowFancyBallon(LanguageHelper.GetValue("errorDescrypt"));
            }
        }

        private void VertifyCommandExcuted()
        {
            // The argument order is OutData, InData, PublicKey; swapping them changes which text
            // the helper treats as which input.
            if (_IRSAHelper.RSAVerify(OutData, InData, PublicKey))
            {
                EncryptHelper.ShowFancyBallon(LanguageHelper.GetValue("vertifySignSuccess"));
            }
            else
            {
                EncryptHelper.ShowFancyBallon(LanguageHelper.GetValue("vertifySignFail"));
            }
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
        /// 输出的数据
        /// </summary>
        public string OutData
        {
            get { return outData; }
            set { Set(ref outData, value); }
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

        private string privateKey;

        /// <summary>
        /// 私钥
        /// </summary>
        public string PrivateKey
        {
            get { return privateKey; }
            set { Set(ref privateKey, value); }
        }

        public RelayCommand VertifyCommand { get; private set; }

        public RelayCommand DescryptCommand { get; private set; }

        private object contentPage;

        /// <summary>
        ///内容页面
        /// </summary>
        public object ContentPage
        {
            // Built lazily, so after Cleanup sets it to null the next read creates a new
            // RsaVertify control.
            get
            {
                if (contentPage == null)
                {
                    contentPage = new RsaVertify();
                }
                return contentPage;
            }
            set { Set(ref contentPage, value); }
        }

        /// <summary>
        /// Each value is set through its property, so change notification fires and bound controls
        /// clear as well.
        /// </summary>
        public override void Cleanup()
        {
            ContentPage = null;
            InData = string.Empty;
            OutData = string.Empty;
            PrivateKey = string.Empty;
            PublicKey = string.Empty;
        }

        public RelayCommand DescryptCommandNav { get; private set; }
    }
}
