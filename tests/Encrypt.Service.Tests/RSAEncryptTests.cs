/*
 * Tests the RSA service: key pairs at three sizes, text and file encryption longer than one block,
 * text and file signatures, and failure with another pair's private key. Keys pass around as
 * strings from CreateRsaKey, and text results are Base64. Failures come back as null, false flags
 * or false returns rather than exceptions.
 */
using System;
using System.IO;
using Encrypt.Service.IService;
using Encrypt.Service.Service;
using Encrypt.Service.Utility;
using Xunit;

namespace Encrypt.Service.Tests
{
    public class RSAEncryptTests
    {
        /// <summary>
        /// These are static, so one 2048-bit pair is made once and shared by every test in the
        /// class, keeping key generation out of each test.
        /// </summary>
        private static readonly IRSAHelper Rsa = new RSAEncrypt();
        private static readonly RSAKey Key = Rsa.CreateRsaKey(RsaSize.R2048);
        /// <summary>
        /// Each '密' is 3 UTF-8 bytes, so this text is 1,203 bytes, far more than one 2048-bit
        /// (256-byte) block can hold.
        /// </summary>
        private static readonly string LongText = new string('密', 400) + "end";

        [Theory]
        [InlineData(RsaSize.R2048)]
        [InlineData(RsaSize.R3072)]
        [InlineData(RsaSize.R4096)]
        public void EachKeySizeGivesAWorkingPair(RsaSize size)
        {
            var key = Rsa.CreateRsaKey(size);
            var encrypted = Rsa.RsaEncrypt(key.PublicKey, "text", out _);

            // The public key must not hold the private exponent's <D> element.
            Assert.DoesNotContain("<D>", key.PublicKey);
            // A short text fills exactly one block the size of the modulus; for example, R2048
            // gives 2048 / 8 = 256 bytes. This relies on each enum value being its bit count.
            Assert.Equal((int)size / 8, Convert.FromBase64String(encrypted).Length);
            Assert.Equal("text", Rsa.RsaDecrypt(key.PrivateKey, encrypted, out var ok));
            Assert.True(ok);
        }

        [Fact]
        public void TextLongerThanOneBlockDecryptsBack()
        {
            var encrypted = Rsa.RsaEncrypt(Key.PublicKey, LongText, out var encryptOk);
            var decrypted = Rsa.RsaDecrypt(Key.PrivateKey, encrypted, out var decryptOk);

            Assert.True(encryptOk);
            Assert.True(decryptOk);
            Assert.Equal(LongText, decrypted);
        }

        [Fact]
        public void TextSignatureVerifiesAndChangedTextFails()
        {
            var sign = Rsa.RSASign("signed text", Key.PrivateKey, out var ok);

            Assert.True(ok);
            Assert.True(Rsa.RSAVerify("signed text", sign, Key.PublicKey));
            Assert.False(Rsa.RSAVerify("signed text!", sign, Key.PublicKey));
            // A signature that is not Base64 must give false, not throw.
            Assert.False(Rsa.RSAVerify("signed text", "not base64 ***", Key.PublicKey));
        }

        [Fact]
        public void FileLongerThanOneBlockDecryptsBackWithProgress()
        {
            using var files = new TempFiles();
            // 5,000 bytes, so the file spans many RSA blocks.
            var source = files.Source(5000);
            double progress = 0;

            Assert.True(Rsa.RsaEncrypt(Key.PublicKey, source, files.Path("enc"), p => progress = p));
            Assert.Equal(100, progress);
            progress = 0;
            Assert.True(Rsa.RsaDecrypt(Key.PrivateKey, files.Path("enc"), files.Path("dec"), p => progress = p));
            Assert.Equal(100, progress);
            Assert.Equal(File.ReadAllBytes(source), File.ReadAllBytes(files.Path("dec")));
        }

        [Fact]
        public void FileSignatureVerifiesAndAnotherFileFails()
        {
            using var files = new TempFiles();
            var source = files.Source(5000);
            File.WriteAllText(files.Path("other"), "another file");

            Assert.True(Rsa.RSASign(source, files.Path("sign"), Key.PrivateKey));
            Assert.True(Rsa.RSAFileVerify(source, files.Path("sign"), Key.PublicKey));
            Assert.False(Rsa.RSAFileVerify(files.Path("other"), files.Path("sign"), Key.PublicKey));
        }

        [Fact]
        public void AnotherPairsPrivateKeyFailsToDecrypt()
        {
            using var files = new TempFiles();
            var other = Rsa.CreateRsaKey(RsaSize.R2048);
            var encrypted = Rsa.RsaEncrypt(Key.PublicKey, "text", out _);
            Rsa.RsaEncrypt(Key.PublicKey, files.Source(1000), files.Path("enc"), null);

            Assert.Null(Rsa.RsaDecrypt(other.PrivateKey, encrypted, out var ok));
            Assert.False(ok);
            Assert.False(Rsa.RsaDecrypt(other.PrivateKey, files.Path("enc"), files.Path("dec"), null));
            Assert.False(File.Exists(files.Path("dec")));
        }
    }
}
