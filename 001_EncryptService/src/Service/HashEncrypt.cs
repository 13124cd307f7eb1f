/*
 * Hashes strings with MD5, SHA-1, SHA-256, SHA-384 or SHA-512 after UTF-8 encoding, and returns
 * the digest as uppercase hexadecimal with BitConverter's dashes removed. Each method creates and
 * disposes its own algorithm object, so calls share no state. There is no input check, so a null
 * string throws ArgumentNullException from Encoding.UTF8.GetBytes.
 */
using System.Text;
using System.Security.Cryptography;
using Encrypt.Service.IService;

namespace Encrypt.Service.Service
{

    /// <summary>
    /// Hash 加密辅助类
    /// </summary>
    public class HashEncrypt : IHashEncrypt
    {
        /// <summary>
        /// Md5 32位
        /// </summary>
        /// <param name="srcString">需要加密字符串</param>
        /// <returns>返回加密过的字符串</returns>
        public string Md5(string srcString, MD5Length length = MD5Length.L32)
        {
            using (var md5 = MD5.Create())
            {
                var srcBuffer = Encoding.UTF8.GetBytes(srcString);
                var cryBuffer = md5.ComputeHash(srcBuffer);
                // L32 turns all 16 digest bytes into 32 hex characters; any other MD5Length value
                // keeps only bytes 4 through 11, giving 16 hex characters.
                return (length == MD5Length.L32 ? System.BitConverter.ToString(cryBuffer) : System.BitConverter.ToString(cryBuffer, 4, 8)).Replace("-", "");
            }
        }

        /// <summary>
        /// Sha1加密
        /// </summary>
        /// <param name="str">待加密字符</param>
        /// <returns>加密后字符</returns>
        public string Sha1(string str)
        {
            using (var algorithm = SHA1.Create())
            {
                var srcBuffer = Encoding.UTF8.GetBytes(str);
                var cryBuffer = algorithm.ComputeHash(srcBuffer);
                // SHA-1 gives 20 bytes, so the result is 40 hex characters. The SHA-256, SHA-384
                // and SHA-512 methods below give 64, 96 and 128 characters.
                return System.BitConverter.ToString(cryBuffer).Replace("-", "");
            }
        }

        /// <summary>
        /// Sha256加密
        /// </summary>
        /// <param name="srcString">密码字符</param>
        /// <returns>返回加密后的字符</returns>
        public string Sha256(string srcString)
        {
            using (var algorithm = SHA256.Create())
            {
                var srcBuffer = Encoding.UTF8.GetBytes(srcString);
                var cryBuffer = algorithm.ComputeHash(srcBuffer);
                return System.BitConverter.ToString(cryBuffer).Replace("-", "");
            }
        }

        /// <summary>
        /// Sha384加密
        /// </summary>
        /// <param name="srcString">密码字符</param>
        /// <returns>返回加密后的字符</returns>
        public string Sha384(string srcString)
        {
            using (var algorithm = SHA384.Create())
            {
                var srcBuffer = Encoding.UTF8.GetBytes(srcString);
                var cryBuffer = algorithm.ComputeHash(srcBuffer);
                return System.BitConverter.ToString(cryBuffer).Replace("-", "");
            }
        }

        /// <summary>
        /// Sha512加密
        /// </summary>
        /// <param name="srcString">密码字符</param>
        /// <returns>返回加密后的字符</returns>
        public string Sha512(string srcString)
        {
            using (var algorithm = SHA512.Create())
            {
                var srcBuffer = Encoding.UTF8.GetBytes(srcString);
                var cryBuffer = algorithm.ComputeHash(srcBuffer);
                return System.BitConverter.ToString(cryBuffer).Replace("-", "");
            }
        }
    }

}
