/*
 * Backs the text decryption screen. The user picks AES, DES or RSA from EncryptTypes, then enters
 * ciphertext, a key and optionally a generated random key. DescryptCommand routes the input to the
 * matching helper and writes the plaintext to OutData. EncryptTypes is built lazily by Load the
 * first time it is read, and that call also sets CurrentEncryptType, which DescryptCommandExcuted
 * and Cleanup depend on. Choosing RSA does not change the current type; it replaces the frame
 * content with a separate RSA page.
 */
using Encrypt.Service.IService;
using Encrypt.Service.Service;
using EncryptModel;
using EncryptTool.Properties;
using EncryptTool.Utility;
using EncryptTool.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using BelviLixAnalysisUnite;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace EncryptTool.ViewModel
{
    public  class ContentDescryptViewModel : ViewModelBase
    {
        /// <summary>
        /// Creates one AES and one DES helper per view model and wires the three commands to their
        /// private handlers; no type is selected until EncryptTypes is first read.
        /// </summary>
        public ContentDescryptViewModel()
        {
            _AESHelper = new AESEncrypt();
            _DESHelper = new DESEncrypt(); 
           
            SelectedDescryptCommand = new RelayCommand<EncryptType>(SelectedDescryptCommandExcuted);
          
            DescryptCommand = new RelayCommand<object>(DescryptCommandExcuted); RandomPasswordCommand = new RelayCommand<object>(RandomPasswordCommandExcuted);
        }
        private IAESHelper _AESHelper;

        private IDESHelper _DESHelper;

      

      

        #region 参数
        /// <summary>
        /// 当前解密的方式
        /// </summary>
        EncryptType currentEncryptType;
        public EncryptType CurrentEncryptType
        {
            get { return currentEncryptType; }
            set { Set(ref currentEncryptType, value); }
        }
        /// <summary>
        /// 解密方式集合
        /// </summary>
        ObservableCollection<EncryptType> encryptTypes;
        public ObservableCollection<EncryptType> EncryptTypes
        {
            // Reading the collection runs Load while the field is still null, so the first binding
            // to this property also makes AES the current type.
            get
            {
                if (encryptTypes == null)
                    Load();
                return encryptTypes;
            }
            set { Set(ref encryptTypes, value); }
        }
        bool isOpen;
        /// <summary>
        /// Cleared whenever a non-RSA type is chosen and in Cleanup; nothing in this class sets it
        /// to true.
        /// </summary>
        public bool IsOpen
        {
            get { return isOpen; }
            set { Set(ref isOpen, value); }
        }
        /// <summary>
        /// 自定义密钥
        /// </summary>
        bool isCustomPassword=true;
        /// <summary>
        /// Starts true, so decryption uses only Password until the user switches to random-key
        /// mode, where RandowPassword and a key length are passed as well.
        /// </summary>
        public bool IsCustomPassword
        {
            get { return isCustomPassword; }
            set { Set(ref isCustomPassword, value); }
        }
        /// <summary>
        /// 随机秘钥
        /// </summary>
        string randowPassword;
        public string RandowPassword
        {
            get { return randowPassword; }
            set { Set(ref randowPassword, value); }
        }
        /// <summary>
        /// 密钥
        /// </summary>
        string password;
        public string Password
        {
            get { return password; }
            set { Set(ref password, value); }
        }
        /// <summary>
        /// 待解密
        /// </summary>
        string inData;
        public string InData
        {
            get { return inData; }
            set { Set(ref inData, value); }
        }
        /// <summary>
        /// 解密后的结果
        /// </summary>
        string outData;
        public string OutData
        {
            get { return outData; }
            set { Set(ref outData, value); }
        }

        /// <summary>
        /// Aes解密
        /// </summary>
        bool isAES;
        public bool IsAES
        {
            get { return isAES; }
            set { Set(ref isAES, value); }
        }
        /// <summary>
        /// Des解密
        /// </summary>
        bool isDES;
        public bool IsDES
        {
            get { return isDES; }
            set { Set(ref isDES, value); }
        }
        #endregion
        /// <summary>
        /// 解密切换命令
        /// </summary>
        public RelayCommand<EncryptType> SelectedDescryptCommand { get; set; }
        /// <summary>
        /// 解密命令
        /// </summary>
        public RelayCommand<object> DescryptCommand { get; private set; }
        /// <summary>
        /// 随机密钥
        /// </summary>
        public RelayCommand<object> RandomPasswordCommand { get; private set; }
        #region 事件处理

        /// <summary>
        /// 随机
        /// </summary>
        /// <param name="obj"></param>
        private void RandomPasswordCommandExcuted(object obj)
        {
            // The parameter is expected to be a ComboBoxItem whose content is the key length in
            // bits; content that does not parse as an integer leaves RandowPassword untouched.
            var item = obj as ComboBoxItem;
        if (int.TryParse( item.Content.ToString(),out int length))
            {
                string password  = string.Empty;
                // Only 128, 192 and 256 map to an AESLength; any other number, e.g. 64, leaves
                // password empty, so RandowPassword is cleared. This handler produces an AES key
                // whatever type is selected.
                switch(length)
                {
                    case 128:
                        password = _AESHelper.GetPassword(Encrypt.Service.IService.AESLength.AES128);
                        break;
                    case 192:
                        password = _AESHelper.GetPassword(Encrypt.Service.IService.AESLength.AES192);
                        break;
                    case 256:
                        password = _AESHelper.GetPassword(Encrypt.Service.IService.AESLength.AES256);
                        break;
                }
                RandowPassword = password ;
            }
        }

        /// <summary>
        /// 解密方式切换
        /// </summary>
        /// <param name="obj"></param>
        private void SelectedDescryptCommandExcuted(EncryptType obj)
        {
            // RSA has its own page, so selecting it only navigates away and keeps the previous
            // CurrentEncryptType and flags.
            if(obj.Encrypt  == EncryptEnum.RSA)
            {
               Utility.NavigateHelper.Frame.Content = new RSADescryptPage();
            }
            else
            {
            CurrentEncryptType = obj;
                IsOpen = false;
            // IsAES and IsDES are recomputed together, so at most one of them is true after a
            // switch.
            IsAES = CurrentEncryptType.Encrypt == EncryptEnum.AES;
            IsDES = CurrentEncryptType.Encrypt == EncryptEnum.DES;
            }
        }
        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="item"></param>
        private void DescryptCommandExcuted(object item)
        {
            // Whitespace-only input is ignored entirely, including the analytics event below.
            if (string.IsNullOrWhiteSpace(InData))
                return;
            // Only AES and DES do any work; Base64, RSA, Hash and unknown values fall through,
            // though the event is still reported.
            switch (CurrentEncryptType.Encrypt)
            {
                case EncryptEnum.AES:
                    AESDescrypt(item);
                    break;
                case EncryptEnum.DES:
                    DESDescrypt();
                    break;
                case EncryptEnum.Base64:
                    break;
                case EncryptEnum.RSA:
                    break;
                case EncryptEnum.Hash:
                    break;
                default:
                    break;
            }
            // The event carries only the selected type and is sent after each non-blank attempt,
            // whether or not decryption succeeded.
            var data = new List<KeyValuePair<string, object>>();
            data.Add(new KeyValuePair<string, object>("currentEncryptType", CurrentEncryptType.Encrypt));

            BelviLixAnalysisManager.ReportCustomEvent("content_descrypt_click", data);
        }
        private void AESDescrypt(object obj)
        {
            string result;
            bool isSuccess;
            // In custom mode the command parameter is ignored and only InData and Password are
            // passed; on failure the localized errorDescrypt balloon is shown and OutData keeps
            // its previous value.
            if (IsCustomPassword)
            {
                result = _AESHelper.Descrypt(InData, Password, out isSuccess);
                if(isSuccess)
                {
                    OutData = result;
                }
                else
                {
                    EncryptHelper.ShowFancyBallon(LanguageHelper.GetValue(nameof(Resources.errorDescrypt)));
                }
            }
            else
            {
                // In random-key mode the parameter must be a ComboBoxItem holding the AES key
                // length, e.g. "256"; a non-numeric value shows a message box and nothing is
                // decrypted.
                if (int.TryParse((obj as ComboBoxItem).Content.ToString(), out int aesLength))
                {
                    result = _AESHelper.Descrypt(InData, Password, RandowPassword, aesLength, out isSuccess);
                    if (isSuccess)
                    {
                        OutData = result;
                    }
                    else
                    {
                        EncryptHelper.ShowFancyBallon(LanguageHelper.GetValue(nameof(Resources.errorDescrypt)));
                    }
                }
                else
                {
                    MessageBox.Show("自定义秘钥长度错误");
                }
            }
           
        }

        /// <summary>
        /// DES解密
        /// </summary>
        private void DESDescrypt()
        {
            string result = string.Empty;
            bool flag = false; 
            // DES needs no key length: random-key mode just adds RandowPassword to the call, and
            // the result is written only when the helper reports success.
            if (IsCustomPassword)
            {
                result = _DESHelper.DesDecrypt(InData, Password, out flag);
            }
            else
            {
                result = _DESHelper.DesDecrypt(InData, Password, RandowPassword, out flag);
            }
            if (flag)
            {
                OutData = result;
            }
            else
            {
                EncryptHelper.ShowFancyBallon(LanguageHelper.GetValue(nameof(Resources.errorDescrypt)));
            }

        }
        #endregion

        #region 私有方法
        /// <summary>
        /// 初始化
        /// </summary>
        private void Load()
        {
         
           
            // Builds three entries in fixed order with AES first, filling the field directly
            // instead of going through the setter; CurrentEncryptType is then set through its
            // property, so the view is notified. IsDES keeps its default false.
            encryptTypes = new ObservableCollection<EncryptType>();
            encryptTypes.Add(new EncryptType() { EnctypeName = "AES", Encrypt = EncryptEnum.AES });
            encryptTypes.Add(new EncryptType() { EnctypeName = "DES", Encrypt = EncryptEnum.DES});
            encryptTypes.Add(new EncryptType() { EnctypeName = "RSA", Encrypt = EncryptEnum.RSA});
            CurrentEncryptType = EncryptTypes[0];
            IsAES = CurrentEncryptType.Encrypt == EncryptEnum.AES;

        }
        #endregion
        public override void Cleanup()
        {
            // Returns the screen to its start-up state, with inputs and both keys emptied,
            // custom-key mode restored and AES reselected; reading EncryptTypes here runs Load if
            // the list was never built.
            base.Cleanup();
            InData = string.Empty;
            OutData = string.Empty;
            Password = string.Empty;
            RandowPassword = string.Empty;
            IsCustomPassword = true;
            IsOpen = false;
            CurrentEncryptType = EncryptTypes[0];
            IsAES = CurrentEncryptType.Encrypt == EncryptEnum.AES;
            IsDES = CurrentEncryptType.Encrypt == EncryptEnum.DES;
        }

    }
}
