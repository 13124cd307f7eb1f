/*
 * Declares RSA key creation, signing, signature checks, and encryption and decryption of strings
 * or byte arrays, with keys passed as strings.
 */
using Encrypt.Service.Utility;

namespace Encrypt.Service.IService
{
    public interface IRSAEncryptHelper
    {
        /// <summary>
        /// When no size is passed, it defaults to R2048.
        /// </summary>
        RSAKey CreateRsaKey(RsaSize rsaSize = RsaSize.R2048);
        string RSASign(string conent, string privateKey);
        bool RSAVerify(string content, string signStr, string publickKey);
        string RSAEncrypt(string publicKey, string srcString);
        byte[] RSAEncrypt(string publicKey, byte[] data);
        string RSADecrypt(string privateKey, string srcString);
        byte[] RSADecrypt(string privateKey, byte[] data);
    }
}
