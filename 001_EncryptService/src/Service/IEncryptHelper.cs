/*
 * Contract for the encrypting side of a helper pair; the example feeds each method's output to the
 * IDecryptHelper method of the same mode and kind.
 */
namespace Encrypt.Service.Service
{
    /// <summary>
    /// 加密辅助类：AESEncriptHelper 和 DESEncriptHelper
    /// </summary>
    public interface IEncryptHelper
    {
        string Encript(string data, string password);

        string RandomEncript(string data, string password);

        void FileEncript(string inFilePath, string outFilePath, string password);

        void RandomFileEncript(string inFilePath, string outFilePath, string password);
    }
}
