namespace Encrypt.Service.Utility
{
    /// <summary>
    /// RSA 密钥对
    /// </summary>
    public class RSAKey
    {
        public string PrivateKey { get; set; }

        public string PublicKey { get; set; }
    }
}
