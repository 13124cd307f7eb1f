/*
 * Static helpers shared by the view models: distinct Messenger tokens, a key byte-to-bit length
 * mapping, and a string extension that raises a FancyBalloon on the UI thread.
 */
using Encrypt.Service;
using Encrypt.Service.Utility;
using EncryptModel;
using EncryptTool.Controls;
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;

namespace EncryptTool.Utility
{
    public static class EncryptHelper
    {

        /// <summary>
        /// Each token is a fresh boxed Guid, so a message sent with it reaches only recipients
        /// registered with that same object.
        /// </summary>
        public static readonly Object SignToken = Guid.NewGuid();

        public static readonly Object NullEncryptFileToken = Guid.NewGuid();

        public static readonly Object NullSaveFolderFileToken = Guid.NewGuid();

        public static readonly Object NullSignFileToken = Guid.NewGuid();

        public static readonly Object NullPrivateKeyToken = Guid.NewGuid();
        public static readonly Object NullPublicKeyToken = Guid.NewGuid();

        public static readonly Object NullKeyToken = Guid.NewGuid();

        /// <summary>
        /// Maps a key length in bytes to bits: 16 gives 128, 24 gives 192, 32 gives 256, and
        /// anything else gives 0.
        /// </summary>
        public static int GetKeyLength(this int length)
        {
            int result = 0;
            switch (length)
            {
                case 16:
                    result = 128;
                    break;
                case 24:
                    result = 192;
                    break;
                case 32:
                    result = 256;
                    break;
            }
            return result;
        }

        public static void ShowFancyBallon(this string text)
        {
            // Dispatcher.Invoke lets worker threads call this; the caller blocks until the balloon
            // has been constructed on the UI thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                new FancyBalloon(text);
            });
        }
    }
}
