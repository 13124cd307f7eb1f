/*
 * Contract for the decrypting side of a helper pair: text and file decryption, each with a
 * password mode and a Random mode; only the text methods report success.
 */
namespace Encrypt.Service.Service
{
    /// <summary>
    /// 解密辅助类：AESDescryptHelper 和 DESDescryptHelper
    /// </summary>
    public interface IDecryptHelper
    {
        string Decrypt(string data, string password, out bool result);

        string RandomDecrypt(string data, string password, out bool result);

        void FileDecrypt(string inFilePath, string outFilePath, string password);

        void RandomFileDecrypt(string inFilePath, string outFilePath, string password);
    }
}
