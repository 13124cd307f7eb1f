/*
 * Backs the file-based RSA decrypt and signature-check page. Decrypting checks that an encrypted
 * file and a private key are set, asks for an output folder, and runs the helper on a worker task.
 * Progress goes back to the UI thread through the dispatcher, and each run ends with IsSuccess or
 * IsFailed set. Verification passes the content file, the encrypted-file slot and the public key
 * to the helper synchronously on the calling thread. Missing inputs are sent as Messenger messages
 * with one token per case, and Cleanup restores every property to its starting state.
 */
using Encrypt.Service.IService;
using Encrypt.Service.Service;
using EncryptModel;
using EncryptTool.Controls;
using EncryptTool.Utility;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;

namespace EncryptTool.ViewModel
{
    public class RSAFileDescryptViewModel : ViewModelBase
    {
        private IRSAHelper _IRSAHelper;

        public RSAFileDescryptViewModel()
        {
            _IRSAHelper = new RSAEncrypt();
            SaveFolderCommand = new RelayCommand(SaveFolderCommandExcuted);
            VertifyCommand = new RelayCommand(VertifyCommandExcuted);
            DescryptCommand = new RelayCommand(DescryptCommandExcuted);
        }

        private void DescryptCommandExcuted()
        {
            // The lazy getter always returns a model, so an empty FullName is what signals that no
            // file was chosen.
            if (string.IsNullOrWhiteSpace(EncryptFileModel.FullName))
            {
                // Sends a null payload under a token; whatever is registered for that token
                // decides how to tell the user.
                Messenger.Default.Send<object>(null, EncryptHelper.NullEncryptFileToken);
                return;
            }
            if (string.IsNullOrWhiteSpace(PrivateKey))
            {
                Messenger.Default.Send<object>(null, EncryptHelper.NullPrivateKeyToken);
                return;
            }

            // The folder is requested even if SaveFolderCommand already set one, and the new
            // choice replaces it.
            CommonOpenFileDialog folder = new CommonOpenFileDialog();
            folder.IsFolderPicker = true;
            if (folder.ShowDialog() == CommonFileDialogResult.Ok)
            {
                SaveFolder = folder.FileName;
                // Work runs on a thread-pool task, so the command returns before decryption
                // finishes.
                Task.Run(() =>
                {
                    // Flags are cleared at the start of each run so an earlier outcome doesn't
                    // remain set while this run is in progress.
                    IsSuccess = false;
                    IsFailed = false;
                    var descryptLocalFile = Path.Combine(SaveFolder, EncryptFileModel.Name);
                    // When the chosen folder is the source file's own folder, the output path
                    // would equal the input path. The output then goes to a new subfolder named
                    // with a yyyyMMddHHmmss timestamp, so the source is not written while being
                    // read. The comparison is an exact string match.
                    if (descryptLocalFile == EncryptFileModel.FullName)
                    {
                        var furtherDirectory = Path.Combine(saveFolder, DateTime.Now.ToString("yyyyMMddHHmmss"));
                        if (!System.IO.Directory.Exists(furtherDirectory))
                        {
                            System.IO.Directory.CreateDirectory(furtherDirectory);
                        }
                        descryptLocalFile = Path.Combine(furtherDirectory, EncryptFileModel.Name);
                    }
                    // This runs inside the task, so the ProgressChange callback passed here is
                    // reached off the UI thread; the boolean result picks the success or failure
                    // branch.
                    if (_IRSAHelper.RsaDecrypt(privateKey, EncryptFileModel.FullName, descryptLocalFile, ProgressChange))
                    {
                        IsSuccess = true;
                        descryptLocalFile.OpenFolder();
                    }
                    else
                    {
                        IsFailed = true;
                        // Progress is reset to zero only on failure; after a success it keeps the
                        // last reported value.
                        Progress = 0;
                        EncryptHelper.ShowFancyBallon(LanguageHelper.GetValue("errorDescrypt"));
                    }
                });
            }
        }

        private void ProgressChange(double value)
        {
            // Invoke blocks the worker until the UI thread has applied the value, so updates
            // arrive in order.
            Application.Current.Dispatcher.Invoke(() =>
            {
                Progress = value;
            });
        }

