using Encrypt.Service.Utility;
using System;

namespace Encrypt.Service.IService
{
    /// <summary>
    /// RSA contract with text and file overloads; text methods return null-or-result with an out
    /// success flag, file methods return a bool, and the key pair comes back as an RSAKey.
    /// </summary>
    public interface IRSAHelper
    {
        /// <summary>
        /// 创建私钥和公钥
        /// </summary>
        RSAKey CreateRsaKey(RsaSize rsaSize = RsaSize.R2048);

        /// <summary>
        /// 签名 字符
        /// </summary>
        /// <param name="conent">待授权的签名内容</param>
        /// <param name="privateKey">私钥</param>
        /// <param name="result">是否成功</param>
        string RSASign(string conent, string privateKey, out bool result);

        /// <summary>
        /// 签名 文件
        /// </summary>
        /// <param name="inFilePath">待签名文件</param>
        /// <param name="outFilePath">签名结果文件</param>
        /// <param name="privateKey">私钥</param>
        bool RSASign(string inFilePath, string outFilePath, string privateKey);

        /// <summary>
        /// 验证签名 字符
        /// </summary>
        /// <param name="content">验证的内容</param>
        /// <param name="signStr">签名的内容</param>
        /// <param name="publickKey">验证所需的公钥</param>
        bool RSAVerify(string content, string signStr, string publickKey);

        /// <summary>
        /// 验证签名 文件
        /// </summary>
        /// <param name="contentFilePath">验证内容的文件</param>
        /// <param name="signFilePath">签名文件</param>
        /// <param name="publickKey">验证所需的公钥</param>
        bool RSAFileVerify(string contentFilePath, string signFilePath, string publickKey);

        /// <summary>
        /// RSA公钥加密
        /// </summary>
        /// <param name="publicKey">公钥</param>
        /// <param name="srcString">加密字符串</param>
        /// <param name="result">加密结果</param>
        string RsaEncrypt(string publicKey, string srcString, out bool result);

        /// <summary>
        /// RSA公钥加密 文件
        /// </summary>
        /// <param name="publicKey"></param>
        /// <param name="inFilePath"></param>
        /// <param name="outFilePath"></param>
        /// <param name="action"></param>
        bool RsaEncrypt(string publicKey, string inFilePath, string outFilePath, Action<double> action);

        /// <summary>
        /// RSA私钥解密
        /// </summary>
        /// <param name="privateKey"></param>
        /// <param name="srcString"></param>
        /// <param name="result"></param>
        string RsaDecrypt(string privateKey, string srcString, out bool result);

        /// <summary>
        /// RSA私钥解密 文件
        /// </summary>
        /// <param name="privateKey"></param>
        /// <param name="inFilePath"></param>
        /// <param name="outFilePath"></param>
        /// <param name="action"></param>
        bool RsaDecrypt(string privateKey, string inFilePath, string outFilePath, Action<double> action);
    }
}
