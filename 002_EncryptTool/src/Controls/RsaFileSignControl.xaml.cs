/*
 * Lets the user choose the file to be signed, either by dropping it on a button or through an
 * open-file dialog. The choice is written into the shared RSAFileEncryptViewModel taken from
 * App.Locator. That reference is only captured once the control has loaded, so the drop and click
 * handlers depend on Loaded having run first. Two storyboards, bound to the file button and the
 * save button, play when messages arrive under the null-file and null-save-folder tokens, drawing
 * attention to the input that is missing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using System.IO;
using EncryptTool.Utility;
using Microsoft.Win32;
using EncryptModel;
using EncryptTool.ViewModel;
using System.Windows.Media.Animation;

namespace EncryptTool.Controls
{
    /// <summary>
    /// RsaFileSignControl.xaml 的交互逻辑
    /// </summary>
    public partial class RsaFileSignControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// This is the shared view model, and it stays null until the Loaded handler has captured
        /// it.
        /// </summary>
        private RSAFileEncryptViewModel _fileEncrypt;

        private Storyboard NullencryptFileAnimation => FindResource("NullencryptFile") as Storyboard;
        private Storyboard NullSaveFolderAnimation => FindResource("NullSaveFolder") as Storyboard;

        public RsaFileSignControl()
        {
            InitializeComponent();
            Storyboard.SetTarget(NullencryptFileAnimation, btnEncryptFile);
            Storyboard.SetTarget(NullSaveFolderAnimation, saveFileButton);
            this.Loaded += RsaFileSignControl_Loaded;
            // Each token routes to its own handler, so the two animations are started
            // independently and the message payload is ignored.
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

        private void RsaFileSignControl_Loaded(object sender, RoutedEventArgs e)
        {
            ////绑定动画元素
            Dispatcher.Invoke(
                () =>
                {
                    // The view model is read from App.Locator through the dispatcher at Loaded
                    // priority.
                    _fileEncrypt = App.Locator.RSAFileEncrypt;
                },
                System.Windows.Threading.DispatcherPriority.Loaded
            );
        }

        private void CustomButton_DragEnter(object sender, DragEventArgs e)
        {
            // Dropped paths are checked in order, and the first one that is not a folder becomes
            // the file to sign, so folders are skipped.
            Array files = (Array)e.Data.GetData(DataFormats.FileDrop);
            for (int i = 0; i < files.Length; i++)
            {
                string fileName = files.GetValue(i).ToString();
                FileInfo fileInfo = new FileInfo(fileName);
                if (!fileInfo.Attributes.HasFlag(FileAttributes.Directory))
                {
                    _fileEncrypt.EncryptFileModel = new EncryptFileModel
                    {
                        Name = fileInfo.Name,
                        Folder = fileInfo.DirectoryName,
                        FullName = fileInfo.FullName
                    };
                    // Later paths are ignored once a file has been taken, even if several files
                    // were dropped.
                    break;
                }
            }
            // The flag is recomputed from whichever model is current after the loop, so a drop
            // made up only of folders keeps the earlier selection.
            _fileEncrypt.IsHasEncryptFile = !string.IsNullOrEmpty(_fileEncrypt.EncryptFileModel.FullName);
        }

        private void btnEncryptFile_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Multiselect = false;
            // ShowDialog returns a nullable bool, and cancelling gives false, which leaves the
            // current selection untouched.
            if ((bool)openFileDialog.ShowDialog())
            {
                // SafeFileName holds only the file name, so Name and Folder together make up
                // FullName.
                _fileEncrypt.EncryptFileModel = new EncryptFileModel
                {
                    Name = openFileDialog.SafeFileName,
                    Folder = Path.GetDirectoryName(openFileDialog.FileName),
                    FullName = openFileDialog.FileName
                };
                _fileEncrypt.IsHasEncryptFile = !string.IsNullOrEmpty(_fileEncrypt.EncryptFileModel.FullName);
            }
        }
    }
}
