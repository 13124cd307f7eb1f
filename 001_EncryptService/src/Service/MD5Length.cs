/*
 * Names two MD5 lengths, each member's value matching its number.
 */
namespace Encrypt.Service.Service
{
    public enum MD5Length
    {
        L16 = 16,
        L32 = 32
    }
}
