/*
 * Holds a chosen file's name, folder and full path as three separately set strings.
 */
namespace EncryptModel
{
    /// <summary>
    /// 选中的文件
    /// </summary>
    public class EncryptFileModel
    {
        public string Name { get; set; }

        public string Folder { get; set; }

        public string FullName { get; set; }
    }
}
