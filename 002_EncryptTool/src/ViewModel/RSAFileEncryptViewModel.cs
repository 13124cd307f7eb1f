/*
 * View model for RSA file work: it generates a key pair, saves the keys as text files, and signs
 * or encrypts a chosen file into a subfolder of SaveFolder. Dialogs and input checks run on the
 * calling thread. Signing and encryption run in Task.Run and report back through bound properties
 * such as Progress, IsSuccess and IsFailed. Missing inputs are reported through EncryptHelper's
 * Messenger tokens, and failures through a localized balloon. RSAEncryptContent holds the current
 * control, which RsaNextCommand switches from RsaFileEncryptControl to RsaFileSignControl. Cleanup
 * returns every property to its starting state.
 */
using Encrypt.Service;
using Encrypt.Service.IService;
using Encrypt.Service.Service;
using Encrypt.Service.Utility;
using EncryptModel;
using EncryptTool.Controls;
using EncryptTool.Utility;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Windows;

namespace EncryptTool.ViewModel
{
    public class RSAFileEncryptViewModel : ViewModelBase
    {
        /// <summary>
        /// All key generation, signing and encryption go through this one RSAEncrypt instance
        /// created in the constructor.
        /// </summary>
        private IRSAHelper _IRSAHelper;
        /// <summary>
        /// Holds the last generated key pair; CreateKeyCommandExcuted sets it and Cleanup clears
        /// it.
        /// </summary>
        private RSAKey _key;

        public RSAFileEncryptViewModel()
        {
            _IRSAHelper = new RSAEncrypt();

            CreateKeyCommand = new RelayCommand(CreateKeyCommandExcuted);
            SaveKeyCommand = new RelayCommand(SaveKeyCommandExcuted);
            SignCommand = new RelayCommand(SignCommandExcuted);
            EncryptCommand = new RelayCommand(EncryptCommandExcuted);
            RsaNextCommand = new RelayCommand(RsaNextCommandExcuted);
            SaveFolderCommand = new RelayCommand(SaveFolderCommandExcuted);
        }

        private void SaveFolderCommandExcuted()
        {
            CommonOpenFileDialog ofd = new CommonOpenFileDialog();

            ofd.IsFolderPicker = true;
            CommonFileDialogResult result = ofd.ShowDialog();
            // Only a confirmed dialog changes SaveFolder; cancelling keeps the previous folder.
            if (result == CommonFileDialogResult.Ok)
            {
                SaveFolder = ofd.FileName;
            }

        }

        private void RsaNextCommandExcuted()
        {
            // Moving on needs at least one of the two keys; the NullKeyToken message is sent only
            // when both are empty or whitespace.
            if (string.IsNullOrWhiteSpace(privateKey) && string.IsNullOrWhiteSpace(publicKey))
            {
                Messenger.Default.Send<object>(null, EncryptHelper.NullKeyToken);
            }
            else
            {
                // Replacing the content swaps the bound view to the signing control; Cleanup later
                // nulls it so that the encrypt control returns.
                RSAEncryptContent = new RsaFileSignControl();
            }
        }

        private void EncryptCommandExcuted()
        {
            // EncryptFileModel's getter creates a model on first read, so this check can't hit a
            // null model.
            if (string.IsNullOrWhiteSpace(EncryptFileModel.FullName))
            {
                Messenger.Default.Send<object>(null, EncryptHelper.NullEncryptFileToken);
                return;
            }
            if (string.IsNullOrWhiteSpace(SaveFolder))
            {
                Messenger.Default.Send<object>(null, EncryptHelper.NullSaveFolderFileToken);
                return;
            }
            Task.Run(() =>
            {
                IsSuccess = false;
                IsFailed = false;
                // Output goes to a fixed subfolder of SaveFolder, created when missing, and keeps
                // the source file's name.
                string path = Path.Combine(SaveFolder, "加密文件");
              
                if (!Directory.Exists(path))
                { Directory.CreateDirectory(path); }
                path = Path.Combine(path, EncryptFileModel.Name);
                // When the source already sits at that exact output path, a subfolder named by the
                // current time in yyyyMMddHHmmss form is used instead, so the source isn't
                // overwritten by its own output.
                if (path == EncryptFileModel.FullName)
                {
                   var stampFolder = Path.Combine(saveFolder, "加密文件",DateTime.Now.ToString("yyyyMMddHHmmss"));
                    if (!Directory.Exists(stampFolder))
                    { Directory.CreateDirectory(stampFolder); }
                    path = Path.Combine(stampFolder, EncryptFileModel.Name);
                }
                // RsaEncrypt gets the public key, the source and target paths, and the progress
                // callback; its bool result picks the branch below.
                bool success = _IRSAHelper.RsaEncrypt(PublicKey, EncryptFileModel.FullName, path, ProgressChange);
                if (success)
                {
                    IsSuccess = true ;

                    path.OpenFolder();
                }
                else
                {
                    IsFailed = true;
                    Progress = 0;
                    // The failure text comes from the errorEncrypt resource key and is shown on
                    // the UI thread by ShowFancyBallon.
                    LanguageHelper.GetValue("errorEncrypt").ShowFancyBallon();
                }
            });

        }

