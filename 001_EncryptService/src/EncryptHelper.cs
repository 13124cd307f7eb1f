/*
 * Converts a key size in bits to bytes by integer division, so 130 also gives 16.
 */
namespace Encrypt.Service
{
    internal static class EncryptHelper
    {
        /// <summary>
        /// 密钥位数换算成字节数：128→16，192→24，256→32
        /// </summary>
        public static int GetKeyLength(int length)
        {
            return length / 8;
        }
    }
}
