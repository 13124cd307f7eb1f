using System;
using System.IO;

namespace Encrypt.Service.Tests
{
    /// <summary>
    /// A new temporary folder per test, with a source file larger than one 128 KB buffer.
    /// </summary>
    public sealed class TempFiles : IDisposable
    {
        public string Folder { get; } = Directory.CreateTempSubdirectory("encrypt-tests-").FullName;

        public string Path(string name) => System.IO.Path.Combine(Folder, name);

        public string Source(int length = 300_007)
        {
            var data = new byte[length];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = (byte)(i % 251);
            }
            var path = Path("source.bin");
            File.WriteAllBytes(path, data);
            return path;
        }

        public void Dispose() => Directory.Delete(Folder, true);
    }
}