        private void ProgressChange(double value)
        {
            // RsaEncrypt is called inside Task.Run, so Progress is set on the UI dispatcher;
            // Invoke blocks the caller until the value is applied.
            Application.Current.Dispatcher.Invoke(() =>
            {
                Progress = value;
            });
        }

        private void SignCommandExcuted()
        {
            // These are the same checks as for encryption: both a source file and SaveFolder must
            // be set, and each missing one sends its own token.
            if (string.IsNullOrWhiteSpace(EncryptFileModel.FullName))
            {
                Messenger.Default.Send<object>(null, EncryptHelper.NullEncryptFileToken);
                return;
            }

            if (string.IsNullOrWhiteSpace(SaveFolder))
            {
                Messenger.Default.Send<object>(null, EncryptHelper.NullSaveFolderFileToken);
                return;
            }

            System.Threading.Tasks.Task.Run(() =>
            {
                // Signed output uses its own fixed subfolder and the same timestamp rule when the
                // source would be overwritten.
                string path = Path.Combine(SaveFolder, "签名文件");
                if (!Directory.Exists(path))
                { Directory.CreateDirectory(path); }
                path = Path.Combine(path, EncryptFileModel.Name);
                if (path == EncryptFileModel.FullName)
                {
                    var stampFolder = Path.Combine(saveFolder, "签名文件", DateTime.Now.ToString("yyyyMMddHHmmss"));
                    if (!Directory.Exists(stampFolder))
                    { Directory.CreateDirectory(stampFolder); }
                    path = Path.Combine(stampFolder, EncryptFileModel.Name);
                }
                IsSuccess = false;
                IsFailed = false;
                // Signing uses the private key and passes no progress callback, so Progress jumps
                // straight to 100 on success.
                bool sign = _IRSAHelper.RSASign(EncryptFileModel.FullName, path, PrivateKey);
                if (sign)
                {
                    Progress = 100;
                    IsSuccess = true;
                    path.OpenFolder();

                }
                else
                {
                    IsFailed = true;
                    Progress = 0;
                    LanguageHelper.GetValue("SignFail").ShowFancyBallon();
                }
            });


        }

        private void SaveKeyCommandExcuted()
        {
            // Saving needs both keys, unlike RsaNextCommand, which accepts either one.
            if (string.IsNullOrWhiteSpace(PublicKey) || string.IsNullOrWhiteSpace(PrivateKey))
            {
                Messenger.Default.Send<object>(null, EncryptHelper.NullKeyToken);
                return;
            }

            CommonOpenFileDialog ofd = new CommonOpenFileDialog();

            ofd.IsFolderPicker = true;
            CommonFileDialogResult result = ofd.ShowDialog();
            if (result == CommonFileDialogResult.Ok)
            {
                // The chosen folder also becomes SaveFolder, so later sign or encrypt output goes
                // under the folder where the keys were saved.
                SaveFolder = ofd.FileName;
                var privateKeyBytes = Encoding.UTF8.GetBytes(PrivateKey);
                var publicKeyBytes = Encoding.UTF8.GetBytes(PublicKey);
                // Each file name takes its own DateTime.Now reading, so the two stamps can differ
                // when a second boundary falls between them.
                var privateKeyPath = System.IO.Path.Combine(SaveFolder, $"PrivateKey_{DateTime.Now.ToString("yyyyMMddHHmmss")}.txt");
                var publicKeyPath = System.IO.Path.Combine(SaveFolder, $"PublicKey_{DateTime.Now.ToString("yyyyMMddHHmmss")}.txt");

                using (FileStream privateKeyFs = new FileStream(privateKeyPath, FileMode.OpenOrCreate, FileAccess.ReadWrite))
                {
                    using (FileStream publicKeyFs = new FileStream(publicKeyPath, FileMode.OpenOrCreate, FileAccess.ReadWrite))
                    {
                        // Keys are written as UTF-8 text, and Flush(true) also pushes the data to
                        // disk before the streams close.
                        privateKeyFs.Write(privateKeyBytes, 0, privateKeyBytes.Length);
                        privateKeyFs.Flush(true);
                        publicKeyFs.Write(publicKeyBytes, 0, publicKeyBytes.Length);
                        publicKeyFs.Flush(true);
                    }
                }
            }


        }

