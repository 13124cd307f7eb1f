/*
 * Extension that opens Windows Explorer with the given path selected; a failure to start the
 * process is silently ignored.
 */
using System.Diagnostics;

namespace EncryptTool.Utility
{
    public static class ProgressExtension
    {
        public static void OpenFolder(this string path)
        {
            try
            {
                Process pro = new Process();
                pro.StartInfo.FileName = "explorer";
                pro.StartInfo.Arguments = $"/select,\"{path}\"";
                pro.Start();
            }
            catch
            {
            }
        }
    }
}
