/*
 * xUnit tests for AESEncrypt through IAESHelper. They cover text round trips with a password and
 * with a key at all three lengths, null and false on a wrong password or key, and file round trips
 * that report progress. Temporary files live in a TempFiles instance that each file test disposes
 * with using.
 */
using System.IO;
using Encrypt.Service.IService;
using Encrypt.Service.Service;
using Xunit;

namespace Encrypt.Service.Tests
{
    public class AESEncryptTests
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so each test gets its own AESEncrypt.
        /// </summary>
        private readonly IAESHelper _aes = new AESEncrypt();

        [Fact]
        public void TextWithPasswordDecryptsBack()
        {
            // The Chinese characters check that multi-byte UTF-8 text survives the round trip.
            var encrypted = _aes.Encript("secret text 密文", "my password", out var encryptOk);
            var decrypted = _aes.Descrypt(encrypted, "my password", out var decryptOk);

            Assert.True(encryptOk);
            Assert.True(decryptOk);
            Assert.Equal("secret text 密文", decrypted);
        }

        [Theory]
        [InlineData(AESLength.AES128, 128)]
        [InlineData(AESLength.AES192, 192)]
        [InlineData(AESLength.AES256, 256)]
        public void TextWithRandomKeyDecryptsBack(AESLength length, int bits)
        {
            var key = _aes.GetPassword(length);
            var encrypted = _aes.Encript("secret text", "pw", key, bits, out var encryptOk);
            var decrypted = _aes.Descrypt(encrypted, "pw", key, bits, out var decryptOk);

            // The key has bits / 8 characters: 16, 24 or 32.
            Assert.Equal(bits / 8, key.Length);
            Assert.True(encryptOk);
            Assert.True(decryptOk);
            Assert.Equal("secret text", decrypted);
        }

        [Fact]
        public void WrongPasswordOrKeyGivesFalseAndNull()
        {
            var encrypted = _aes.Encript("secret text", "right", out _);
            // A plain string such as "key one" is accepted as a key, not only GetPassword output.
            var keyed = _aes.Encript("secret text", "right", "key one", 256, out _);

            Assert.Null(_aes.Descrypt(encrypted, "wrong", out var wrongPassword));
            Assert.False(wrongPassword);
            Assert.Null(_aes.Descrypt(keyed, "right", "key two", 256, out var wrongKey));
            Assert.False(wrongKey);
        }

        [Fact]
        public void FileDecryptsBackWithProgress()
        {
            using var files = new TempFiles();
            var source = files.Source();
            double progress = 0;

            Assert.True(_aes.Encript(source, files.Path("enc"), "pw", "key", 192, p => progress = p));
            // The last progress report must be exactly 100, showing that the whole input was
            // processed.
            Assert.Equal(100, progress);
            progress = 0;
            Assert.True(_aes.Descrypt(files.Path("enc"), files.Path("dec"), "pw", "key", 192, p => progress = p));
            Assert.Equal(100, progress);
            Assert.Equal(File.ReadAllBytes(source), File.ReadAllBytes(files.Path("dec")));
        }

        [Fact]
        public void FileWithWrongKeyFailsAndLeavesNoOutput()
        {
            using var files = new TempFiles();
            _aes.Encript(files.Source(), files.Path("enc"), "pw", "key one", 128, null);

            Assert.False(_aes.Descrypt(files.Path("enc"), files.Path("dec"), "pw", "key two", 128, null));
            // A failed decryption must leave no output file behind.
            Assert.False(File.Exists(files.Path("dec")));
        }
    }
}
