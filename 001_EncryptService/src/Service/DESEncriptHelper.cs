/*
 * Encrypts strings and files with Triple DES in two formats. Encript and FileEncript write a
 * random 8-byte IV and an 8-byte salt in the clear, and the key comes from
 * EncriptCommon.CreateRijndael using the password and that salt. RandomEncript and
 * RandomFileEncript use ECB mode, with the key taken from the first 24 bytes of the padded
 * password. Both file methods encrypt the same payload: the original length, a fixed 64-bit value,
 * the file contents, and a SHA-256 hash of those contents. On failure they delete the partial
 * output file and rethrow.
 */
using Encrypt.Service.Utility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Encrypt.Service.Service
{
    /// <summary>
    /// 3DES加密解密方法
    /// </summary>
    public class DESEncriptHelper : IEncryptHelper
    {
        /// <summary>
        /// DES加密，使用默认的随机数
        /// </summary>
        /// <param name="data">数据</param>
        /// <param name="password">密钥</param>
        /// <returns>返回加密后的结果</returns>
        public string Encript(string data, string password)
        {
            // The same data check is repeated in DESEncrypt.
            Check.Argument.IsNotEmpty(data, "data");
            byte[] bytesToBeEncrypted = Encoding.UTF8.GetBytes(data);
            // DESEncrypt returns null on failure, and that null is passed on instead of a Base64
            // string.
            byte[] bytes = DESEncrypt(bytesToBeEncrypted, password);
            if (bytes == null)
            {
                return null;
            }
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// 加密字节数据
        /// </summary>
        /// <returns>加密后的结果</returns>
        private byte[] DESEncrypt(byte[] data, string password)
        {
            Check.Argument.IsNotEmpty(data, "data");
            List<byte> resultBytes = new List<byte>();
            // A fresh IV and salt are generated on each call, so encrypting the same input twice
            // gives different output. Both are kept in the clear as the first 16 bytes of the
            // result.
            byte[] iv = EncriptCommon.GenerateRandomBytes(8);
            byte[] salt = EncriptCommon.GenerateRandomBytes(8);
            resultBytes.AddRange(iv);
            resultBytes.AddRange(salt);

            using (TripleDES des = TripleDES.Create())
            {
                try
                {
                    // The salt goes to EncriptCommon.CreateRijndael together with the password,
                    // and the random IV is set afterwards, overriding any IV the helper chose.
                    SymmetricAlgorithm algorithm = EncriptCommon.CreateRijndael(password, salt, des);
                    algorithm.IV = iv;
                    using (MemoryStream encryptedStream = new MemoryStream())
                    {
                        using (CryptoStream csEncrypt = new CryptoStream(encryptedStream, algorithm.CreateEncryptor(), CryptoStreamMode.Write))
                        {
                            csEncrypt.Write(data, 0, data.Length);
                            // The final block must be flushed before ToArray; otherwise the padded
                            // tail of the ciphertext would be lost.
                            csEncrypt.FlushFinalBlock();
                            resultBytes.AddRange(encryptedStream.ToArray());
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from key setup or encryption makes the method return null.
                    resultBytes = null;
                }
                return resultBytes?.ToArray();
            }
        }

        /// <summary>
        /// ECB模式加密，密钥长度为32位
        /// </summary>
        /// <param name="data">数据</param>
        /// <param name="password">密钥</param>
        /// <returns>返回加密后的数据</returns>
        public string RandomEncript(string data, string password)
        {
            Check.Argument.IsNotEmpty(data, "data");
            Check.Argument.IsNotEmpty(password, "password");
            // Checks the password length against the bounds 32 and 32.
            Check.Argument.IsNotOutOfRange(password.Length, 32, 32, "password");
            using (MemoryStream encryptedStream = new MemoryStream())
            {
                using (TripleDES des = TripleDES.Create())
                {
                    byte[] bytesToBeEncrypted = Encoding.UTF8.GetBytes(data);
                    // Only the first 24 bytes of the UTF-8 password become the key, so with a
                    // 32-character ASCII password the last 8 characters have no effect.
                    byte[] passwordBytes = new byte[24];
                    Array.Copy(Encoding.UTF8.GetBytes(password.PadRight(passwordBytes.Length)), passwordBytes, passwordBytes.Length);
                    // ECB uses no IV, so the same data and password always give the same Base64
                    // output.
                    des.Mode = CipherMode.ECB;
                    des.Padding = PaddingMode.PKCS7;
                    // The key is set outside the try, so an exception from this assignment reaches
                    // the caller instead of returning null.
                    des.Key = passwordBytes;
                    using (CryptoStream csEncrypt = new CryptoStream(encryptedStream, des.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        try
                        {
                            csEncrypt.Write(bytesToBeEncrypted, 0, bytesToBeEncrypted.Length);
                            csEncrypt.FlushFinalBlock();
                            return Convert.ToBase64String(encryptedStream.ToArray());
                        }
                        catch (Exception ex)
                        {
                            return null;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// 文件加密
        /// </summary>
        /// <param name="inFilePath">需要加密的文件</param>
        /// <param name="outFilePath">加密后的文件</param>
        /// <param name="password">密钥</param>
        public void FileEncript(string inFilePath, string outFilePath, string password)
        {
            using (FileStream fsRead = File.OpenRead(inFilePath))
            {
                using (FileStream fsWrite = File.Create(outFilePath))
                {
                    long length = fsRead.Length; //文件长度
                    byte[] buffer = new byte[131072]; // 128*1024 = 128K
                    int r = -1;
                    int totalLength = 0;
                    byte[] iv = EncriptCommon.GenerateRandomBytes(8);
                    byte[] salt = EncriptCommon.GenerateRandomBytes(8);
                    // IV and salt are written unencrypted at the start of the file, before the
                    // ciphertext.
                    fsWrite.Write(iv, 0, iv.Length);
                    fsWrite.Write(salt, 0, salt.Length);
                    // The hash is computed over the plaintext contents; its CryptoStream writes to
                    // Stream.Null, so only the digest is kept.
                    HashAlgorithm hash = SHA256.Create();
                    using (TripleDES des = TripleDES.Create())
                    {
                        try
                        {
                            SymmetricAlgorithm algorithm = EncriptCommon.CreateRijndael(password, salt, des);
                            algorithm.IV = iv;
                            using (CryptoStream cryptoStream = new CryptoStream(fsWrite, algorithm.CreateEncryptor(), CryptoStreamMode.Write))
                            {
                                using (CryptoStream cs1 = new CryptoStream(Stream.Null, hash, CryptoStreamMode.Write))
                                {
                                    BinaryWriter bw = new BinaryWriter(cryptoStream);
                                    // Inside the ciphertext, the original length (8 bytes) and the
                                    // fixed 64-bit value come first, ahead of the contents.
                                    bw.Write(length);
                                    bw.Write(18158797384510146255ul);

                                    while ((r = fsRead.Read(buffer, 0, buffer.Length)) != 0)
                                    {
                                        cryptoStream.Write(buffer, 0, r); // 将缓存块的数据写入输出流
                                        cs1.Write(buffer, 0, r);
                                        totalLength += r;
                                    }
                                    // Closing the hashing stream finalizes the digest, which must
                                    // happen before hash.Hash is read.
                                    cs1.Flush();
                                    cs1.Close();
                                    byte[] hashBytes = hash.Hash;
                                    // The 32-byte SHA-256 digest is encrypted after the contents,
                                    // at the end of the payload.
                                    cryptoStream.Write(hashBytes, 0, hashBytes.Length);
                                    cryptoStream.Flush();
                                    cryptoStream.Close();
                                }
                            }
                            return;
                        }
                        catch
                        {
                            // The output stream is closed first so that the file can be deleted,
                            // and the exception is then rethrown to the caller.
                            fsWrite.Close();
                            File.Delete(outFilePath);
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Produces the same payload as FileEncript, but uses ECB with a key taken from the
        /// password, and writes 24 random bytes as the header instead of an IV and salt.
        /// </summary>
        public void RandomFileEncript(string inFilePath, string outFilePath, string password)
        {
            using (FileStream fsRead = File.OpenRead(inFilePath))
            {
                using (FileStream fsWrite = File.Create(outFilePath))
                {
                    long length = fsRead.Length; //文件长度
                    byte[] buffer = new byte[131072]; // 128*1024 = 128K
                    int r = -1;
                    int totalLength = 0;
                    HashAlgorithm hash = SHA256.Create();
                    using (TripleDES des = TripleDES.Create())
                    {
                        try
                        {
                            byte[] passwordBytes = new byte[24];
                            // A null password throws inside the try, so the output file is deleted
                            // before the exception is rethrown.
                            Array.Copy(Encoding.UTF8.GetBytes(password.PadRight(passwordBytes.Length)), passwordBytes, passwordBytes.Length);
                            // The header takes its size from the key buffer and is written in the
                            // clear; the cipher setup below does not use it.
                            byte[] header = EncriptCommon.GenerateRandomBytes(passwordBytes.Length);
                            fsWrite.Write(header, 0, header.Length);
                            des.Mode = CipherMode.ECB;
                            des.Padding = PaddingMode.PKCS7;
                            des.Key = passwordBytes;
                            using (CryptoStream cryptoStream = new CryptoStream(fsWrite, des.CreateEncryptor(), CryptoStreamMode.Write))
                            {
                                using (CryptoStream cs1 = new CryptoStream(Stream.Null, hash, CryptoStreamMode.Write))
                                {
                                    BinaryWriter bw = new BinaryWriter(cryptoStream);
                                    bw.Write(length);
                                    bw.Write(18158797384510146255ul);

                                    while ((r = fsRead.Read(buffer, 0, buffer.Length)) != 0)
                                    {
                                        cryptoStream.Write(buffer, 0, r); // 将缓存块的数据写入输出流
                                        cs1.Write(buffer, 0, r);
                                        totalLength += r;
                                    }
                                    cs1.Flush();
                                    cs1.Close();
                                    byte[] hashBytes = hash.Hash;
                                    cryptoStream.Write(hashBytes, 0, hashBytes.Length);
                                    cryptoStream.Flush();
                                    cryptoStream.Close();
                                }
                            }
                            return;
                        }
                        catch
                        {
                            // As in FileEncript, the stream is closed before deletion and the
                            // exception is rethrown.
                            fsWrite.Close();
                            File.Delete(outFilePath);
                            throw;
                        }
                    }
                }
            }
        }
    }
}
