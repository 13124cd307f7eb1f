/*
 * Holds one RSA key with sign and encrypt flags in static properties shared across the app; SetRsa
 * sets all three together and RefreshRsa resets them to null and false.
 */
using Encrypt.Service.Utility;

namespace EncryptTool.Utility
{
    public class RSAExtension
    {
        public static RSAKey RSA_Key { get; private set; }

        public static bool IsSign { get; private set; }

        public static bool IsEncrypt { get; private set; }

        public static void SetRsa(RSAKey key, bool isSign, bool isEncrypt)
        {
            RSA_Key = key;
            IsSign = isSign;
            IsEncrypt = isEncrypt;
        }

        public static void RefreshRsa()
        {
            RSA_Key = null;
            IsSign = false;
            IsEncrypt = false;
        }
    }
}
