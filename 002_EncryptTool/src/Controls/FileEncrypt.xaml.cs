/*
 * Lets the user pick the single file to encrypt, by drop or open-file dialog, and writes it as an
 * EncryptFileModel with its IsHasEncryptFile flag into the FileEncryptViewModel from App.Locator.
 * Messages on the null-file and null-save-folder tokens replay a storyboard on the file button or
 * the save button. The view model reference arrives in the Loaded handler, so the input handlers
 * rely on the control having loaded first.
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
    /// FileEncrypt.xaml 的交互逻辑
    /// </summary>
    public partial class FileEncrypt : UserControl
    {
        private FileEncryptViewModel _fileEncrypt;
        #region 加载动画

        /// <summary>
        /// Resolved by key through FindResource on every access; a missing resource yields null,
        /// which the ?. before Begin absorbs.
        /// </summary>
        private Storyboard NullencryptFileAnimation => FindResource("NullencryptFile") as Storyboard;

        private Storyboard NullSaveFolderAnimation => FindResource("NullSaveFolder") as Storyboard;

        #endregion 加载动画
        public FileEncrypt()
        {
            InitializeComponent();
            // Binding targets in the constructor means Begin animates the buttons even when a
            // message arrives before Loaded.
            Storyboard.SetTarget(NullencryptFileAnimation, btnEncryptFile);
            Storyboard.SetTarget(NullSaveFolderAnimation, saveFileButton);
            this.Loaded += FileEncrypt_Loaded;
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

        private void FileEncrypt_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs the lambda synchronously at Loaded priority on the UI thread before the handler
            // returns.
            this.Dispatcher.Invoke(() =>
            {
                _fileEncrypt = App.Locator.FileEncrypt;
                NullencryptFileAnimation.Completed += NullencryptFileAnimation_Completed;
            }, DispatcherPriority.Loaded);
        }

        private void NullencryptFileAnimation_Completed(object sender, EventArgs e)
        {
        }

        private void CustomButton_DragEnter(object sender, DragEventArgs e)
        {
            try
            {
                var files = (Array)e.Data.GetData(DataFormats.FileDrop);

                for (int i = 0; i < files.Length; i++)
                {
                    FileInfo fileInfo = new FileInfo(files.GetValue(i).ToString());
                    // Directories are skipped; the first plain file in the drop becomes the model
                    // and ends the loop.
                    if (!fileInfo.Attributes.HasFlag(FileAttributes.Directory))
                    {
                        _fileEncrypt.EncryptFileModel = new EncryptFileModel()
                        {
                            Name = fileInfo.Name,
                            Folder = fileInfo.DirectoryName,
                            FullName = fileInfo.FullName
                        };
                        break;
                    }
                }

                // Read from the model after the loop, so a folders-only drop reports the
                // previously chosen file, if any.
                _fileEncrypt.IsHasEncryptFile =
                    !string.IsNullOrEmpty(_fileEncrypt.EncryptFileModel.FullName);
            }
            catch
            {
                // Catches a null FileDrop payload or a bad path and shows the localized errorFile
                // text in a balloon.
                EncryptHelper.ShowFancyBallon(LanguageHelper.GetValue("errorFile"));
            }
        }

        private void CustomButton_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Multiselect = false;
            // Only an explicit true from the nullable result counts; cancel keeps the earlier
            // model.
            if (dialog.ShowDialog() == true)
            {
                _fileEncrypt.EncryptFileModel = new EncryptFileModel()
                {
                    Name = dialog.SafeFileName,
                    Folder = Path.GetDirectoryName(dialog.FileName),
                    FullName = dialog.FileName
                };

                _fileEncrypt.IsHasEncryptFile =
                    !string.IsNullOrEmpty(_fileEncrypt.EncryptFileModel.FullName);
            }
        }
    }
}
