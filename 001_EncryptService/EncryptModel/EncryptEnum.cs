/*
 * Named encryption options; each value's number follows its position, from AES as 0 to Asymmetry
 * as 7.
 */
namespace EncryptModel
{
    /// <summary>
    /// 加密方式
    /// </summary>
    public enum EncryptEnum
    {
        AES,
        DES,
        Base64,
        RSA,
        Hash,
        ContentEncrypt,
        FileEncrypt,
        Asymmetry
    }
}
