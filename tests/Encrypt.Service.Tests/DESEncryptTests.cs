/*
 * Tests that the DES service's text and file methods decrypt what they encrypt, using a password
 * alone or a password plus an IV. They also check that a wrong password or IV is reported as
 * failure rather than returned as garbled text. Text methods report success through an out flag,
 * while file methods return a bool and take a progress callback.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Encrypt.Service.IService;
using Encrypt.Service.Service;
using Xunit;

namespace Encrypt.Service.Tests
{
    public class DESEncryptTests
    {
        /// <summary>
        /// xUnit builds a new test-class instance for each test, so each test gets its own
        /// DESEncrypt.
        /// </summary>
        private readonly IDESHelper _des = new DESEncrypt();

        [Fact]
        public void TextWithPasswordDecryptsBack()
        {
            var encrypted = _des.DesEncrypt("secret text 密文", "pass1234", out var encryptOk);
            var decrypted = _des.DesDecrypt(encrypted, "pass1234", out var decryptOk);

            Assert.True(encryptOk);
            Assert.True(decryptOk);
            Assert.Equal("secret text 密文", decrypted);
            // The text does not carry the key after its IV.
            Assert.NotEqual(Encoding.UTF8.GetBytes("pass1234"), Convert.FromBase64String(encrypted).Skip(8).Take(8));
        }

        [Fact]
        public void TextWithRandomIVDecryptsBack()
        {
            // A generated 8-character value serves as the IV here, matching the 8-byte block DES
            // works in.
            var iv = _des.CreateDesKey(8);
            var encrypted = _des.DesEncrypt("secret text", "pass1234", iv, out var encryptOk);
            var decrypted = _des.DesDecrypt(encrypted, "pass1234", iv, out var decryptOk);

            Assert.Equal(8, iv.Length);
            Assert.True(encryptOk);
            Assert.True(decryptOk);
            Assert.Equal("secret text", decrypted);
        }

        [Fact]
        public void WrongPasswordOrIVGivesFalseAndNull()
        {
            var encrypted = _des.DesEncrypt("secret text", "right", out _);
            var withIV = _des.DesEncrypt("secret text", "right", "iv one", out _);

            // A wrong password must give null and a false flag, not an exception or garbled text.
            Assert.Null(_des.DesDecrypt(encrypted, "wrong", out var wrongPassword));
            Assert.False(wrongPassword);
            Assert.Null(_des.DesDecrypt(withIV, "right", "iv two", out var wrongIV));
            Assert.False(wrongIV);
        }

        [Fact]
        public void FileDecryptsBackWithProgress()
        {
            using var files = new TempFiles();
            var source = files.Source();
            // The callback overwrites progress on each report, so the asserts see only the last
            // value, which must be exactly 100.
            double progress = 0;

            Assert.True(_des.DesEncrypt(source, files.Path("enc"), "pass", "iv", p => progress = p));
            Assert.Equal(100, progress);
            progress = 0;
            Assert.True(_des.DesDecrypt(files.Path("enc"), files.Path("dec"), "pass", "iv", p => progress = p));
            Assert.Equal(100, progress);
            Assert.Equal(File.ReadAllBytes(source), File.ReadAllBytes(files.Path("dec")));
        }

        [Fact]
        public void FileWithWrongIVFailsAndLeavesNoOutput()
        {
            using var files = new TempFiles();
            // The encrypt result is ignored here, and a null progress callback must be accepted.
            _des.DesEncrypt(files.Source(), files.Path("enc"), "pass", "iv one", null);

            Assert.False(_des.DesDecrypt(files.Path("enc"), files.Path("dec"), "pass", "iv two", null));
            // A failed decryption must not leave a partial output file behind.
            Assert.False(File.Exists(files.Path("dec")));
        }
    }
}
