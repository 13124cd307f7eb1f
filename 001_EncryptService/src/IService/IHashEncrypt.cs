/*
 * Declares hashing operations that each take one string and return a string result.
 */
using Encrypt.Service.Service;

namespace Encrypt.Service.IService
{
    public interface IHashEncrypt
    {
        /// <summary>
        /// When no length is passed, it defaults to L32.
        /// </summary>
        string Md5(string srcString, MD5Length length = MD5Length.L32);
        string Sha1(string str);
        string Sha256(string srcString);
        string Sha384(string srcString);
        string Sha512(string srcString);
    }
}
