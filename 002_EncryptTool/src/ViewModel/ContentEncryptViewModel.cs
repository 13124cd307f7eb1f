/*
 * Backs the text encryption screen, mirroring the decryption view model with two additions: a Hash
 * type whose algorithm comes from the command parameter, and random DES key generation.
 * EncryptTypes is created lazily by Load on first read, which also makes AES the current type that
 * EncryptCommandExcuted and RandomPasswordCommandExcuted switch on. Selecting RSA navigates to a
 * separate page instead of changing the type. Results reach OutData only on success; failures show
 * a localized balloon.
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
    public  class ContentEncryptViewModel : ViewModelBase
    {
        /// <summary>
        /// Creates one instance of each helper for this view model and binds each command to its
        /// handler.
        /// </summary>
        public ContentEncryptViewModel()
        {
            _AESHelper = new AESEncrypt();
            _DESHelper = new DESEncrypt();
            _RSAHelper = new RSAEncrypt();
            _HashHelper = new HashEncrypt();
            SelectedEncryptCommand = new RelayCommand<EncryptType>(SelectedEncryptCommandExcuted);
          
            EncryptCommand = new RelayCommand<object>(EncryptCommandExcuted);
            RandomPasswordCommand = new RelayCommand<object>(RandomPasswordCommandExcuted);
        }
        private IAESHelper _AESHelper;

        private IDESHelper _DESHelper;

        private IRSAHelper _RSAHelper;

        private IHashEncrypt _HashHelper;

        #region 参数
        /// <summary>
        /// 当前加密的方式
        /// </summary>
        EncryptType currentEncryptType;
        public EncryptType CurrentEncryptType
        {
            get { return currentEncryptType; }
            set { Set(ref currentEncryptType, value); }
        }
        /// <summary>
        /// 加密方式集合
        /// </summary>
        ObservableCollection<EncryptType> encryptTypes;
        public ObservableCollection<EncryptType> EncryptTypes
        {
            get
            {
                // The first read builds the list through Load, which also selects AES, so binding
                // to this property sets the screen's default type.
                if (encryptTypes == null)
                    Load();
                return encryptTypes;
            }
            set { Set(ref encryptTypes, value); }
        }
        bool isOpen;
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
        /// True by default, so encryption uses Password alone; when false, RandowPassword and, for
        /// AES, the chosen key length are passed too.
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
        /// 待加密
        /// </summary>
        string inData;
        public string InData
        {
            get { return inData; }
            set { Set(ref inData, value); }
        }
        /// <summary>
        /// 加密后的结果
        /// </summary>
        string outData;
        public string OutData
        {
            get { return outData; }
            set { Set(ref outData, value); }
        }

        /// <summary>
        /// Aes加密
        /// </summary>
        bool isAES;
        public bool IsAES
        {
            get { return isAES; }
            set { Set(ref isAES, value); }
        }
        /// <summary>
        /// Des加密
        /// </summary>
        bool isDES;
        public bool IsDES
        {
            get { return isDES; }
            set { Set(ref isDES, value); }
        }
        /// <summary>
        /// Hash加密
        /// </summary>
        bool isMD5;
        /// <summary>
        /// Set for the Hash type as a whole, not only MD5; the actual algorithm is chosen from the
        /// command parameter in MD5Encrypt.
        /// </summary>
        public bool IsMD5
        {
            get { return isMD5; }
            set { Set(ref isMD5, value); }
        }
        #endregion
        /// <summary>
        /// 加密切换命令
        /// </summary>
        public RelayCommand<EncryptType> SelectedEncryptCommand { get; private set; }
        /// <summary>
        /// 加密命令
        /// </summary>
        public RelayCommand<object> EncryptCommand { get; private set; }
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
            var item = obj as ComboBoxItem;

            // Key generation depends on the current type: AES reads the bit length from the
            // ComboBoxItem parameter, DES calls CreateDesKey with 8, and any other type leaves
            // RandowPassword unchanged.
            if(CurrentEncryptType.Encrypt == EncryptEnum.AES)
            {
                if (int.TryParse(item.Content.ToString(), out int length))
                {
                    string password = string.Empty;
                    // 128, 192 and 256 select the matching AESLength; another number such as 512
                    // clears RandowPassword because password stays empty.
                    switch (length)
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
                    RandowPassword = password;
                }
            }
            else if(CurrentEncryptType.Encrypt == EncryptEnum.DES )
            {
              RandowPassword=  _DESHelper.CreateDesKey(8);
            }
         
        }

        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="item"></param>
        private void EncryptCommandExcuted(object item)
        {
            // Empty input skips both encryption and the analytics event; whitespace-only text,
            // unlike on the decryption screen, is still encrypted.
            if (string.IsNullOrEmpty(InData))
                return;
            // Base64, RSA and unknown types do nothing here; choosing RSA navigates to its own
            // page instead.
            switch(CurrentEncryptType.Encrypt)
            {
                case EncryptEnum.AES:
                    AESEncrypt(item);
                    break;
                case EncryptEnum.DES:
                    DESEncrypt();
                    break;
                case EncryptEnum.Base64:
                    break;
                case EncryptEnum.RSA:
                    break;
                case EncryptEnum.Hash:
                    MD5Encrypt(item);
                    break;
                default:
                    break;
            }
            // Reported after every non-empty attempt, including failed ones and types that did
            // nothing.
            var data = new List<KeyValuePair<string, object>>();
            data.Add(new KeyValuePair<string, object>("currentEncryptType", CurrentEncryptType.Encrypt));

            BelviLixAnalysisManager.ReportCustomEvent("content_ecrypt_click", data);
        }
        /// <summary>
        /// MD5加密
        /// </summary>
        private void MD5Encrypt(object obj)
        {
            // The parameter's content must be a string naming the algorithm; non-string content
            // gives null and, like any unlisted name, matches no case, leaving OutData as it was.
            string content = (obj as ComboBoxItem).Content as string;
            switch (content)
            {
                case "MD5":
                    // MD5 is requested with MD5Length.L32; the hash calls return no success flag,
                    // so their result is always written.
                    OutData = _HashHelper.Md5(InData, MD5Length.L32);
                    break;   
                case "SHA1":
                    OutData =_HashHelper.Sha1(InData);
                    break; 
                case "SHA256":
                    OutData =_HashHelper.Sha256(InData);
                    break; 
                case "SHA384":
                    OutData =_HashHelper.Sha384(InData);
                    break;
                    case "SHA512":
                    OutData =_HashHelper.Sha512(InData);
                    break;
            }
        }
        /// <summary>
        /// AES加密
        /// </summary>
        private void AESEncrypt(object obj)
        {
            string result = string.Empty;
            bool flag = true;
            // Custom mode passes only InData and Password and ignores the parameter.
            if (IsCustomPassword)
            {
                result = _AESHelper.Encript(InData, Password,out flag);
            }
            else
            {
                // Random-key mode needs a ComboBoxItem whose content is the key length, e.g.
                // "192"; otherwise a message box appears and the method returns before the success
                // check, so no error balloon is shown.
                if (int.TryParse((obj as ComboBoxItem).Content.ToString(), out int aesLength))
                {
                    result = _AESHelper.Encript(InData, Password, RandowPassword, aesLength,out flag);
                }
                else
                {
                    MessageBox.Show("自定义秘钥长度错误");
                    return;
                }
            }
            // Only a successful call replaces OutData; on failure the previous output stays and
            // the localized errorEncrypt balloon is shown.
            if (flag)
            {
                OutData = result;
            }
            else
            {
                EncryptHelper.ShowFancyBallon(LanguageHelper.GetValue(nameof(Resources.errorEncrypt)));
            }
           
        }
        /// <summary>
        /// DES加密
        /// </summary>
        private void DESEncrypt()
        {
            string result = string.Empty;
             bool flag = true;
            // DES takes no key length: random-key mode only adds RandowPassword to the same call,
            // and the result follows the same success rule as AES.
            if (IsCustomPassword)
            {
                   result = _DESHelper.DesEncrypt(InData, Password,out flag);
            }
            else
            {
                  result = _DESHelper.DesEncrypt(InData, Password,RandowPassword,out flag);
            }
            if (flag)
            {
            OutData = result;
            }
            else
            {
                EncryptHelper.ShowFancyBallon(LanguageHelper.GetValue(nameof(Resources.errorEncrypt)));
            }

        }
        /// <summary>
        /// 加密方式切换
        /// </summary>
        /// <param name="obj"></param>
        private void SelectedEncryptCommandExcuted(EncryptType obj)
        {
            // Choosing RSA swaps the frame content for the RSA page and leaves the current type
            // and flags as they were.
            if(obj.Encrypt  == EncryptEnum.RSA)
            {
            Utility.NavigateHelper.Frame.Content = new RSAEncryptPage();
            }
            else
            {
                CurrentEncryptType = obj;
                IsOpen = false;
                // All three flags are recomputed from the new type, so at most one is true; for
                // Hash only IsMD5 is set.
                IsAES = CurrentEncryptType.Encrypt == EncryptEnum.AES;
                IsDES = CurrentEncryptType.Encrypt == EncryptEnum.DES;
                IsMD5 = CurrentEncryptType.Encrypt == EncryptEnum.Hash;
            }
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// 初始化
        /// </summary>
        private void Load()
        {
         
           
            // Four entries in fixed order, AES first, each with the same ContentText; the field is
            // filled directly and CurrentEncryptType is then set through its property so the view
            // is notified. IsDES and IsMD5 keep their defaults.
            encryptTypes = new ObservableCollection<EncryptType>();
            encryptTypes.Add(new EncryptType() { EnctypeName = "AES", Encrypt = EncryptEnum.AES,ContentText= "文本加密" });
            encryptTypes.Add(new EncryptType() { EnctypeName = "DES", Encrypt = EncryptEnum.DES,ContentText= "文本加密"});
            encryptTypes.Add(new EncryptType() { EnctypeName = "RSA", Encrypt = EncryptEnum.RSA,ContentText= "文本加密"});
            encryptTypes.Add(new EncryptType() { EnctypeName = "Hash", Encrypt = EncryptEnum.Hash,ContentText= "文本加密"});
            CurrentEncryptType = EncryptTypes[0];
            IsAES = CurrentEncryptType.Encrypt == EncryptEnum.AES;

        }
        #endregion

        public override void Cleanup()
        {
            // Restores the start-up state: fields emptied, custom-key mode on, AES reselected and
            // all three flags recomputed; reading EncryptTypes builds the list first if it was
            // never loaded.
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
            IsMD5 = CurrentEncryptType.Encrypt == EncryptEnum.Hash;
        }

    }
}
