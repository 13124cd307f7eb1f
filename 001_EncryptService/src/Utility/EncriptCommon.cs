/*
 * Shared helpers: random bytes and strings from the system's cryptographic generator, a read loop
 * that fills a buffer from a stream, a byte-array comparison, and setting a SymmetricAlgorithm's
 * key, either derived from a password and salt or given directly.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Encrypt.Service.Utility
{
    /// <summary>
    /// 加密公共方法
    /// </summary>
    public static class EncriptCommon
    {
        private const string RandomChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

        public static byte[] GenerateRandomBytes(int length)
        {
            var bytes = new byte[length];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(bytes);
            }
            return bytes;
        }

        /// <summary>
        /// 随机字符串：length 个 ASCII 字母和数字，UTF-8 下正好 length 个字节
        /// </summary>
        public static string GetRandomStr(int length)
        {
            var builder = new StringBuilder(length);
            foreach (var b in GenerateRandomBytes(length))
            {
                // Each random byte picks a character by remainder: the byte 65 gives 65 % 62 = 3,
                // which is 'D'.
                builder.Append(RandomChars[b % RandomChars.Length]);
            }
            return builder.ToString();
        }

        /// <summary>
        /// 读满 count 个字节（CryptoStream 一次可能读不满），流结束时返回实际读到的字节数
        /// </summary>
        public static int ReadFully(Stream stream, byte[] buffer, int offset, int count)
        {
            int total = 0;
            int read;
            // A loop with count 214 that gets reads of 100 and 114 returns 214; a read of 0 ends
            // the stream, so the call returns 0 when the stream is already at its end.
            while (total < count && (read = stream.Read(buffer, offset + total, count - total)) > 0)
            {
                total += read;
            }
            return total;
        }

        public static bool CheckByteArrays(byte[] first, byte[] second)
        {
            // Two nulls also compare as false, and the lengths must match before any bytes are
            // compared.
            if (first == null || second == null || first.Length != second.Length)
            {
                return false;
            }
            for (int i = 0; i < first.Length; i++)
            {
                if (first[i] != second[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 由密码和盐生成算法的密钥
        /// </summary>
        public static SymmetricAlgorithm CreateRijndael(string password, byte[] salt, SymmetricAlgorithm algorithm)
        {
            // The two-argument Rfc2898DeriveBytes uses its default 1000 SHA-1 iterations and
            // rejects a salt shorter than 8 bytes. The key length follows KeySize, so 256 gives 32
            // bytes. Only Key is set, and the caller's own algorithm is changed and returned.
            using (var deriveBytes = new Rfc2898DeriveBytes(password, salt))
            {
                algorithm.Key = deriveBytes.GetBytes(algorithm.KeySize / 8);
            }
            return algorithm;
        }

        public static SymmetricAlgorithm CreateRijndael(byte[] key, SymmetricAlgorithm algorithm, int keySize)
        {
            // KeySize is set first, and the key's length must then be one the algorithm accepts,
            // or setting Key throws.
            algorithm.KeySize = keySize;
            return CreateRijndael(key, algorithm);
        }

        public static SymmetricAlgorithm CreateRijndael(byte[] key, SymmetricAlgorithm algorithm)
        {
            algorithm.Key = key;
            return algorithm;
        }
    }
}
