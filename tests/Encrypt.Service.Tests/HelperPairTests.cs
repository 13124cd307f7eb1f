using System;
using System.IO;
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
            Assert.Throws<ArgumentOutOfRangeException>(() => Decryptor.RandomDecrypt("AAAA", RandomPassword + "x", out _));
        }

        [Fact]
        public void FileDecryptsBack()
        {
            using var files = new TempFiles();
            var source = files.Source();
            Encryptor.FileEncript(source, files.Path("enc"), "password");
            Decryptor.FileDecrypt(files.Path("enc"), files.Path("dec"), "password");

            Assert.Equal(File.ReadAllBytes(source), File.ReadAllBytes(files.Path("dec")));
        }

        [Fact]
        public void FileWithWrongPasswordFails()
        {
            using var files = new TempFiles();
            var source = files.Source();
            Encryptor.FileEncript(source, files.Path("enc"), "password");
            Decryptor.FileDecrypt(files.Path("enc"), files.Path("dec"), "wrong");

            Assert.NotEqual(File.ReadAllBytes(source), File.ReadAllBytes(files.Path("dec")));
        }

        [Fact]
        public void RandomFileDecryptsBack()
        {
            using var files = new TempFiles();
            var source = files.Source();
            Encryptor.RandomFileEncript(source, files.Path("enc"), RandomPassword);
            Decryptor.RandomFileDecrypt(files.Path("enc"), files.Path("dec"), RandomPassword);

            Assert.Equal(File.ReadAllBytes(source), File.ReadAllBytes(files.Path("dec")));
        }

        [Fact]
        public void RandomFileWithWrongPasswordFails()
        {
            using var files = new TempFiles();
            var source = files.Source();
            Encryptor.RandomFileEncript(source, files.Path("enc"), RandomPassword);
            Decryptor.RandomFileDecrypt(files.Path("enc"), files.Path("dec"), WrongRandomPassword);

            Assert.NotEqual(File.ReadAllBytes(source), File.ReadAllBytes(files.Path("dec")));
        }
    }

    public class AESHelperPairTests : HelperPairTests
    {
        protected override IEncryptHelper Encryptor { get; } = new AESEncriptHelper();

        protected override IDecryptHelper Decryptor { get; } = new AESDescryptHelper();
    }

    public class DESHelperPairTests : HelperPairTests
    {
        protected override IEncryptHelper Encryptor { get; } = new DESEncriptHelper();

        protected override IDecryptHelper Decryptor { get; } = new DESDescryptHelper();
    }
}
