/*
 * Lets the user pick the single file to decrypt, by dropping it on the button or through an
 * open-file dialog, and stores the choice as an EncryptFileModel on the FileDescryptViewModel
 * taken from App.Locator. Messenger tokens for a missing source file or save folder replay a
 * storyboard on the matching button, so senders can flag empty inputs without touching controls.
 * The view model reference is filled only once Loaded has run.
 */
using EncryptModel;
using EncryptTool.Utility;
using EncryptTool.ViewModel;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Win32;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace EncryptTool.Controls
{
    /// <summary>
    /// FileDescrypt.xaml 的交互逻辑
    /// </summary>
    public partial class FileDescrypt : UserControl
    {
        private FileDescryptViewModel _fileDescrypt;

        #region 加载动画

        /// <summary>
        /// Looked up by resource key on each access rather than cached; as yields null for a
        /// missing or non-Storyboard resource, which the ?. in the handlers tolerates.
        /// </summary>
        private Storyboard NullencryptFileAnimation => FindResource("NullencryptFile") as Storyboard;

        private Storyboard NullSaveFolderAnimation => FindResource("NullSaveFolder") as Storyboard;

        #endregion 加载动画

        public FileDescrypt()
        {
            InitializeComponent();
            // These storyboards name no target in XAML, so Begin has no element to animate
            // until SetTarget runs; it runs here, so a control that was never shown still flashes.
            Storyboard.SetTarget(NullencryptFileAnimation, btnEncryptFile);
            Storyboard.SetTarget(NullSaveFolderAnimation, saveFileButton);
            // The view model is bound on Loaded, not here, so drop and click handlers find
            // _fileDescrypt null until the control has loaded.
            this.Loaded += FileDescrypt_Loaded;

            Messenger.Default.Register<object>(this, EncryptHelper.NullEncryptFileToken, NullEncryptFile);
            Messenger.Default.Register<object>(this, EncryptHelper.NullSaveFolderFileToken, NullSaveFolderFile);
        }

        private void NullSaveFolderFile(object obj)
        {
            NullSaveFolderAnimation?.Begin();
        }

        private void NullEncryptFile(object obj)
        {
            NullencryptFileAnimation?.Begin();
        }

        private void FileDescrypt_Loaded(object sender, RoutedEventArgs e)
        {
            // Invoke blocks until the dispatcher runs the lambda at Loaded priority on the UI
            // thread.
            this.Dispatcher.Invoke(() =>
            {
                _fileDescrypt = App.Locator.FileDescrypt;
            }, DispatcherPriority.Loaded);
        }

        private void CustomButton_DragEnter(object sender, DragEventArgs e)
        {
            try
            {
                // FileDrop gives an array of path strings; a drag without files yields null, and
                // the Length access below throws into the catch.
                var files = (Array)e.Data.GetData(DataFormats.FileDrop);

                for (int i = 0; i < files.Length; i++)
                {
                    FileInfo fileInfo = new FileInfo(files.GetValue(i).ToString());
                    // Folders are skipped and the first plain file wins, so a drop of folders only
                    // keeps the earlier EncryptFileModel.
                    if (!fileInfo.Attributes.HasFlag(FileAttributes.Directory))
                    {
                        _fileDescrypt.EncryptFileModel = new EncryptFileModel()
                        {
                            Name = fileInfo.Name,
                            Folder = fileInfo.DirectoryName,
                            FullName = fileInfo.FullName
                        };
                        break;
                    }
                }

                _fileDescrypt.IsHasEncryptFile =
                    !string.IsNullOrEmpty(_fileDescrypt.EncryptFileModel.FullName);
            }
            catch
            {
                // Any exception in the block, including one from an unreadable path, ends here
                // with the localized errorFile message shown in a balloon.
                EncryptHelper.ShowFancyBallon(LanguageHelper.GetValue("errorFile"));
            }
        }

        private void CustomButton_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Multiselect = false;
            // ShowDialog returns bool?; only an explicit true updates the model, so cancelling
            // keeps the earlier choice.
            if (dialog.ShowDialog() == true)
            {
                // SafeFileName is the bare name, matching FileInfo.Name on the drop path, while
                // Folder is cut from the full path.
                _fileDescrypt.EncryptFileModel = new EncryptFileModel()
                {
                    Name = dialog.SafeFileName,
                    Folder = Path.GetDirectoryName(dialog.FileName),
                    FullName = dialog.FileName
                };

                _fileDescrypt.IsHasEncryptFile =
                    !string.IsNullOrEmpty(_fileDescrypt.EncryptFileModel.FullName);
            }
        }
    }
}
