/*
 * Names three RSA sizes, each member's value matching its number.
 */
namespace Encrypt.Service.Utility
{
    public enum RsaSize
    {
        R2048 = 2048,
        R3072 = 3072,
        R4096 = 4096
    }
}
