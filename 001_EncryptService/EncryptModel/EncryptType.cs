/*
 * Describes one selectable option: display name, its EncryptEnum value, content text and a sign
 * flag.
 */
namespace EncryptModel
{
    /// <summary>
    /// 加密方式选项
    /// </summary>
    public class EncryptType
    {
        public string EnctypeName { get; set; }

        public EncryptEnum Encrypt { get; set; }

        public string ContentText { get; set; }

        public bool IsSign { get; set; }
    }
}
