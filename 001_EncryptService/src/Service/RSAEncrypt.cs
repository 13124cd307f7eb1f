/*
 * Each operation except CreateRsaKey builds a fresh RSA from an XML key through CreateRsa and
 * disposes it on return, so no key state is kept between calls. Text methods turn strings into
 * UTF-8 bytes and give ciphertext or signatures as base64, while file methods stream the input.
 * Encryption and decryption of text and files share Transform, which feeds fixed-size blocks
 * through the key; the file forms go through TransformFile, which removes the output when anything
 * fails. Every public method except CreateRsaKey catches all exceptions and reports failure as
 * false, or as null with result false.
 */
using Encrypt.Service.IService;
using Encrypt.Service.Utility;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Encrypt.Service.Service
{
    /// <summary>
    /// RSA 加密、解密、签名和验签。密钥为 RSA 的 XML 字符串（公钥不含私钥部分）；
    /// 加密用 OAEP-SHA1 填充，签名用 SHA256 和 PKCS#1 v1.5，net48 与 net10 都支持。
    /// 数据按密钥允许的长度分块加密，每块密文为密钥长度的字节数。
    /// </summary>
    public class RSAEncrypt : IRSAHelper
    {
        /// <summary>
        /// Encryption and decryption must use the same padding, and the 42 in Transform is this
        /// padding's overhead (two 20-byte SHA-1 hashes plus 2), so changing it means changing that
        /// number too.
        /// </summary>
        private static readonly RSAEncryptionPadding EncryptionPadding = RSAEncryptionPadding.OaepSHA1;
        private static readonly HashAlgorithmName SignHash = HashAlgorithmName.SHA256;
        private static readonly RSASignaturePadding SignPadding = RSASignaturePadding.Pkcs1;

        /// <summary>
        /// 创建私钥和公钥
        /// </summary>
        public RSAKey CreateRsaKey(RsaSize rsaSize = RsaSize.R2048)
        {
            // The key size in bits comes straight from the RsaSize value; ToXmlString(true)
            // includes the private parameters, while false gives only modulus and exponent.
            using (var rsa = new RSACryptoServiceProvider((int)rsaSize))
            {
                return new RSAKey()
                {
                    PrivateKey = rsa.ToXmlString(true),
                    PublicKey = rsa.ToXmlString(false)
                };
            }
        }

        public string RSASign(string conent, string privateKey, out bool result)
        {
            try
            {
                using (var rsa = CreateRsa(privateKey))
                {
                    // The signature covers the UTF-8 bytes, so the verifier must encode the same
                    // text the same way; with a 2048-bit key it is 256 bytes, which is 344 base64
                    // characters.
                    var sign = rsa.SignData(Encoding.UTF8.GetBytes(conent), SignHash, SignPadding);
                    result = true;
                    return Convert.ToBase64String(sign);
                }
            }
            catch (Exception)
            {
                result = false;
                return null;
            }
        }

        public bool RSASign(string inFilePath, string outFilePath, string privateKey)
        {
            try
            {
                using (var rsa = CreateRsa(privateKey))
                using (var inFileStream = File.OpenRead(inFilePath))
                {
                    var sign = rsa.SignData(inFileStream, SignHash, SignPadding);
                    // File.OpenRead shares the file for reading only, so closing it first lets
                    // outFilePath be the same path as inFilePath.
                    inFileStream.Close();
                    // The signature is stored as base64 text, which RSAFileVerify trims and
                    // decodes.
                    File.WriteAllText(outFilePath, Convert.ToBase64String(sign));
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool RSAVerify(string content, string signStr, string publickKey)
        {
            try
            {
                using (var rsa = CreateRsa(publickKey))
                {
                    // A bad key, invalid base64 and a mismatch all give false here, so callers
                    // cannot tell them apart.
                    return rsa.VerifyData(Encoding.UTF8.GetBytes(content), Convert.FromBase64String(signStr), SignHash, SignPadding);
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool RSAFileVerify(string contentFilePath, string signFilePath, string publickKey)
        {
            try
            {
                // Trim drops surrounding whitespace, such as a trailing newline, before decoding.
                var sign = Convert.FromBase64String(File.ReadAllText(signFilePath).Trim());
                using (var rsa = CreateRsa(publickKey))
                using (var contentStream = File.OpenRead(contentFilePath))
                {
                    return rsa.VerifyData(contentStream, sign, SignHash, SignPadding);
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public string RsaEncrypt(string publicKey, string srcString, out bool result)
        {
            try
            {
                using (var rsa = CreateRsa(publicKey))
                using (var inStream = new MemoryStream(Encoding.UTF8.GetBytes(srcString)))
                using (var outStream = new MemoryStream())
                {
                    // An empty string gives no blocks, so the result is "" with result true.
                    Transform(rsa, true, inStream, outStream, null);
                    result = true;
                    return Convert.ToBase64String(outStream.ToArray());
                }
            }
            catch (Exception)
            {
                result = false;
                return null;
            }
        }

        public bool RsaEncrypt(string publicKey, string inFilePath, string outFilePath, Action<double> action)
        {
            return TransformFile(publicKey, inFilePath, outFilePath, action, true);
        }

        public string RsaDecrypt(string privateKey, string srcString, out bool result)
        {
            try
            {
                using (var rsa = CreateRsa(privateKey))
                using (var inStream = new MemoryStream(Convert.FromBase64String(srcString)))
                using (var outStream = new MemoryStream())
                {
                    Transform(rsa, false, inStream, outStream, null);
                    result = true;
                    // The blocks are joined before decoding, so a multi-byte character split
                    // across two blocks still decodes correctly.
                    return Encoding.UTF8.GetString(outStream.ToArray());
                }
            }
            catch (Exception)
            {
                result = false;
                return null;
            }
        }

        public bool RsaDecrypt(string privateKey, string inFilePath, string outFilePath, Action<double> action)
        {
            return TransformFile(privateKey, inFilePath, outFilePath, action, false);
        }

        private static RSA CreateRsa(string xmlKey)
        {
            var rsa = RSA.Create();
            try
            {
                // On an unreadable key string, the instance is disposed before the exception
                // reaches the caller's catch.
                rsa.FromXmlString(xmlKey);
                return rsa;
            }
            catch
            {
                rsa.Dispose();
                throw;
            }
        }

        private static bool TransformFile(string key, string inFilePath, string outFilePath, Action<double> action, bool encrypt)
        {
            try
            {
                using (var rsa = CreateRsa(key))
                using (var inFileStream = new FileStream(inFilePath, FileMode.Open, FileAccess.Read))
                using (var outFileStream = new FileStream(outFilePath, FileMode.Create, FileAccess.Write))
                {
                    Transform(rsa, encrypt, inFileStream, outFileStream, action);
                }
                return true;
            }
            catch (Exception)
            {
                // By now the using blocks have closed both streams, so the delete is not blocked;
                // any file at outFilePath is removed, and a failed call leaves no output behind.
                if (File.Exists(outFilePath))
                {
                    File.Delete(outFilePath);
                }
                return false;
            }
        }

        /// <summary>
        /// 分块读入，逐块加密或解密后写出：加密每块最多为密钥字节数减 42（OAEP-SHA1），
        /// 解密每块为密钥字节数，最后一块不满即为密文损坏
        /// </summary>
        private static void Transform(RSA rsa, bool encrypt, Stream inStream, Stream outStream, Action<double> action)
        {
            long totalBytes = inStream.Length;
            long bytesRead = 0;
            // With a 2048-bit key, the encryption block is 256 - 42 = 214 bytes and the decryption
            // block is 256 bytes. For example, 500 plaintext bytes are read as 214, 214 and 72 and
            // give three 256-byte blocks, 768 bytes in all.
            byte[] buffer = new byte[encrypt ? rsa.KeySize / 8 - 42 : rsa.KeySize / 8];
            int read;
            while ((read = EncriptCommon.ReadFully(inStream, buffer, 0, buffer.Length)) > 0)
            {
                // A full buffer is passed as is; a short last block is copied, because Encrypt and
                // Decrypt take the whole array.
                byte[] block = buffer;
                if (read < buffer.Length)
                {
                    block = new byte[read];
                    Array.Copy(buffer, block, read);
                }
                // A short last block during decryption makes Decrypt throw, and the callers' catch
                // turns that into false or null.
                byte[] output = encrypt ? rsa.Encrypt(block, EncryptionPadding) : rsa.Decrypt(block, EncryptionPadding);
                outStream.Write(output, 0, output.Length);
                bytesRead += read;
                // For 500 bytes the reports are about 42.8, 85.6 and 100; empty input never
                // reports, so there is no division by zero.
                action?.Invoke((double)bytesRead / totalBytes * 100d);
            }
        }
    }
}
