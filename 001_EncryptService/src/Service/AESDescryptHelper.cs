/*
 * Decrypts the string and file formats produced by the matching AES encryption helper. Decrypt and
 * FileDecrypt expect a 16-byte IV and a 16-byte salt in front of the ciphertext. They get their
 * algorithm from EncriptCommon.CreateRijndael using the password and that salt. RandomDecrypt and
 * RandomFileDecrypt instead use the password itself, padded to 32 bytes, as an AES-256 ECB key.
 * Both file methods decrypt a stream made of an 8-byte length, an 8-byte fixed tag, the data and a
 * 32-byte SHA-256 hash; they write the data out while hashing it and delete the output file before
 * rethrowing on any error.
 */
namespace Encrypt.Service.Service
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using Encrypt.Service.Utility;

    /// <summary>
    /// Aes解密
    /// </summary>
    public class AESDescryptHelper : IDecryptHelper
    {
        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="data">将要解密的密钥(待解密字符串)</param>
        /// <param name="password">解密密钥</param>
        /// <param name="result">解密结果</param>
        /// <returns>解密后的字符串</returns>
        public string Decrypt(string data, string password, out bool result)
        {
            result = true;
            // Base64 decoding happens outside the try block, so malformed Base64 throws rather
            // than setting result to false.
            byte[] cipherBytes = Convert.FromBase64String(data);
            List<byte> contents = new List<byte>();
            List<byte> ivBytes = new List<byte>();
            List<byte> salt = new List<byte>();
            // Splits the decoded bytes into the layout AESEncrypt writes: bytes 0–15 are the IV,
            // 16–31 the salt and the rest ciphertext. For an 80-byte input that is 16, 16 and 48
            // bytes; input of 32 bytes or fewer leaves contents empty.
            for (int index = 0; index < cipherBytes.Length; index++)
            {
                if (index < 16)
                {
                    ivBytes.Add(cipherBytes[index]);
                }
                else if (index >= 16 && index < 32)
                {
                    salt.Add(cipherBytes[index]);
                }
                else
                {
                    contents.Add(cipherBytes[index]);
                }
            }

            HashAlgorithm _hash = SHA256.Create();
            using (Aes rs = Aes.Create())
            {
                try
                {
                    // The stored salt goes back into CreateRijndael with the password, and the
                    // stored IV is then set on the result so the decryptor uses the same IV the
                    // encryptor did.
                    SymmetricAlgorithm algorithm = EncriptCommon.CreateRijndael(password, salt.ToArray(), rs);
                    algorithm.IV = ivBytes.ToArray();
                    using (MemoryStream ms = new MemoryStream(contents.ToArray()))
                    {
                        using (CryptoStream cs = new CryptoStream(ms, algorithm.CreateDecryptor(), CryptoStreamMode.Read))
                        {
                            using (CryptoStream _cryptostream = new CryptoStream(Stream.Null, _hash, CryptoStreamMode.Write))
                            {
                                using (MemoryStream output = new MemoryStream())
                                {
                                    byte[] buffer = new byte[1024];
                                    int read = 0;
                                    // Reads decrypted plaintext in 1024-byte pieces until the
                                    // decryptor reports end of stream; any exception thrown while
                                    // reading is caught below and sets result to false.
                                    while ((read = cs.Read(buffer, 0, buffer.Length)) > 0)
                                    {
                                        output.Write(buffer, 0, read);
                                    }

                                    // On success contents is replaced by the plaintext, which the
                                    // return below decodes as UTF-8.
                                    contents = output.ToArray().ToList();
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    result = false;
                }
                return Encoding.UTF8.GetString(contents.ToArray());
            }

        }

        /// <summary>
        /// 完全解密
        /// </summary>
        /// <param name="data"></param>
        /// <param name="password"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public string RandomDecrypt(string data, string password, out bool result)
        {
            result = true;
            Check.Argument.IsNotEmpty(data, "data");
            Check.Argument.IsNotEmpty(password, "password");
            // Passes 32 as both bounds of the password length check, the same check RandomEncript
            // makes.
            Check.Argument.IsNotOutOfRange(password.Length, 32, 32, "password");

            byte[] cipherBytes = Convert.FromBase64String(data);
            byte[] key = new byte[32];
            // PadRight guarantees at least 32 characters and therefore at least 32 UTF-8 bytes,
            // and only the first 32 bytes become the key. For example, "abc" becomes "abc"
            // followed by 29 spaces. Characters that encode to more than one byte push later
            // characters past the cut.
            Array.Copy(Encoding.UTF8.GetBytes(password.PadRight(key.Length)), key, key.Length);

            using (MemoryStream ms = new MemoryStream(cipherBytes))
            {
                using (Aes rs = Aes.Create())
                {
                    // ECB with PKCS7 takes no IV, so the ciphertext is the whole decoded Base64
                    // string with nothing stored in front of it.
                    rs.Mode = CipherMode.ECB;
                    rs.Padding = PaddingMode.PKCS7;
                    rs.KeySize = 256;
                    rs.Key = key;

                    using (CryptoStream cs = new CryptoStream(ms, rs.CreateDecryptor(), CryptoStreamMode.Read))
                    {
                        try
                        {
                            // Plaintext is never longer than the padded ciphertext, so a buffer of
                            // cipherBytes.Length is enough. The count returned by ReadFully limits
                            // decoding to the bytes actually produced.
                            byte[] plainText = new byte[cipherBytes.Length];
                            int decryptedCount = EncriptCommon.ReadFully(cs, plainText, 0, cipherBytes.Length);
                            return Encoding.UTF8.GetString(plainText, 0, decryptedCount);
                        }
                        catch (Exception)
                        {
                            // Failures while reading return null with result false. Failures in
                            // the argument checks or in Base64 decoding above throw instead.
                            result = false;
                            return null;
                        }

                    }
                }
            }
        }

        /// <summary>
        /// 解密文件
        /// </summary>
        /// <param name="inFilePath"></param>
        /// <param name="outFilePath"></param>
        /// <param name="password"></param>
        public void FileDecrypt(string inFilePath, string outFilePath, string password)
        {
            // File.Create truncates any existing file at outFilePath before decryption starts; the
            // catch below deletes it again if decryption fails.
            using (FileStream fsInput = File.OpenRead(inFilePath), fsOutput = File.Create(outFilePath))
            {
                long fileLength = fsInput.Length;
                byte[] buffer = new byte[131072];
                int read = -1;
                int _read = 0;
                int offset = 0;//偏移量
                byte[] ivBytes = new byte[16];
                // The IV and salt are read off the front so that fsInput sits at byte 32 when the
                // CryptoStream below starts reading; the decryptor must see only the encrypted
                // part.
                fsInput.Read(ivBytes, 0, 16);
                byte[] salt = new byte[16];
                fsInput.Read(salt, 0, 16);
                offset = 32;

                long fileLength_ = -1;
                HashAlgorithm _hash = SHA256.Create();
                using (Aes rs = Aes.Create())
                {
                    try
                    {
                        // Same key setup as FileEncript: the password and stored salt go to
                        // CreateRijndael, and then the stored IV is applied.
                        SymmetricAlgorithm algorithm = EncriptCommon.CreateRijndael(password, salt, rs);
                        algorithm.IV = ivBytes;
                        using (CryptoStream cryptoStream = new CryptoStream(fsInput, algorithm.CreateDecryptor(), CryptoStreamMode.Read))
                        {
                            // A CryptoStream over Stream.Null with the SHA-256 transform discards
                            // its output but hashes every byte written to it. This computes the
                            // hash of the decrypted data without keeping a copy of it.
                            using (CryptoStream _cryptostream = new CryptoStream(Stream.Null, _hash, CryptoStreamMode.Write))
                            {
                                BinaryReader br = new BinaryReader(cryptoStream);
                                // The decrypted stream begins with the plaintext length as an
                                // Int64 and the fixed tag written by FileEncript. A tag mismatch,
                                // as a wrong password usually causes, aborts before any data is
                                // written.
                                fileLength_ = br.ReadInt64();
                                ulong tag = br.ReadUInt64();
                                if (18158797384510146255UL != tag)
                                {
                                    throw new CryptoHelpException("文件被破坏");
                                }
                                // Data is read as whole 131072-byte chunks plus a remainder, so
                                // reading stops exactly where the trailing hash begins. A
                                // 300000-byte file gives 2 chunks of 131072 and a remainder of
                                // 37856.
                                long end_index = fileLength_ / 131072;
                                long remain = fileLength_ % 131072;
                                for (int i = 0; i < end_index; i++)
                                {
                                    read = EncriptCommon.ReadFully(cryptoStream, buffer, 0, buffer.Length);//循环读取加密后的内容，解密写出
                                    fsOutput.Write(buffer, 0, read);
                                    _cryptostream.Write(buffer, 0, read);
                                    offset += read;
                                    _read += read;
                                }

                                if (remain > 0)
                                {
                                    read = EncriptCommon.ReadFully(cryptoStream, buffer, 0, (int)remain);//循环读取加密后的内容，解密写出
                                    fsOutput.Write(buffer, 0, read);
                                    _cryptostream.Write(buffer, 0, read);
                                    offset += read;
                                    _read += read;
                                }

                                // Closing the hash stream finalizes SHA-256 so that _hash.Hash can
                                // be read below; reading the hash before this point would throw.
                                _cryptostream.Flush();
                                _cryptostream.Close();
                                // The output is closed before the stored hash is checked; on a
                                // mismatch the catch still deletes it.
                                fsOutput.Flush();
                                fsOutput.Close();

                                byte[] _hashValue = _hash.Hash;//本文的Hash;
                                byte[] fileHashValue = new byte[_hash.HashSize / 8];
                                // The bytes after the data are the encrypted SHA-256 of the
                                // plaintext written by FileEncript. A short read or any differing
                                // byte is reported as a damaged file.
                                read = EncriptCommon.ReadFully(cryptoStream, fileHashValue, 0, fileHashValue.Length);
                                if (fileHashValue.Length != read || !EncriptCommon.CheckByteArrays(fileHashValue, _hashValue))
                                {
                                    throw new CryptoHelpException("文件被破坏");
                                }
                            }
                        }

                        // Also rejects a stored length that the data actually read does not reach.
                        if (_read != fileLength_)
                        {
                            throw new CryptoHelpException("文件大小不匹配");
                        }
                    }
                    catch (Exception)
                    {
                        // Every failure, including the checks above, closes and deletes the
                        // partial output and rethrows the original exception.
                        fsOutput.Close();
                        File.Delete(outFilePath);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// 使用内部秘钥完全解密文件
        /// </summary>
        /// <param name="inFilePath"></param>
        /// <param name="outFilePath"></param>
        /// <param name="password"></param>
        public void RandomFileDecrypt(string inFilePath, string outFilePath, string password)
        {
            using (FileStream fsInput = File.OpenRead(inFilePath), fsOutput = File.Create(outFilePath))
            {
                long fileLength = fsInput.Length;
                byte[] buffer = new byte[131072];
                int read = -1;
                int _read = 0;
                int offset = 0;//偏移量
                offset = 32;

                long fileLength_ = -1;
                HashAlgorithm _hash = SHA256.Create();
                using (Aes rs = Aes.Create())
                {
                    try
                    {
                        byte[] key = new byte[32];
                        // The key is built from the padded password exactly as in RandomDecrypt,
                        // taking the first 32 UTF-8 bytes.
                        Array.Copy(Encoding.UTF8.GetBytes(password.PadRight(key.Length)), key, key.Length);
                        // The 32-byte header written by RandomFileEncript holds random bytes that
                        // play no part in decryption. It is read only to move fsInput past it.
                        byte[] header = new byte[key.Length];
                        fsInput.Read(header, 0, header.Length);

                        // ECB takes no IV, so nothing else is read from the file before the
                        // CryptoStream takes over at byte 32.
                        rs.Mode = CipherMode.ECB;
                        rs.Padding = PaddingMode.PKCS7;
                        rs.KeySize = 256;
                        rs.Key = key;

                        using (CryptoStream cryptoStream = new CryptoStream(fsInput, rs.CreateDecryptor(), CryptoStreamMode.Read))
                        {
                            using (CryptoStream _cryptostream = new CryptoStream(Stream.Null, _hash, CryptoStreamMode.Write))
                            {
                                // From here the layout and checks match FileDecrypt: the length,
                                // the tag, the chunked data with a running SHA-256, and then the
                                // stored hash.
                                BinaryReader br = new BinaryReader(cryptoStream);
                                fileLength_ = br.ReadInt64();
                                ulong tag = br.ReadUInt64();
                                if (18158797384510146255UL != tag)
                                {
                                    throw new CryptoHelpException("文件被破坏");
                                }

                                long end_index = fileLength_ / 131072;
                                long remain = fileLength_ % 131072;
                                for (int i = 0; i < end_index; i++)
                                {
                                    read = EncriptCommon.ReadFully(cryptoStream, buffer, 0, buffer.Length);//循环读取加密后的内容，解密写出
                                    fsOutput.Write(buffer, 0, read);
                                    _cryptostream.Write(buffer, 0, read);
                                    offset += read;
                                    _read += read;
                                }

                                if (remain > 0)
                                {
                                    read = EncriptCommon.ReadFully(cryptoStream, buffer, 0, (int)remain);//循环读取加密后的内容，解密写出
                                    fsOutput.Write(buffer, 0, read);
                                    _cryptostream.Write(buffer, 0, read);
                                    offset += read;
                                    _read += read;
                                }

                                _cryptostream.Flush();
                                _cryptostream.Close();
                                fsOutput.Flush();
                                fsOutput.Close();

                                byte[] _hashValue = _hash.Hash;//本文的Hash;
                                byte[] fileHashValue = new byte[_hash.HashSize / 8];
                                read = EncriptCommon.ReadFully(cryptoStream, fileHashValue, 0, fileHashValue.Length);
                                if (fileHashValue.Length != read || !EncriptCommon.CheckByteArrays(fileHashValue, _hashValue))
                                {
                                    throw new CryptoHelpException("文件被破坏");
                                }
                            }
                        }

                        if (_read != fileLength_)
                        {
                            throw new CryptoHelpException("文件大小不匹配");
                        }
                    }
                    catch (Exception)
                    {
                        // Deletes the partial output and rethrows, as FileDecrypt does.
                        fsOutput.Close();
                        File.Delete(outFilePath);
                        throw;
                    }
                }
            }
        }
    }
}
