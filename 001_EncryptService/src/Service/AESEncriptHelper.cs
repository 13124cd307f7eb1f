/*
 * Encrypts strings and files with AES in the formats that AESDescryptHelper reads back. Encript
 * and FileEncript draw a random 16-byte IV and a random 16-byte salt, store them in front of the
 * output, and get their algorithm from EncriptCommon.CreateRijndael with the password and salt.
 * RandomEncript and RandomFileEncript use the password, padded to 32 bytes, directly as an AES-256
 * ECB key. The file methods encrypt an 8-byte length, a fixed 8-byte tag, the file data and a
 * SHA-256 hash of that data as one stream, and they delete the output before rethrowing on error.
 */
namespace Encrypt.Service.Service
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;
    using Encrypt.Service.Utility;

    /// <summary>
    /// Aes加密
    /// </summary>
    public class AESEncriptHelper : IEncryptHelper
    {
        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="data">将要加密的字符串</param>
        /// <param name="password">加密密钥</param>
        /// <returns>加密结果</returns>
        public string Encript(string data, string password)
        {
            // Empty input is rejected here. A null from AESEncrypt means encryption failed, and it
            // is passed on as null rather than as Base64.
            Check.Argument.IsNotEmpty(data, "data");
            var clearBytes = Encoding.UTF8.GetBytes(data);
            var encrypted = this.AESEncrypt(clearBytes, password);
            return encrypted == null ? null : Convert.ToBase64String(encrypted);
        }

        /// <summary>
        /// Aes加密
        /// </summary>
        /// <param name="data"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        private byte[] AESEncrypt(byte[] data, string password)
        {
            Check.Argument.IsNotEmpty(data, "data");

            var resultBytes = new List<byte>();
            // The output layout is IV (16 bytes), salt (16 bytes), then ciphertext, which Decrypt
            // splits at offsets 16 and 32. A fresh random IV and salt on each call make repeated
            // encryptions of the same text differ.
            var ivBytes = EncriptCommon.GenerateRandomBytes(16);
            var salt = EncriptCommon.GenerateRandomBytes(16);
            resultBytes.AddRange(ivBytes);
            resultBytes.AddRange(salt);
            using (Aes rs = Aes.Create())
            {
                try
                {
                    SymmetricAlgorithm algorithm = EncriptCommon.CreateRijndael(password, salt, rs);
                    // The IV is set after CreateRijndael returns, so the random IV just stored in
                    // resultBytes is the one actually used.
                    algorithm.IV = ivBytes;
                    using (MemoryStream ms = new MemoryStream())
                    {
                        using (CryptoStream cs = new CryptoStream(ms, algorithm.CreateEncryptor(), CryptoStreamMode.Write))
                        {
                            cs.Write(data, 0, data.Length);
                            // FlushFinalBlock writes the last block into ms before ms.ToArray is
                            // read; without it the final bytes would be missing from the result.
                            cs.FlushFinalBlock();
                            resultBytes.AddRange(ms.ToArray());
                        }
                    }
                }
                catch
                {
                    // Any failure yields null, which Encript returns to its caller.
                    resultBytes = null;
                }

                return resultBytes?.ToArray();
            }
        }

        /// <summary>
        /// 只使用内部秘钥
        /// </summary>
        /// <param name="data"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public string RandomEncript(string data, string password)
        {
            Check.Argument.IsNotEmpty(data, "data");
            Check.Argument.IsNotEmpty(password, "password");
            // Same length check as RandomDecrypt, with 32 as both bounds.
            Check.Argument.IsNotOutOfRange(password.Length, 32, 32, "password");

            using (MemoryStream ms = new MemoryStream())
            {
                using (Aes rs = Aes.Create())
                {
                    byte[] clearBytes = Encoding.UTF8.GetBytes(data);
                    byte[] key = new byte[32];
                    // Key bytes come from the space-padded password exactly as in RandomDecrypt,
                    // and both sides must keep this derivation identical.
                    Array.Copy(Encoding.UTF8.GetBytes(password.PadRight(key.Length)), key, key.Length);

                    // With ECB and PKCS7 the output carries no IV and is the plaintext rounded up
                    // to the next multiple of 16 bytes. Five bytes give 16 bytes and 24 Base64
                    // characters; 16 bytes give 32 bytes, because a full padding block is added.
                    rs.Mode = CipherMode.ECB;
                    rs.Padding = PaddingMode.PKCS7;
                    rs.KeySize = 256;
                    rs.Key = key;

                    using (CryptoStream cs = new CryptoStream(ms, rs.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        try
                        {
                            cs.Write(clearBytes, 0, clearBytes.Length);
                            cs.FlushFinalBlock();
                            return Convert.ToBase64String(ms.ToArray());
                        }
                        catch (Exception)
                        {
                            // Encryption failures return null; failures in the argument checks
                            // above throw instead.
                            return null;
                        }

                    }
                }
            }
        }

        /// <summary>
        /// 加密文件（iv 16 bytes + passwordsalt 16 bytes + CryptoStreamData(length 8 bytes + tag 8 bytes + data + hash 32 bytes)）
        /// </summary>
        /// <param name="inFilePath"></param>
        /// <param name="outFilePath"></param>
        /// <param name="password"></param>
        public void FileEncript(string inFilePath, string outFilePath, string password)
        {
            // The output is created before encryption starts, and the catch deletes it if anything
            // fails.
            using (FileStream fsInput = File.OpenRead(inFilePath), fsOutput = File.Create(outFilePath))
            {
                long fileLength = fsInput.Length;
                byte[] buffer = new byte[131072];
                int read = -1;
                int _read = 0;//读取总量
                byte[] ivBytes = EncriptCommon.GenerateRandomBytes(16);
                byte[] salt = EncriptCommon.GenerateRandomBytes(16);
                // The IV and salt are written unencrypted at the start so that FileDecrypt can
                // read them back before decrypting from byte 32.
                fsOutput.Write(ivBytes, 0, ivBytes.Length);
                fsOutput.Write(salt, 0, salt.Length);

                HashAlgorithm _hash = SHA256.Create();
                using (Aes rs = Aes.Create())
                {
                    try
                    {
                        SymmetricAlgorithm algorithm = EncriptCommon.CreateRijndael(password, salt, rs);
                        algorithm.IV = ivBytes;
                        // Everything written through cryptoStream is encrypted into fsOutput after
                        // the 32 unencrypted bytes.
                        using (CryptoStream cryptoStream = new CryptoStream(fsOutput, algorithm.CreateEncryptor(), CryptoStreamMode.Write))
                        {
                            // Writing to this stream feeds SHA-256 and discards the output, so it
                            // hashes exactly the file data bytes and not the length or the tag.
                            using (CryptoStream _cryptostream = new CryptoStream(Stream.Null, _hash, CryptoStreamMode.Write))
                            {
                                var bw = new BinaryWriter(cryptoStream);
                                // fileLength is taken before reading. FileDecrypt relies on it to
                                // know where the data ends and the hash begins, and it rejects the
                                // file if the data it reads does not match this count.
                                bw.Write(fileLength); //写入文件数据字节数
                                bw.Write(18158797384510146255UL);//写入分割字节

                                while ((read = fsInput.Read(buffer, 0, buffer.Length)) != 0)
                                {
                                    cryptoStream.Write(buffer, 0, read);
                                    _cryptostream.Write(buffer, 0, read);
                                    _read += read;
                                }

                                // Closing finalizes the hash so that _hash.Hash is available; this
                                // must happen before the hash is written.
                                _cryptostream.Flush();
                                _cryptostream.Close();
                                byte[] hashValue = _hash.Hash;
                                // The 32-byte hash is encrypted after the data. Closing
                                // cryptoStream then flushes the final block and also closes
                                // fsOutput.
                                cryptoStream.Write(hashValue, 0, hashValue.Length);
                                cryptoStream.Flush();
                                cryptoStream.Close();
                            }
                        }
                    }
                    catch
                    {
                        // Deletes the partial output and rethrows the original exception.
                        fsOutput.Close();
                        File.Delete(outFilePath);
                        throw;
                    }

                }
            }
        }

        /// <summary>
        /// 加密文件（header 32 bytes + CryptoStreamData(length 8 bytes + tag 8 bytes + data + hash 32 bytes)）
        /// </summary>
        /// <param name="inFilePath"></param>
        /// <param name="outFilePath"></param>
        /// <param name="password"></param>
        public void RandomFileEncript(string inFilePath, string outFilePath, string password)
        {
            using (FileStream fsInput = File.OpenRead(inFilePath), fsOutput = File.Create(outFilePath))
            {
                long fileLength = fsInput.Length;
                byte[] buffer = new byte[131072];
                int read = -1;
                int _read = 0;//读取总量

                HashAlgorithm _hash = SHA256.Create();
                using (Aes rs = Aes.Create())
                {
                    try
                    {
                        byte[] key = new byte[32];
                        // The key is the first 32 UTF-8 bytes of the password padded with spaces,
                        // the same derivation RandomFileDecrypt uses.
                        Array.Copy(Encoding.UTF8.GetBytes(password.PadRight(key.Length)), key, key.Length);
                        // The header is random bytes that feed neither the key nor the cipher;
                        // RandomFileDecrypt only reads past them. Its size follows key.Length, so
                        // both sides use 32 bytes.
                        byte[] header = EncriptCommon.GenerateRandomBytes(key.Length);
                        fsOutput.Write(header, 0, header.Length);

                        // ECB takes no IV, so the header is the only data stored unencrypted.
                        rs.Mode = CipherMode.ECB;
                        rs.Padding = PaddingMode.PKCS7;
                        rs.KeySize = 256;
                        rs.Key = key;

                        using (CryptoStream cryptoStream = new CryptoStream(fsOutput, rs.CreateEncryptor(), CryptoStreamMode.Write))
                        {
                            using (CryptoStream _cryptostream = new CryptoStream(Stream.Null, _hash, CryptoStreamMode.Write))
                            {
                                // The rest of the stream matches FileEncript: the length, the tag,
                                // the data with a running SHA-256, and the encrypted hash at the
                                // end.
                                var bw = new BinaryWriter(cryptoStream);
                                bw.Write(fileLength); //写入文件数据字节数
                                bw.Write(18158797384510146255UL);//写入分割字节
                                while ((read = fsInput.Read(buffer, 0, buffer.Length)) != 0)
                                {
                                    cryptoStream.Write(buffer, 0, read);
                                    _cryptostream.Write(buffer, 0, read);
                                    _read += read;
                                }
                                _cryptostream.Flush();
                                _cryptostream.Close();
                                byte[] hashValue = _hash.Hash;
                                cryptoStream.Write(hashValue, 0, hashValue.Length);
                                cryptoStream.Flush();
                                cryptoStream.Close();
                            }
                        }
                    }
                    catch
                    {
                        // Deletes the partial output and rethrows, as FileEncript does.
                        fsOutput.Close();
                        File.Delete(outFilePath);
                        throw;
                    }

                }
            }
        }
    }
}
