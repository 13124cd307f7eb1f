/*
 * Registers every view model with MvvmLight's SimpleIoc container and exposes each one as a
 * property for XAML bindings. The constructor points CommonServiceLocator at SimpleIoc.Default. It
 * must run before any property is read, since each getter resolves through ServiceLocator.Current.
 * GetInstance without a key returns one shared instance per type and creates it on first request,
 * so every binding to the same property sees the same view model. Cleanup resets the view models'
 * state between uses.
 */
using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;

namespace EncryptTool.ViewModel
{
    /// <summary>
    /// This class contains static references to all the view models in the
    /// application and provides an entry point for the bindings.
    /// </summary>
    public class ViewModelLocator
    {
        /// <summary>
        /// Initializes a new instance of the ViewModelLocator class.
        /// </summary>
        public ViewModelLocator()
        {
            // Without this provider ServiceLocator.Current has nothing to resolve from, so every
            // getter below would fail.
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            // Registering only records the types; instances are built on the first GetInstance
            // call.
            SimpleIoc.Default.Register<MainViewModel>();
            SimpleIoc.Default.Register<ContentEncryptViewModel>();
            SimpleIoc.Default.Register<ContentDescryptViewModel>();
            SimpleIoc.Default.Register<FileEncryptViewModel>();
            SimpleIoc.Default.Register<FileDescryptViewModel>();
            SimpleIoc.Default.Register<RSAEncryptViewModel>();
            SimpleIoc.Default.Register<RSADescryptViewModel>();
            SimpleIoc.Default.Register<RSAFileEncryptViewModel>();
            SimpleIoc.Default.Register<RSAFileDescryptViewModel>();
        }

        /// <summary>
        /// Gets the Main property.
        /// </summary>
        public MainViewModel Main
        {
            get
            {
                return ServiceLocator.Current.GetInstance<MainViewModel>();
            }
        }

        public ContentEncryptViewModel ContentEncrypt
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ContentEncryptViewModel>();
            }
        }

        public ContentDescryptViewModel ContentDescrypt
        {
            get { return ServiceLocator.Current.GetInstance<ContentDescryptViewModel>(); }
        }

        public FileEncryptViewModel FileEncrypt
        {
            get
            {
                return ServiceLocator.Current.GetInstance<FileEncryptViewModel>();
            }
        }

        public FileDescryptViewModel FileDescrypt
        {
            get { return ServiceLocator.Current.GetInstance<FileDescryptViewModel>(); }
        }

        public RSAEncryptViewModel RSAEncrypt
        {
            get
            {
                return ServiceLocator.Current.GetInstance<RSAEncryptViewModel>();
            }
        }

        public RSAFileEncryptViewModel RSAFileEncrypt
        {
            get
            {
                return ServiceLocator.Current.GetInstance<RSAFileEncryptViewModel>();
            }
        }

        public RSADescryptViewModel RSADescrypt
        {
            get { return ServiceLocator.Current.GetInstance<RSADescryptViewModel>(); }
        }

        public RSAFileDescryptViewModel RSAFileDescrypt
        {
            get
            {
                return ServiceLocator.Current.GetInstance<RSAFileDescryptViewModel>();
            }
        }


        /// <summary>
        /// Resets every view model except Main; reading each property resolves the shared instance,
        /// creating any that wasn't built yet just to clean it.
        /// </summary>
        public void Cleanup()
        {
            ContentEncrypt.Cleanup();

            ContentDescrypt.Cleanup();

            FileEncrypt.Cleanup();

            FileDescrypt.Cleanup();

            RSAEncrypt.Cleanup();

            RSADescrypt.Cleanup();

            RSAFileDescrypt.Cleanup();

            RSAFileEncrypt.Cleanup();
        }
    }
}
