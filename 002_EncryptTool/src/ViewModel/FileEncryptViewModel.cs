/*
 * Drives the file-encryption page in the same way the decryption view model drives its page. The
 * user picks AES or DES from a type list built on first read, supplies a source file through
 * EncryptFileModel and IsHasEncryptFile, and picks a save folder. The encrypt command reads the
 * AES key length from a ComboBoxItem parameter, checks that a file and a folder are set, and calls
 * the AES or DES helper on a background task. The helpers receive a progress callback that is
 * marshalled onto the UI dispatcher, and IsSuccess, IsFailed and Progress carry the outcome to
 * bindings. Choosing RSA navigates to a separate page, and Cleanup restores the initial
 * selections.
 */
using EncryptModel;
using EncryptTool.Utility;
using EncryptTool.Views;
using Encrypt.Service;
using Encrypt.Service.IService;
using Encrypt.Service.Service;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.WindowsAPICodePack.Dialogs;
using BelviLixAnalysisUnite;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace EncryptTool.ViewModel
{
    /// <summary>
    /// CurrentEncryptType is null until EncryptTypes is first read, and the encrypt command
    /// switches on it, so the list must be read, normally by its binding, before the command runs.
    /// </summary>
    public class FileEncryptViewModel : ViewModelBase
    {
        /// <summary>
        /// Both helpers are created once in the constructor and shared by the handlers and their
        /// background tasks.
        /// </summary>
        private IAESHelper _AESHelper = null;
        private IDESHelper _DESHelper = null;
        /// <summary>
        /// Key length in bits, written only while AES is the current type; it is 0 when the
        /// ComboBoxItem text does not parse.
        /// </summary>
        private int _length = 0;
        /// <summary>
        /// Stays null until the folder dialog returns Ok, and both encrypt methods refuse to run
        /// while it is blank.
        /// </summary>
        private string saveFolder = null;

        /// <summary>
        /// This command takes no parameter, so picking a folder here does not read a key length.
        /// </summary>
        public RelayCommand SaveFolderCommand { get; private set; }
        public RelayCommand<object> RandomPasswordCommand { get; private set; }
        public RelayCommand<object> FileEncryptCommand { get; private set; }

        public RelayCommand<EncryptType> SelectedEncryptCommand { get; private set; }

        public FileEncryptViewModel()
        {
            _AESHelper = new AESEncrypt();
            _DESHelper = new DESEncrypt();
            RandomPasswordCommand = new RelayCommand<object>(RandomPasswordCommandExcuted);
            SaveFolderCommand = new RelayCommand(SaveFolderCommandExcuted);
            FileEncryptCommand = new RelayCommand<object>(FileEncryptCommandExcuted);
            SelectedEncryptCommand = new RelayCommand<EncryptType>(SelectedEncryptCommandExcuted);
        }

        private void FileEncryptCommandExcuted(object obj)
        {
            // The parameter is cast once: AES parses its length from it, and the Hash branch
            // passes its Content along.
            ComboBoxItem item = obj as ComboBoxItem;
            switch (CurrentEncryptType.Encrypt)
            {
                case EncryptEnum.AES:
                    // Parsed only in the AES branch, so _length keeps its last AES value while DES
                    // is selected.
                    int.TryParse(item.Content.ToString(), out _length);
                    AESEncrypt(_length);
                    break;
                case EncryptEnum.DES:
                    DESEncrypt();
                    break;
                case EncryptEnum.Base64:
                    break;
                case EncryptEnum.RSA:
                    break;
                case EncryptEnum.Hash:
                    MD5Encrypt(item.Content);
                    break;
            }

            // Reported for every type after dispatch, including runs that a guard rejected and
            // tasks that are still running.
            List<KeyValuePair<string, object>> paramDic = new List<KeyValuePair<string, object>>();
            paramDic.Add(new KeyValuePair<string, object>("currentEncryptType", CurrentEncryptType.Encrypt));
            BelviLixAnalysisManager.ReportCustomEvent("file_ecrypt_click", paramDic);
        }

        private void MD5Encrypt(object content)
        {
        }

        private void DESEncrypt()
        {
            // The guards run on the calling thread. Each sends a null payload on its token so that
            // registered recipients can prompt the user, then returns before any background work
            // starts.
            if (!IsHasEncryptFile || string.IsNullOrWhiteSpace(EncryptFileModel.FullName))
            {
                Messenger.Default.Send<object>(null, EncryptHelper.NullEncryptFileToken);
                return;
            }
            if (string.IsNullOrWhiteSpace(saveFolder))
            {
                Messenger.Default.Send<object>(null, EncryptHelper.NullSaveFolderFileToken);
                return;
            }

            // The command returns at once; the result is reported later through IsSuccess,
            // IsFailed and Progress.
            Task.Run(() =>
            {
                bool result = false;
                // Clearing both flags first keeps the previous run's outcome from showing during
                // this run.
                IsSuccess = IsFailed = false;
                string savePath = Path.Combine(saveFolder, EncryptFileModel.Name);
                // This is an exact string comparison. With folder D:\data and source
                // D:\data\b.bin, the output goes to D:\data\<yyyyMMddHHmmss>\b.bin so that the
                // source is not the target.
                if (savePath == EncryptFileModel.FullName)
                {
                    string nowSaveFolder = Path.Combine(saveFolder, DateTime.Now.ToString("yyyyMMddHHmmss"));
                    if (!Directory.Exists(nowSaveFolder))
                    {
                        Directory.CreateDirectory(nowSaveFolder);
                    }
                    savePath = Path.Combine(nowSaveFolder, EncryptFileModel.Name);
                }
                // With the default custom mode only Password is passed; otherwise RandowPassword
                // is passed as well.
                if (IsCustomPassword)
                {
                    result = _DESHelper.DesEncrypt(EncryptFileModel.FullName, savePath, Password, ProgressChange);
                }
                else
                {
                    result = _DESHelper.DesEncrypt(EncryptFileModel.FullName, savePath, Password, RandowPassword, ProgressChange);
                }
                if (result)
                {
                    IsSuccess = true;
                    savePath.OpenFolder();
                }
                else
                {
                    IsFailed = true;
                    // Progress returns to 0 only on failure, and a localized error balloon
                    // follows.
                    Progress = 0;
                    EncryptHelper.ShowFancyBallon(LanguageHelper.GetValue("errorEncrypt"));
                }
            });
        }

        private void SaveFolderCommandExcuted()
        {
            CommonOpenFileDialog dialog = new CommonOpenFileDialog();
            dialog.IsFolderPicker = true;
            // Cancelling the dialog keeps the earlier saveFolder.
            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                saveFolder = dialog.FileName;
            }
        }

        /// <summary>
        /// Follows the same steps as DESEncrypt with the AES helper; length is passed only in the
        /// random-key call.
        /// </summary>
        private void AESEncrypt(int length)
        {
            if (!IsHasEncryptFile || string.IsNullOrWhiteSpace(EncryptFileModel.FullName))
            {
                Messenger.Default.Send<object>(null, EncryptHelper.NullEncryptFileToken);
                return;
            }
            if (string.IsNullOrWhiteSpace(saveFolder))
            {
                Messenger.Default.Send<object>(null, EncryptHelper.NullSaveFolderFileToken);
                return;
            }

            Task.Run(() =>
            {
                bool result = false;
                IsSuccess = IsFailed = false;
                string savePath = Path.Combine(saveFolder, EncryptFileModel.Name);
                if (savePath == EncryptFileModel.FullName)
                {
                    string nowSaveFolder = Path.Combine(saveFolder, DateTime.Now.ToString("yyyyMMddHHmmss"));
                    if (!Directory.Exists(nowSaveFolder))
                    {
                        Directory.CreateDirectory(nowSaveFolder);
                    }
                    savePath = Path.Combine(nowSaveFolder, EncryptFileModel.Name);
                }
                if (IsCustomPassword)
                {
                    result = _AESHelper.Encript(EncryptFileModel.FullName, savePath, Password, ProgressChange);
                }
                else
                {
                    result = _AESHelper.Encript(EncryptFileModel.FullName, savePath, Password, RandowPassword, length, ProgressChange);
                }
                if (result)
                {
                    IsSuccess = true;
                    savePath.OpenFolder();
                }
                else
                {
                    IsFailed = true;
                    Progress = 0;
                    EncryptHelper.ShowFancyBallon(LanguageHelper.GetValue("errorEncrypt"));
                }
            });
        }

        /// <summary>
        /// The helpers call this as the progress callback, possibly from the worker thread.
        /// Dispatcher.Invoke sets Progress on the UI thread and blocks the caller until it has been
        /// applied.
        /// </summary>
        private void ProgressChange(double value)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                this.Progress = value;
            });
        }

        private void RandomPasswordCommandExcuted(object obj)
        {
            ComboBoxItem item = obj as ComboBoxItem;
            if (CurrentEncryptType.Encrypt == EncryptEnum.AES)
            {
                if (int.TryParse(item.Content.ToString(), out int length))
                {
                    string password = string.Empty;
                    // Only 128, 192 and 256 map to an AESLength. Any other number leaves password
                    // empty, so RandowPassword is cleared.
                    switch (length)
                    {
                        case 128:
                            password = _AESHelper.GetPassword(AESLength.AES128);
                            break;
                        case 192:
                            password = _AESHelper.GetPassword(AESLength.AES192);
                            break;
                        case 256:
                            password = _AESHelper.GetPassword(AESLength.AES256);
                            break;
                    }
                    RandowPassword = password;
                }
            }
            else if (CurrentEncryptType.Encrypt == EncryptEnum.DES)
            {
                // DES ignores the ComboBoxItem and always asks CreateDesKey for length 8.
                RandowPassword = _DESHelper.CreateDesKey(8);
            }
        }

        private void SelectedEncryptCommandExcuted(EncryptType obj)
        {
            // RSA swaps the frame content and returns, leaving CurrentEncryptType and the flags
            // unchanged.
            if (obj.Encrypt == EncryptEnum.RSA)
            {
                NavigateHelper.Frame.Content = new RSAFileEncryptPage();
                return;
            }
            CurrentEncryptType = obj;
            IsOpen = false;
            IsAES = (CurrentEncryptType.Encrypt == EncryptEnum.AES);
            IsDES = (CurrentEncryptType.Encrypt == EncryptEnum.DES);
            // IsMD5 is set only here, and it is true only when the Hash type is chosen.
            IsMD5 = (CurrentEncryptType.Encrypt == EncryptEnum.Hash);
        }

        public EncryptType CurrentEncryptType
        {
            get
            {
                return currentEncryptType;
            }
            set
            {
                Set(ref currentEncryptType, value);
            }
        }
        private EncryptType currentEncryptType;


        /// <summary>
        /// Built on first read. Load also sets CurrentEncryptType, so reading this list is what
        /// first gives the commands a current type.
        /// </summary>
        public ObservableCollection<EncryptType> EncryptTypes
        {
            get
            {
                if (encryptTypes == null)
                {
                    Load();
                }
                return encryptTypes;
            }
            set
            {
                Set(ref encryptTypes, value);
            }
        }
        private ObservableCollection<EncryptType> encryptTypes;

        /// <summary>
        /// Created empty on first read; Cleanup empties it without replacing it.
        /// </summary>
        public ObservableCollection<EncryptFileModel> EncryptFileModels
        {
            get
            {
                if (encryptFileModels == null)
                {
                    encryptFileModels = new ObservableCollection<EncryptFileModel>();
                }
                return encryptFileModels;
            }
            set
            {
                Set(ref encryptFileModels, value);
            }
        }
        private ObservableCollection<EncryptFileModel> encryptFileModels;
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
        private EncryptFileModel encryptFileModel;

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
        private bool isHasEncryptFile = false;

        public bool IsSuccess
        {
            get
            {
                return isSuccess;
            }
            set
            {
                Set(ref isSuccess, value);
            }
        }
        private bool isSuccess = false;

        public bool IsFailed
        {
            get
            {
                return isFailed;
            }
            set
            {
                Set(ref this.isFailed, value);
            }
        }
        private bool isFailed = false;


        private void Load()
        {
            // The field is set before EncryptTypes[0] is read below, so the getter does not call
            // Load again.
            encryptTypes = new ObservableCollection<EncryptType>();
            encryptTypes.Add(new EncryptType() { EnctypeName = "AES", Encrypt = EncryptEnum.AES });
            encryptTypes.Add(new EncryptType() { EnctypeName = "DES", Encrypt = EncryptEnum.DES });
            encryptTypes.Add(new EncryptType() { EnctypeName = "RSA", Encrypt = EncryptEnum.RSA });
            CurrentEncryptType = EncryptTypes[0];
            // Only IsAES is set; IsDES and IsMD5 keep their default of false, which matches the
            // AES selection.
            IsAES = (CurrentEncryptType.Encrypt == EncryptEnum.AES);
        }

        public bool IsOpen
        {
            get
            {
                return isOpen;
            }
            set
            {
                Set(ref this.isOpen, value);
            }
        }
        private bool isOpen = false;

        public bool IsCustomPassword
        {
            get
            {
                return isCustomPassword;
            }
            set
            {
                Set(ref this.isCustomPassword, value);
            }
        }
        /// <summary>
        /// Starts true, so a fresh page uses the typed password alone.
        /// </summary>
        private bool isCustomPassword = true;

        public string RandowPassword
        {
            get
            {
                return randowPassword;
            }
            set
            {
                Set(ref this.randowPassword, value);
            }
        }
        private string randowPassword;
        public string Password
        {
            get
            {
                return password;
            }
            set
            {
                Set(ref this.password, value);
            }
        }
        private string password;
        public double Progress
        {
            get
            {
                return progress;
            }
            set
            {
                Set(ref this.progress, value);
            }
        }
        private double progress;
        public bool IsAES
        {
            get
            {
                return isAES;
            }
            set
            {
                Set(ref isAES, value);
            }
        }
        private bool isAES = false;
        public bool IsDES
        {
            get
            {
                return isDES;
            }
            set
            {
                Set(ref this.isDES, value);
            }
        }
        private bool isDES = false;
        public bool IsMD5
        {
            get
            {
                return isMD5;
            }
            set
            {
                Set(ref this.isMD5, value);
            }
        }
        private bool isMD5 = false;

        /// <summary>
        /// Resets the page to its first selections; reading EncryptTypes[0] runs Load if the list
        /// was never built. saveFolder and _length are left as they are.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();
            this.Password = string.Empty;
            this.RandowPassword = string.Empty;
            // Clear keeps the same collection instance, so existing bindings to EncryptFileModels
            // stay attached.
            this.EncryptFileModels.Clear();
            // Assigning a new instance makes Set raise a change notification, so bound fields show
            // an empty model.
            this.EncryptFileModel = new EncryptFileModel();
            this.IsHasEncryptFile = false;
            this.IsCustomPassword = true;
            this.IsOpen = false;
            this.CurrentEncryptType = EncryptTypes[0];
            IsAES = (CurrentEncryptType.Encrypt == EncryptEnum.AES);
            IsDES = (CurrentEncryptType.Encrypt == EncryptEnum.DES);
            this.Progress = 0;
            this.IsSuccess = false;
            this.IsFailed = false;
        }
    }
}
