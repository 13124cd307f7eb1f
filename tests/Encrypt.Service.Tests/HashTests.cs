/*
 * Checks the hash and Base64 helpers against fixed expected strings. These cover digests of "abc"
 * in uppercase hex and an HMAC-MD5 value. They also cover Base64 round trips in UTF-8 by default
 * and in another given encoding, and an ArgumentException on empty or null input.
 */
using System;
using System.Text;
using Encrypt.Service.Service;
using Xunit;

namespace Encrypt.Service.Tests
{
    public class HashTests
    {
        [Fact]
        public void HashEncryptGivesKnownDigests()
        {
            var hash = new HashEncrypt();

            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", hash.Md5("abc"));
            // The 16-character MD5 form is the middle of the 32-character one: it drops the first
            // 8 and the last 8 hex characters.
            Assert.Equal("3CD24FB0D6963F7D", hash.Md5("abc", MD5Length.L16));
            Assert.Equal("A9993E364706816ABA3E25717850C26C9CD0D89D", hash.Sha1("abc"));
            Assert.Equal("BA7816BF8F01CFEA414140DE5DAE2223B00361A396177A9CB410FF61F20015AD", hash.Sha256("abc"));
            Assert.Equal("CB00753F45A35E8BB5A03D699AC65007272C32AB0EDED1631A8B605A43FF5BED8086072BA1E7CC2358BAECA134C825A7", hash.Sha384("abc"));
            Assert.Equal("DDAF35A193617ABACC417349AE20413112E6FA4E89A97EA20A9EEEE64B55D39A2192992A274FC1A836BA3C23A3FEEBBD454D4423643CE80E2A9AC94FA54CA49F", hash.Sha512("abc"));
        }

        [Fact]
        public void HmacMd5GivesKnownValue()
        {
            var value = new HashEncryptHelper().HMACMD5("The quick brown fox jumps over the lazy dog", "key");

            Assert.Equal("80070713463E7749B90C2DC24911E275", value);
        }

        [Fact]
        public void Base64RoundTripsWithDefaultAndGivenEncoding()
        {
            var helper = new HashEncryptHelper();

            // "密文" is two characters of 3 UTF-8 bytes each, so its 6 bytes encode to 8 Base64
            // characters with no padding, which shows the default encoding is UTF-8.
            Assert.Equal("5a+G5paH", helper.Base64Encrypt("密文"));
            Assert.Equal("密文", helper.Base64Decrypt("5a+G5paH"));
            var unicode = helper.Base64Encrypt("密文", Encoding.Unicode);
            Assert.Equal("密文", helper.Base64Decrypt(unicode, Encoding.Unicode));
        }

        [Fact]
        public void HelperRejectsEmptyInput()
        {
            var helper = new HashEncryptHelper();

            Assert.Throws<ArgumentException>(() => helper.Md5(""));
            Assert.Throws<ArgumentException>(() => helper.Base64Encrypt(null));
            Assert.Throws<ArgumentException>(() => helper.Base64Decrypt(""));
        }
    }
}
