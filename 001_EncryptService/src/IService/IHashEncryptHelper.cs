using System.Text;

namespace Encrypt.Service.IService
{
    /// <summary>
    /// Adds Base64 conversion to hashing; the overloads without an encoding leave the choice of
    /// encoding to the implementation, so round trips should use matching overloads.
    /// </summary>
    public interface IHashEncryptHelper
    {
        /// <summary>
        /// MD5加密
        /// 默认32位加密
        /// </summary>
        /// <param name="srcString">待加密字符串</param>
        /// <param name="length">位数:32位和16位</param>
        string Md5(string srcString, Service.MD5Length length = Service.MD5Length.L32);

        /// <summary>
        /// SHA256加密
        /// </summary>
        /// <param name="srcString">加密字符串</param>
        string Sha256(string srcString);

        /// <summary>
        /// SHA512加密
        /// </summary>
        /// <param name="srcString">待加密字符串</param>
        string Sha512(string srcString);

        /// <summary>
        /// base64加密
        /// </summary>
        /// <param name="input">待加密字符</param>
        string Base64Encrypt(string input);
        
        /// <summary>
        /// base64加密
        /// </summary>
        /// <param name="input"></param>
        /// <param name="encoding"></param>
        string Base64Encrypt(string input, Encoding encoding);

        /// <summary>
        /// base64解密
        /// </summary>
        /// <param name="input">待解密字符串</param>
        string Base64Decrypt(string input);
       
        /// <summary>
        /// base64解密
        /// </summary>
        /// <param name="input"></param>
        /// <param name="encoding"></param>
        string Base64Decrypt(string input, Encoding encoding);
    }
}