        private void VertifyCommandExcuted()
        {
            if (string.IsNullOrWhiteSpace(EncryptFileModel.FullName))
            {
                Messenger.Default.Send<object>(null, EncryptHelper.NullEncryptFileToken);
                return;
            }
            // All three inputs are required. Checks stop at the first missing one, and each sends
            // its own token.
            if (string.IsNullOrWhiteSpace(ContentFileModel.FullName))
            {
                Messenger.Default.Send<object>(null, EncryptHelper.NullSignFileToken);
                return;
            }
            if (string.IsNullOrWhiteSpace(PublicKey))
            {
                Messenger.Default.Send<object>(null, EncryptHelper.NullPublicKeyToken);
                return;
            }

            // Runs synchronously on the calling thread, unlike decryption.
            if (_IRSAHelper.RSAFileVerify(ContentFileModel.FullName, EncryptFileModel.FullName, PublicKey))
            {
                EncryptHelper.ShowFancyBallon(LanguageHelper.GetValue("vertifySignSuccess"));
            }
            else
            {
                EncryptHelper.ShowFancyBallon(LanguageHelper.GetValue("vertifySignFail"));
            }
        }

        private void SaveFolderCommandExcuted()
        {
            CommonOpenFileDialog folder = new CommonOpenFileDialog();
            folder.IsFolderPicker = true;
            if (folder.ShowDialog() == CommonFileDialogResult.Ok)
            {
                // Only stores the folder. DescryptCommand asks for a folder again and overwrites
                // this value.
                SaveFolder = folder.FileName;
            }
        }

        private string saveFolder;

        /// <summary>
        /// 存储文件夹
        /// </summary>
        public string SaveFolder
        {
            get { return saveFolder; }
            set { Set(ref saveFolder, value); }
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
        /// 输出的数据
        /// </summary>
        public string OutData
        {
            get { return outData; }
            set { Set(ref outData, value); }
        }

        public RelayCommand VertifyCommand { get; private set; }
        public RelayCommand DescryptCommand { get; private set; }

        private object rsaEncryptContent;

        /// <summary>
        /// RSA解密功能主页面
        /// </summary>
        public object RSAEncryptContent
        {
            get
            {
                if (rsaEncryptContent == null)
                {
                    rsaEncryptContent = new RsaFileDescryptControl();
                }
                return rsaEncryptContent;
            }
            set { Set(ref rsaEncryptContent, value); }
        }

        private bool isHasEncryptFile;

        public bool IsHasEncryptFile
        {
            get { return isHasEncryptFile; }
            set { Set(ref isHasEncryptFile, value); }
        }

        private bool isHasSignFile;

        public bool IsHasSignFile
        {
            get { return isHasSignFile; }
            set { Set(ref isHasSignFile, value); }
        }

        private double progress;

        /// <summary>
        /// 进度
        /// </summary>
        public double Progress
        {
            get { return progress; }
            set { Set(ref progress, value); }
        }

        private EncryptFileModel encryptFileModel;

        /// <summary>
        /// A null backing field is replaced with an empty model on first read, so readers never get
        /// null.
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
            set
            {
                Set(ref encryptFileModel, value);
            }
        }

        private EncryptFileModel contentFileModel;

        public EncryptFileModel ContentFileModel
        {
            get
            {
                if (contentFileModel == null)
                {
                    contentFileModel = new EncryptFileModel();
                }
                return contentFileModel;
            }
            set
            {
                Set(ref contentFileModel, value);
            }
        }

        public RelayCommand SaveFolderCommand { get; private set; }

        /// <summary>
        /// IsSuccess and IsFailed are both false before the first run and while a run is in
        /// progress; a finished run sets exactly one of them to true.
        /// </summary>
        private bool isSuccess;

        /// <summary>
        /// 完成之后，成功执行
        /// </summary>
        public bool IsSuccess
        {
            get { return isSuccess; }
            set { Set(ref isSuccess, value); }
        }

        private bool isFailed;

        /// <summary>
        /// 完成之后，失败执行
        /// </summary>
        public bool IsFailed
        {
            get { return isFailed; }
            set { Set(ref isFailed, value); }
        }

        /// <summary>
        /// 清除内存
        /// </summary>
        public override void Cleanup()
        {
            RSAEncryptContent = new RsaFileDescryptControl();
            InData = string.Empty;
            OutData = string.Empty;
            PrivateKey = string.Empty;
            PublicKey = string.Empty;
            Progress = 0;
            SaveFolder = string.Empty;
            IsHasEncryptFile = false;
            EncryptFileModel = new EncryptFileModel();
            ContentFileModel = new EncryptFileModel();
            IsHasSignFile = false;
            IsHasEncryptFile = false;
            IsSuccess = false;
            IsFailed = false;
        }
    }
}
