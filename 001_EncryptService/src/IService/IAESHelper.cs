using System;

namespace Encrypt.Service.IService
{
    /// <summary>
    /// Key sizes selectable for GetPassword; the names give the key width in bits, so AES256
    /// corresponds to the 32-byte key length accepted by the overloads taking an explicit length.
    /// </summary>
    public enum AESLength
    {
        /// <summary>
        /// AES128 is the first member and so the default value of an uninitialised AESLength.
        /// </summary>
        AES128,
        AES192,
        AES256
    }

    /// <summary>
    /// String operations report success through the out flag and return null on failure; file
    /// operations report success through their bool return and progress through the callback.
    /// </summary>
    public interface IAESHelper
    {
        /// <summary>
        /// 通过位数获得AES所需要的密码
        /// </summary>
        /// <param name="length"></param>
        string GetPassword(AESLength length);

        /// <summary>
        /// AES对称加密算法加密
        /// </summary>
        /// <param name="data">待加密的字符串数据</param>
        /// <param name="password">待加密的密钥</param>
        /// <param name="result">加密结果</param>
        /// <returns>加密失败 返回null</returns>
        string Encript(string data, string password, out bool result);

        /// <summary>
        /// AES对称加密算法加密
        /// </summary>
        /// <param name="data">待加密的字符串数据</param>
        /// <param name="password">密钥</param>
        /// <param name="key">初始化向量</param>
        /// <param name="length">密钥长度  16 | 24 |32</param>
        /// <param name="result">加密结果</param>
        string Encript(string data, string password, string key, int length, out bool result);

        /// <summary>
        /// AES对称加密算法加密 文件
        /// </summary>
        /// <param name="inFilePath">待加密文件路径</param>
        /// <param name="outFilePath">加密结果文件路径</param>
        /// <param name="password">待加密密钥</param>
        /// <param name="action">进度条反馈</param>
        bool Encript(string inFilePath, string outFilePath, string password, Action<double> action);

        /// <summary>
        /// AES对称加密文件
        /// </summary>
        /// <param name="inFilePath">输入文件路径</param>
        /// <param name="outFilePath">输出文件路径</param>
        /// <param name="password">密钥</param>
        /// <param name="key">初始化量</param>
        /// <param name="length">密钥长度 16 | 24 |32</param>
        /// <param name="action">输出进度</param>
        bool Encript(string inFilePath, string outFilePath, string password, string key, int length, Action<double> action);

        /// <summary>
        /// AES对称解密
        /// </summary>
        /// <param name="data"></param>
        /// <param name="password"></param>
        /// <param name="result"></param>
        string Descrypt(string data, string password, out bool result);


        /// <summary>
        /// AES对称解密
        /// </summary>
        /// <param name="data">加密字符串</param>
        /// <param name="password">密钥</param>
        /// <param name="key">初始化量</param>
        /// <param name="length">密钥长度 值为16 | 24 | 32</param>
        /// <param name="result"></param>
        /// <returns>失败返回空</returns>
        string Descrypt(string data, string password, string key, int length, out bool result);


        /// <summary>
        /// AES对称解密文件
        /// </summary>
        /// <param name="inFilePath"></param>
        /// <param name="outFilePath"></param>
        /// <param name="password"></param>
        /// <param name="func"></param>
        bool Descrypt(string inFilePath, string outFilePath, string password, Action<double> func);

        /// <summary>
        /// AES对称解密文件
        /// </summary>
        /// <param name="inFilePath"></param>
        /// <param name="outFilePath"></param>
        /// <param name="password"></param>
        /// <param name="key"></param>
        /// <param name="length"></param>
        /// <param name="func"></param>
        bool Descrypt(string inFilePath, string outFilePath, string password, string key, int length, Action<double> func);
    }
}
