/*
 * Collects the inputs for RSA file decryption: the file to decrypt, a sign file, and public and
 * private key text. The two files, picked by drop or open-file dialog, go into the
 * RSAFileDescryptViewModel from App.Locator as EncryptFileModel values with their IsHasEncryptFile
 * and IsHasSignFile flags; key files are read as UTF-8 text straight into publicText and
 * privateText. Four messenger tokens each replay a storyboard on the input they name. The view
 * model is reached only after Loaded has assigned it.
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
    /// RsaFileDescryptControl.xaml 的交互逻辑
    /// </summary>
    public partial class RsaFileDescryptControl : UserControl
    {
        private RSAFileDescryptViewModel _fileDescrypt;

        #region 加载动画

        /// <summary>
        /// Each storyboard property calls FindResource on every access; a missing key gives null,
        /// so the handlers guard Begin with ?.
        /// </summary>
        private Storyboard NullencryptFileAnimation => FindResource("NullencryptFile") as Storyboard;

        private Storyboard NullSignFileAnimation => FindResource("NullSignFile") as Storyboard;

        private Storyboard NullPublicKeyAnimation => FindResource("NullPublicKey") as Storyboard;

        private Storyboard NullPrivateKeyAnimation => FindResource("NullPrivateKey") as Storyboard;

        #endregion 加载动画

        public RsaFileDescryptControl()
        {
            InitializeComponent();
            // The four storyboards have no TargetName in XAML, so each must be bound to its
            // element before Begin can animate it, even in a control that is never shown.
            Storyboard.SetTarget(NullencryptFileAnimation, btnEncryptFile);
            Storyboard.SetTarget(NullSignFileAnimation, btnSignFile);
            Storyboard.SetTarget(NullPublicKeyAnimation, publicText);
            Storyboard.SetTarget(NullPrivateKeyAnimation, privateText);
            // _fileDescrypt is set only in Loaded; a drop before that throws, and these handlers
            // have no catch.
            this.Loaded += RsaFileDescryptControl_Loaded;
            // Each token maps to one handler and one storyboard, so a sender can flag a single
            // empty input without touching the others.
            Messenger.Default.Register<object>(this, EncryptHelper.NullEncryptFileToken, NullEncryptFile);
            Messenger.Default.Register<object>(this, EncryptHelper.NullSignFileToken, NullSignFile);
            Messenger.Default.Register<object>(this, EncryptHelper.NullPublicKeyToken, NullPublicKey);
            Messenger.Default.Register<object>(this, EncryptHelper.NullPrivateKeyToken, NullPrivateKey);
        }

        private void NullPrivateKey(object obj)
        {
            // Animates privateText, the element bound to this storyboard in the constructor.
            NullPrivateKeyAnimation?.Begin();
        }

        private void NullPublicKey(object obj)
        {
            NullPublicKeyAnimation?.Begin();
        }

        private void NullSignFile(object obj)
        {
            NullSignFileAnimation?.Begin();
        }

        private void NullEncryptFile(object obj)
        {
            NullencryptFileAnimation?.Begin();
        }

        private void RsaFileDescryptControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Blocks until the lambda has run on the UI thread at Loaded priority.
            this.Dispatcher.Invoke(() =>
            {
                _fileDescrypt = App.Locator.RSAFileDescrypt;
            }, DispatcherPriority.Loaded);
        }

        private void publicText_DragEnter(object sender, DragEventArgs e)
        {
            try
            {
                var files = (Array)e.Data.GetData(DataFormats.FileDrop);
                // Only the first dropped path is used; a drag without files makes files null and
                // the catch shows the error balloon.
                var filePath = files.GetValue(0).ToString();

                // ReadAllText opens, decodes as UTF-8 and closes the file, replacing whatever text
                // the box held.
                publicText.Text = File.ReadAllText(filePath, System.Text.Encoding.UTF8);
            }
            catch (Exception)
            {
                EncryptHelper.ShowFancyBallon(LanguageHelper.GetValue("errorFile"));
            }
        }

        private void privateText_DragEnter(object sender, DragEventArgs e)
        {
            try
            {
                var files = (Array)e.Data.GetData(DataFormats.FileDrop);
                var filePath = files.GetValue(0).ToString();

                // Mirror of the public key handler, writing into privateText.
                privateText.Text = File.ReadAllText(filePath, System.Text.Encoding.UTF8);
            }
            catch (Exception)
            {
                EncryptHelper.ShowFancyBallon(LanguageHelper.GetValue("errorFile"));
            }
        }

        private void CustomButton_DragEnter(object sender, DragEventArgs e)
        {
            var files = (Array)e.Data.GetData(DataFormats.FileDrop);
            // A drag carrying no file list, such as plain text, returns early and leaves the model
            // untouched.
            if (files == null)
            {
                return;
            }

            for (int i = 0; i < files.Length; i++)
            {
                FileInfo fileInfo = new FileInfo(files.GetValue(i).ToString());
                // Errors from FileInfo are not caught here.
                if (!fileInfo.Attributes.HasFlag(FileAttributes.Directory))
                {
                    // The first entry that is not a directory becomes the file to decrypt; later
                    // entries are ignored.
                    _fileDescrypt.EncryptFileModel = new EncryptFileModel()
                    {
                        Name = fileInfo.Name,
                        Folder = fileInfo.DirectoryName,
                        FullName = fileInfo.FullName
                    };
                    break;
                }
            }

            // Derived from the model, not the loop, so a folders-only drop keeps the earlier file
            // and its flag.
            _fileDescrypt.IsHasEncryptFile = !string.IsNullOrWhiteSpace(_fileDescrypt.EncryptFileModel.FullName);
        }

        private void CustomButtonSign_DragEnter(object sender, DragEventArgs e)
        {
            // Same flow as the decrypt-file drop, but it fills ContentFileModel and IsHasSignFile
            // for the sign file.
            var files = (Array)e.Data.GetData(DataFormats.FileDrop);
            if (files == null)
            {
                return;
            }

            for (int i = 0; i < files.Length; i++)
            {
                FileInfo fileInfo = new FileInfo(files.GetValue(i).ToString());
                if (!fileInfo.Attributes.HasFlag(FileAttributes.Directory))
                {
                    _fileDescrypt.ContentFileModel = new EncryptFileModel()
                    {
                        Name = fileInfo.Name,
                        Folder = fileInfo.DirectoryName,
                        FullName = fileInfo.FullName
                    };
                    break;
                }
            }

            // A whitespace-only FullName also counts as no sign file here, whereas the dialog path
            // below uses IsNullOrEmpty.
            _fileDescrypt.IsHasSignFile = !string.IsNullOrWhiteSpace(_fileDescrypt.ContentFileModel.FullName);
        }

        private void btnEncryptFile_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Multiselect = false;
            // Only an explicit true from the nullable ShowDialog result replaces the model; cancel
            // keeps the earlier file.
            if (dialog.ShowDialog() == true)
            {
                // SafeFileName gives the bare name to match FileInfo.Name from the drop path;
                // Folder is taken from the full path.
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

        private void btnSignFile_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Multiselect = false;
            if (dialog.ShowDialog() == true)
            {
                // Same dialog flow as the decrypt file, writing the sign file model and its flag
                // instead.
                _fileDescrypt.ContentFileModel = new EncryptFileModel()
                {
                    Name = dialog.SafeFileName,
                    Folder = Path.GetDirectoryName(dialog.FileName),
                    FullName = dialog.FileName
                };

                _fileDescrypt.IsHasSignFile =
                    !string.IsNullOrEmpty(_fileDescrypt.ContentFileModel.FullName);
            }
        }

        private void PrivateButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog dialog = new OpenFileDialog();
                dialog.Multiselect = false;
                if (dialog.ShowDialog() == true)
                {
                    // Replaces the private key box with the chosen file's UTF-8 text; read errors
                    // fall to the catch below.
                    privateText.Text = File.ReadAllText(dialog.FileName, System.Text.Encoding.UTF8);
                }
            }
            catch (Exception)
            {
                // Dialog or read failures surface as the localized errorFile balloon, leaving the
                // box unchanged.
                EncryptHelper.ShowFancyBallon(LanguageHelper.GetValue("errorFile"));
            }
        }

        private void PublicButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog dialog = new OpenFileDialog();
                dialog.Multiselect = false;
                if (dialog.ShowDialog() == true)
                {
                    // Same as the private key picker but fills publicText.
                    publicText.Text = File.ReadAllText(dialog.FileName, System.Text.Encoding.UTF8);
                }
            }
            catch (Exception)
            {
                EncryptHelper.ShowFancyBallon(LanguageHelper.GetValue("errorFile"));
            }
        }
    }
}
