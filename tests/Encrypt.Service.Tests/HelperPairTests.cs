/*
 * Defines one shared set of round-trip tests for an encrypt/decrypt helper pair and runs it
 * against the AES and DES pairs. The abstract base holds the tests and asks each subclass only for
 * its Encryptor and Decryptor, so xUnit runs every fact once per concrete subclass. Each test
 * encrypts with one helper and decrypts with the other, for both text and files. It does this in a
 * normal mode that takes any password and in a Random mode that takes a 32-character password.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Encrypt.Service.Service;
using Xunit;

namespace Encrypt.Service.Tests
{
    /// <summary>
    /// The four round trips of an encrypt/decrypt helper pair, each with the right and a wrong password.
    /// </summary>
    public abstract class HelperPairTests
    {
        private const string Text = "secret text 密文";
        /// <summary>
        /// Exactly 32 characters, the length the Random modes accept. The wrong password is the
        /// same characters reversed, so it differs in content but not in length.
        /// </summary>
        private const string RandomPassword = "0123456789abcdefghijABCDEFGHIJkl";
        private const string WrongRandomPassword = "lkJIHGFEDCBAjihgfedcba9876543210";

        protected abstract IEncryptHelper Encryptor { get; }

        protected abstract IDecryptHelper Decryptor { get; }

        [Fact]
        public void TextDecryptsBack()
        {
            var encrypted = Encryptor.Encript(Text, "password");

            Assert.Equal(Text, Decryptor.Decrypt(encrypted, "password", out var ok));
            Assert.True(ok);
        }

        [Fact]
        public void TextWithWrongPasswordFails()
        {
            var encrypted = Encryptor.Encript(Text, "password");

            // The result only has to differ from the text, so a null or garbled return passes, but
            // an exception would fail the test.
            Assert.NotEqual(Text, Decryptor.Decrypt(encrypted, "wrong", out _));
        }

        [Fact]
        public void RandomTextDecryptsBack()
        {
            var encrypted = Encryptor.RandomEncript(Text, RandomPassword);

            Assert.Equal(Text, Decryptor.RandomDecrypt(encrypted, RandomPassword, out var ok));
            Assert.True(ok);
        }

        [Fact]
        public void RandomTextWithWrongPasswordFails()
        {
            var encrypted = Encryptor.RandomEncript(Text, RandomPassword);

            Assert.NotEqual(Text, Decryptor.RandomDecrypt(encrypted, WrongRandomPassword, out _));
        }

        [Fact]
        public void RandomModesTakeOnlyA32CharacterPassword()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => Encryptor.RandomEncript(Text, "short password"));
            // Assert.Throws needs the exact type, so the 33-character password must be rejected as
            // out of range rather than by some other error about the "AAAA" input.
            Assert.Throws<ArgumentOutOfRangeException>(() => Decryptor.RandomDecrypt("AAAA", RandomPassword + "x", out _));
        }

        [Fact]
        public void FileDecryptsBack()
        {
            using var files = new TempFiles();
            var source = files.Source();
            // Both output paths start with 400,000 bytes, longer than the 300,007-byte source. The
            // encrypted file must match the length of one written to the fresh "new" path, and the
            // decrypted file must equal the source. Together these show that old trailing bytes
            // are cut off rather than left after the new content.
            LeaveLongerFiles(files.Path("enc"), files.Path("dec"));
            Encryptor.FileEncript(source, files.Path("enc"), "password");
            Encryptor.FileEncript(source, files.Path("new"), "password");
            Decryptor.FileDecrypt(files.Path("enc"), files.Path("dec"), "password");

            Assert.Equal(new FileInfo(files.Path("new")).Length, new FileInfo(files.Path("enc")).Length);
            Assert.Equal(File.ReadAllBytes(source), File.ReadAllBytes(files.Path("dec")));
        }

        [Fact]
        public void FileWithWrongPasswordThrowsAndLeavesNoOutput()
        {
            using var files = new TempFiles();
            Encryptor.FileEncript(files.Source(), files.Path("enc"), "password");

            // Decrypting with a wrong password must throw and must not leave the output file in
            // place.
            Assert.ThrowsAny<Exception>(() => Decryptor.FileDecrypt(files.Path("enc"), files.Path("dec"), "wrong"));
            Assert.False(File.Exists(files.Path("dec")));
        }

        [Fact]
        public void RandomFileDecryptsBack()
        {
            using var files = new TempFiles();
            var source = files.Source();
            LeaveLongerFiles(files.Path("enc"), files.Path("dec"));
            // The Random file mode gets the same check against leftover trailing bytes as the
            // normal file mode.
            Encryptor.RandomFileEncript(source, files.Path("enc"), RandomPassword);
            Encryptor.RandomFileEncript(source, files.Path("new"), RandomPassword);
            Decryptor.RandomFileDecrypt(files.Path("enc"), files.Path("dec"), RandomPassword);

            Assert.Equal(new FileInfo(files.Path("new")).Length, new FileInfo(files.Path("enc")).Length);
            Assert.Equal(File.ReadAllBytes(source), File.ReadAllBytes(files.Path("dec")));
            // The file does not carry the key that the password gives.
            Assert.NotEqual(Encoding.UTF8.GetBytes(RandomPassword).Take(24), File.ReadAllBytes(files.Path("enc")).Take(24));
        }

        [Fact]
        public void RandomFileWithWrongPasswordThrowsAndLeavesNoOutput()
        {
            using var files = new TempFiles();
            Encryptor.RandomFileEncript(files.Source(), files.Path("enc"), RandomPassword);

            Assert.ThrowsAny<Exception>(() => Decryptor.RandomFileDecrypt(files.Path("enc"), files.Path("dec"), WrongRandomPassword));
            Assert.False(File.Exists(files.Path("dec")));
        }

        [Fact]
        public void EncryptionWithoutPasswordFails()
        {
            using var files = new TempFiles();

            // Text encryption reports a missing password by returning null, while both file modes
            // throw and create no output file.
            Assert.Null(Encryptor.Encript(Text, null));
            Assert.ThrowsAny<Exception>(() => Encryptor.FileEncript(files.Source(), files.Path("enc"), null));
            Assert.ThrowsAny<Exception>(() => Encryptor.RandomFileEncript(files.Source(), files.Path("random enc"), null));
            Assert.False(File.Exists(files.Path("enc")));
            Assert.False(File.Exists(files.Path("random enc")));
        }

        /// <summary>
        /// An earlier file at each output path, longer than what is written over it.
        /// </summary>
        private static void LeaveLongerFiles(params string[] paths)
        {
            foreach (var path in paths)
            {
                File.WriteAllBytes(path, new byte[400_000]);
            }
        }
    }

    public class AESHelperPairTests : HelperPairTests
    {
        /// <summary>
        /// Each subclass only supplies its pair, and the inherited facts run against it.
        /// </summary>
        protected override IEncryptHelper Encryptor { get; } = new AESEncriptHelper();

        protected override IDecryptHelper Decryptor { get; } = new AESDescryptHelper();
    }

    public class DESHelperPairTests : HelperPairTests
    {
        protected override IEncryptHelper Encryptor { get; } = new DESEncriptHelper();

        protected override IDecryptHelper Decryptor { get; } = new DESDescryptHelper();
    }
}
