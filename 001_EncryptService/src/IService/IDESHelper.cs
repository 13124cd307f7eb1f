using System;

namespace Encrypt.Service.IService
{
    /// <summary>
    /// DES counterpart of the AES contract: string methods signal failure through the out flag,
    /// file methods through their bool return, with progress reported through the callback.
    /// </summary>
    public interface IDESHelper
    {

        /// <summary>
        /// 生成DES的密钥
        /// </summary>
        /// <param name="length"></param>
        string CreateDesKey(int length);

        /// <summary>
        /// DES对称加密
        /// </summary>
        /// <param name="data"></param>
        /// <param name="password"></param>
        /// <param name="result"></param>
        string DesEncrypt(string data, string password, out bool result);

        /// <summary>
        /// DES对称加密
        /// </summary>
        /// <param name="data">加密数据</param>
        /// <param name="password">密钥</param>
        /// <param name="IV">初始化向量</param>
        /// <param name="result">加密结果</param>
        string DesEncrypt(string data, string password, string IV, out bool result);

        /// <summary>
        /// DES解密数据
        /// </summary>
        /// <param name="data"></param>
        /// <param name="password"></param>
        /// <param name="result"></param>
        string DesDecrypt(string data, string password, out bool result);

        /// <summary>
        /// DES解密数据
        /// </summary>
        /// <param name="data">待解密数据</param>
        /// <param name="password">密钥</param>
        /// <param name="IV">初始化向量</param>
        /// <param name="result">解密结果</param>
        string DesDecrypt(string data, string password, string IV, out bool result);


        /// <summary>
        /// DES对称加密 文件
        /// </summary>
        /// <param name="inFile">输入文件位置</param>
        /// <param name="outFile">输出文件位置</param>
        /// <param name="password">密钥</param>
        /// <param name="action">进度条反馈</param>
        bool DesEncrypt(string inFile, string outFile, string password, Action<double> action);

        /// <summary>
        /// DES对称加密 文件
        /// </summary>
        /// <param name="inFile">输入文件路径</param>
        /// <param name="outFile">输出文件路径</param>
        /// <param name="password">加密密钥</param>
        /// <param name="IV">初始向量</param>
        /// <param name="action">进度条反馈</param>
        bool DesEncrypt(string inFile, string outFile, string password, string IV, Action<double> action);

        /// <summary>
        /// DES对称解密文件
        /// </summary>
        /// <param name="inFile">输入文件路径</param>
        /// <param name="outFile">输出文件路径</param>
        /// <param name="password">密钥</param>
        /// <param name="action">进度反馈</param>
        bool DesDecrypt(string inFile, string outFile, string password, Action<double> action);


        /// <summary>
        ///  DES对称解密文件
        /// </summary>
        /// <param name="inFile">输入文件路径</param>
        /// <param name="outFile">输出文件路径</param>
        /// <param name="password">密钥</param>
        /// <param name="IV">DES初始化向量</param>
        /// <param name="action">进度反馈</param>
        bool DesDecrypt(string inFile, string outFile, string password, string IV, Action<double> action);
    }
}