        private void CreateKeyCommandExcuted()
        {
            // Generates a new pair with RsaSize.R2048 and shows both keys, replacing whatever was
            // there before.
            _key = _IRSAHelper.CreateRsaKey(RsaSize.R2048);
            this.PrivateKey = _key.PrivateKey;
            this.PublicKey = _key.PublicKey;
        }

        /// <summary>
        /// MvvmLight's Set stores the value and raises PropertyChanged only when it differs from
        /// the current one; the other properties follow the same pattern.
        /// </summary>
        public string SaveFolder
        {
            get { return saveFolder; }
            set
            {
                Set(ref saveFolder, value);
            }
        }
        private string saveFolder;

        public string PrivateKey
        {
            get { return privateKey; }
            set
            {
                Set(ref privateKey, value);
            }
        }
        private string privateKey;

        public string PublicKey
        {
            get { return publicKey; }
            set
            {
                Set(ref publicKey, value);
            }
        }
        private string publicKey;

        public string InData
        {
            get
            {
                return inData;
            }

            set
            {
                Set(ref inData, value);
            }
        }
        private string inData;

        public string OutData
        {
            get
            {
                return outData;
            }

            set
            {
                Set(ref outData, value);
            }
        }
        private string outData;

        public double Progress
        {
            get
            {
                return progress;
            }

            set
            {
                Set(ref progress, value);
            }
        }
        private double progress;

        /// <summary>
        /// Lazily creates the encrypt control on first read, which is how the view returns to the
        /// first control after Cleanup sets this to null.
        /// </summary>
        public object RSAEncryptContent
        {
            get
            {
                if (rsaEncryptContent == null)
                {
                    rsaEncryptContent = new RsaFileEncryptControl();
                }
                return rsaEncryptContent;
            }
            set
            {
                Set(ref rsaEncryptContent, value);
            }
        }
        private object rsaEncryptContent;

        public bool IsHasEncryptFile
        {
            get
            {
                return isHasEncryptFile;
            }

            set
            {
                Set(ref isHasEncryptFile, value);
            }
        }
        private bool isHasEncryptFile;

        /// <summary>
        /// IsSuccess and IsFailed are both cleared when a sign or encrypt run starts, and one of
        /// them is set true when the helper call returns.
        /// </summary>
        public bool IsSuccess
        {
            get { return isSuccess; }
            set
            {
                Set(ref isSuccess, value);
            }
        }
        private bool isSuccess;

        public bool IsFailed
        {
            get { return isFailed; }
            set
            {
                Set(ref isFailed, value);
            }
        }
        private bool isFailed;

        /// <summary>
        /// The locator hands out one shared instance, so this resets it: keys, folder, progress and
        /// flags are emptied, a fresh EncryptFileModel replaces the old one, and nulling
        /// RSAEncryptContent sends the next read back to the encrypt control.
        /// </summary>
        public override void Cleanup()
        {
            this.RSAEncryptContent = null;
            InData = string.Empty;
            OutData = string.Empty;
            PrivateKey = string.Empty;
            PublicKey = string.Empty;
            _key = null;
            Progress = 0;
            SaveFolder = string.Empty;
            this.IsHasEncryptFile = false;
            EncryptFileModel = new EncryptFileModel();
            this.IsSuccess = false;
            this.IsFailed = false;
        }

        /// <summary>
        /// Created on demand so that the commands can read FullName and Name without null checks on
        /// the model itself.
        /// </summary>
        public EncryptFileModel EncryptFileModel
        {
            get
            {
                if (encryptFileModel == null)
                {
                    encryptFileModel = new EncryptFileModel();
                }
                return encryptFileModel;
            }
            set { Set(ref encryptFileModel, value); }
        }
        private EncryptFileModel encryptFileModel;

        public RelayCommand CreateKeyCommand { get; private set; }

        public RelayCommand SaveKeyCommand { get; set; }

        public RelayCommand SignCommand { get; set; }

        public RelayCommand EncryptCommand { get; set; }

        public RelayCommand RsaNextCommand { get; private set; }
        public RelayCommand SaveFolderCommand { get; private set; }

    }
}
