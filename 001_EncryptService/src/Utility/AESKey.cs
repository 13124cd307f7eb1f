namespace Encrypt.Service.Utility
{
    /// <summary>
    /// AES 密钥和初始化向量
    /// </summary>
    public class AESKey
    {
        public string Key { get; set; }

        public string IV { get; set; }
    }
}
