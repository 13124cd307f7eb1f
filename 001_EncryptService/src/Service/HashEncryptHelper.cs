/*
 * Hashes, HMACs and Base64-converts strings, and each method that does the work first passes its
 * input through Check.Argument.IsNotEmpty. Hash and HMAC results are digests of the UTF-8 input,
 * written as uppercase hex without dashes. The Base64 pair converts between text and Base64 using
 * a chosen encoding, with UTF-8 as the default. Every algorithm object is created and disposed
 * within one call, so the class holds no state.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using Encrypt.Service.Utility;
using Encrypt.Service.IService;

namespace Encrypt.Service.Service
{
    /// <summary>
    /// Hash 加密辅助类
    /// </summary>
    public class HashEncryptHelper:IHashEncryptHelper
    {
        /// <summary>
        /// Md5 32位
        /// </summary>
        /// <param name="srcString">需要加密字符串</param>
        /// <returns>返回加密过的字符串</returns>
        public string Md5(string srcString,MD5Length length = MD5Length.L32)
        {
            Check.Argument.IsNotEmpty(srcString, "srcString");
            using (var md5 = MD5.Create())
            {
                var srcBuffer = Encoding.UTF8.GetBytes(srcString);
                var cryBuffer = md5.ComputeHash(srcBuffer);
                // L32 returns all 16 digest bytes as 32 hex characters; any other length value
                // returns the 16 characters for bytes 4 through 11.
                return (length == MD5Length.L32 ? System.BitConverter.ToString(cryBuffer) : System.BitConverter.ToString(cryBuffer, 4, 8)).Replace("-", "");
            }
        }

        /// <summary>
        /// Sha256加密
        /// </summary>
        /// <param name="srcString">密码字符</param>
        /// <returns>返回加密后的字符</returns>
        public string Sha256(string srcString)
        {
            Check.Argument.IsNotEmpty(srcString, "srcString");
            using (var algorithm = SHA256.Create())
            {
                var srcBuffer = Encoding.UTF8.GetBytes(srcString);
                var cryBuffer = algorithm.ComputeHash(srcBuffer);
                // 32 digest bytes become 64 hex characters.
                return BitConverter.ToString(cryBuffer).Replace("-", "");
            }
        }

        /// <summary>
        /// Sha512加密
        /// </summary>
        /// <param name="srcString">密码字符</param>
        /// <returns>返回加密后的字符</returns>
        public string Sha512(string srcString)
        {
            Check.Argument.IsNotEmpty(srcString, "srcString");
            using (var algorithm = SHA512.Create())
            {
                var srcBuffer = Encoding.UTF8.GetBytes(srcString);
                var cryBuffer = algorithm.ComputeHash(srcBuffer);
                // 64 digest bytes become 128 hex characters.
                return BitConverter.ToString(cryBuffer).Replace("-", "");
            }
        }


        /// <summary>
        /// Sha1加密
        /// </summary>
        /// <param name="str">待加密字符</param>
        /// <returns>加密后字符</returns>
        public string Sha1(string str)
        {
            // The second argument passed to Check here is a descriptive label rather than the
            // parameter name.
            Check.Argument.IsNotEmpty(str, "SHA1待加密字符");

            using (var algorithm = SHA1.Create())
            {
                var srcBuffer = Encoding.UTF8.GetBytes(str);
                var cryBuffer = algorithm.ComputeHash(srcBuffer);
                return System.BitConverter.ToString(cryBuffer).Replace("-", "");
            }
        }

        /// <summary>
        /// HMACMD5 32位
        /// </summary>
        /// <param name="srcString">加密字符串</param>
        /// <param name="key">密钥</param>
        /// <returns>加密后字符</returns>
        public string HMACMD5(string srcString, string key)
        {
            Check.Argument.IsNotEmpty(srcString, "srcString");
            Check.Argument.IsNotEmpty(key, "key");
            // The key's UTF-8 bytes are the HMAC secret, so the same text with a different key
            // gives a different digest. HMAC-MD5 yields 16 bytes, which is 32 hex characters.
            using (var algorithm = new HMACMD5(Encoding.UTF8.GetBytes(key)))
            {
                var srcBuffer = Encoding.UTF8.GetBytes(srcString);
               var  cryBuffer = algorithm.ComputeHash(srcBuffer);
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
            Check.Argument.IsNotEmpty(srcString, "srcString");
            using (var algorithm = SHA384.Create())
            {
                var srcBuffer = Encoding.UTF8.GetBytes(srcString);
                var cryBuffer = algorithm.ComputeHash(srcBuffer);
                // 48 digest bytes become 96 hex characters.
                return System.BitConverter.ToString(cryBuffer).Replace("-", "");
            }
        }

        /// <summary>
        /// Base64 加密
        /// </summary>
        /// <param name="input">待加密字符</param>
        /// <returns>返回加密字符</returns>
        public string Base64Encrypt(string input)
        {
            // Uses UTF-8; the overload takes another encoding, which must match the one used when
            // decoding.
            return Base64Encrypt(input, Encoding.UTF8);
        }

        /// <summary>
        /// Base64 加密
        /// </summary>
        /// <param name="input">待加密字符</param>
        /// <param name="encoding">字符编码</param>
        /// <returns>返回base64字符</returns>
        public string Base64Encrypt(string input, Encoding encoding)
        {
            Check.Argument.IsNotEmpty(input, "input");
            // Converts the text's bytes in the given encoding, so "ab" in UTF-8 (bytes 0x61 0x62)
            // gives "YWI=". Base64Decrypt needs the same encoding to get the text back.
            return Convert.ToBase64String(encoding.GetBytes(input));
        }

        /// <summary>
        /// Base64 解密
        /// </summary>
        /// <param name="input">待解密的base64字符</param>
        /// <returns>返回解密后的字符</returns>
        public string Base64Decrypt(string input)
        {
            return Base64Decrypt(input, Encoding.UTF8);
        }

        /// <summary>
        /// Convert.FromBase64String throws FormatException on invalid Base64. Otherwise the bytes
        /// are decoded with encoding, which must match the one given to Base64Encrypt for the
        /// original text to come back.
        /// </summary>
        public string Base64Decrypt(string input, Encoding encoding)
        {
            Check.Argument.IsNotEmpty(input, "input");
            return encoding.GetString(Convert.FromBase64String(input));
        }
    }

}
