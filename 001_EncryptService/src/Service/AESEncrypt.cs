/*
 * Encrypts and decrypts strings and files with AES, using a key built from a password and a
 * 16-byte prefix that is both the IV and a format marker. The string methods turn text into UTF-8
 * bytes and pass them to the private byte Encript, which returns the prefix followed by the
 * ciphertext; the caller then Base64-encodes it. The string Descrypt methods split that prefix off
 * and refuse data whose prefix is not the expected key bytes. The file methods stream data in 128
 * KB blocks through a CryptoStream, write or check the same 16-byte prefix, and report progress as
 * a percentage. Decryption works only when the same overload family, password, key and length are
 * used on both sides.
 */
using Encrypt.Service.IService;
using Encrypt.Service.Utility;
using EncryptModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Encrypt.Service.Service
{
    /// <summary>
    /// The default key strings are instance fields, so every overload on one instance builds its
    /// prefix from the same values.
    /// </summary>
    public class AESEncrypt : IAESHelper
    {
        //16个字节
        private string defaultKey16 = "PLACEHOLDER_KEY1";

        //24个字节
        private string defaultKey24 = "PLACEHOLDER_KEY_24_CHARS";

        //32个字节
        private string defaultKey32 = "PLACEHOLDER_KEY_32_CHARACTERS_XX";

        /// <summary>
        /// Only DefaultSalt reads this field; no shown method uses the salt.
        /// </summary>
        private string defaultSalt = "PLACEHOLDER_SALT";
        public string DefaultSalt
        {
            // A blank field is replaced once by a 16-character random string and kept, so every
            // later read returns that same value.
            get
            {
                if (string.IsNullOrWhiteSpace(defaultSalt))
                {
                    defaultSalt = EncriptCommon.GetRandomStr(16);
                }
                return defaultSalt;
            }
        }
        //根据常数随机生成长度
        public string GetPassword(AESLength length)
        {
            AESKey key = new AESKey();
            // Maps AES128, AES192 and AES256 to key lengths of 16, 24 and 32 characters.
            switch (length)
            {
                case AESLength.AES128:
                    key = CreateAesKey(16);
                    break;
                case AESLength.AES192:
                    key = CreateAesKey(24);
                    break;
                case AESLength.AES256:
                    key = CreateAesKey(32);
                    break;
                default:
                    break;
            }
            return key.Key;
        }
        /// <summary>
        /// The Key has the requested length and the IV is always 16 random characters, whatever the
        /// key length.
        /// </summary>
        public static AESKey CreateAesKey(int length)
        {
            return new AESKey()
            {
                Key = EncriptCommon.GetRandomStr(length),
                IV = EncriptCommon.GetRandomStr(16),
            };
        }

        /// <summary>
        /// 使用默认的密钥
        /// </summary>
        /// <param name="data">数据</param>
        /// <param name="password">密码</param>
        /// <param name="result">结果</param>
        /// <returns>返回结果</returns>
        public string Encript(string data, string password, out bool result)
        {
            Check.Argument.IsNotEmpty(data, "data");
            byte[] bytesToBeEncrypted = Encoding.UTF8.GetBytes(data);
            // The default key bytes become the IV and the first 16 bytes of the output, and the
            // default Descrypt compares them on return.
            byte[] bytesDefaultKey = Encoding.UTF8.GetBytes(defaultKey16);
            // The length is fixed at 128 here, and the default string Descrypt relies on it by
            // using a 16-byte password buffer.
            byte[] bytes = Encript(bytesToBeEncrypted, password, bytesDefaultKey, out result, 128);
            if (bytes == null)
            {
                return null;
            }
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// 文件加密
        /// </summary>
        /// <param name="inFilePath">待加密的文件</param>
        /// <param name="outFilePath">加密后的文件</param>
        /// <param name="password">密码</param>
        /// <returns>返回值</returns>
        public bool Encript(string inFilePath, string outFilePath, string password, Action<double> func)
        {
            byte[] bytesDefaultKey = Encoding.UTF8.GetBytes(defaultKey16);
            return Encrypt(bytesDefaultKey, inFilePath, outFilePath, password, 128, func);
        }
        private bool Encrypt(byte[] IV, string inFilePath, string outFilePath, string password, int length, Action<double> action)
        {
            try
            {
                using (FileStream inFileStream = new FileStream(inFilePath, FileMode.Open, FileAccess.Read))
                {
                    using (FileStream outFileStream = new FileStream(outFilePath, FileMode.OpenOrCreate, FileAccess.Write))
                    {
                        // OpenOrCreate does not truncate an existing file, so without this step an
                        // older, longer file would leave stale bytes after the new ciphertext.
                        outFileStream.SetLength(0);
                        //定义缓存块
                        byte[] buffer = new byte[131072]; // 128*1024 = 128K
                        long bytesWritter = 0;
                        long totalBytes = inFileStream.Length;
                        int bytesRead = 0;
                        Aes aes = new AesCryptoServiceProvider();
                        // The password is padded with spaces and cut to the key size. For example,
                        // "abc" with a 16-byte key becomes "abc" plus 13 spaces. PadRight counts
                        // characters and UTF-8 gives at least one byte per character, so the copy
                        // always has enough bytes. A blank password leaves the array as it was
                        // allocated.
                        byte[] passwordBytes = new byte[EncryptHelper.GetKeyLength(length)];
                        if (!string.IsNullOrWhiteSpace(password))
                        {
                            Array.Copy(Encoding.UTF8.GetBytes(password.PadRight(passwordBytes.Length)), passwordBytes, passwordBytes.Length);
                        }
                        // The IV goes out unencrypted before the ciphertext, so the decrypting
                        // side can read the first 16 bytes and check them.
                        outFileStream.Write(IV, 0, IV.Length);
                        CryptoStream cryptoStream = new CryptoStream(outFileStream, aes.CreateEncryptor(passwordBytes, IV), CryptoStreamMode.Write);
                        // Progress is the share of input bytes consumed. For example, a
                        // 300000-byte file is read in chunks of 131072, 131072 and 37856 bytes,
                        // which report about 43.69, 87.38 and 100. An empty file skips the loop
                        // and reports nothing.
                        while (bytesWritter < totalBytes)
                        {
                            bytesRead = inFileStream.Read(buffer, 0, buffer.Length); // 读取字节至缓存块，并返回实际读取的字节
                            cryptoStream.Write(buffer, 0, bytesRead); // 将缓存块的数据写入输出流
                            bytesWritter += bytesRead;
                            action?.Invoke(((double)bytesWritter / totalBytes) * 100d);
                        }

                        // Closing the CryptoStream writes the final padded block, so it has to
                        // happen before the output stream is closed.
                        cryptoStream.Close();
                        inFileStream.Close();
                        outFileStream.Close();
                    }
                }
            }
            catch
            {
                // This catch runs after the using blocks have disposed both streams, so the
                // partial output file can be deleted; the caller then receives false.
                if (File.Exists(outFilePath))
                {
                    File.Delete(outFilePath);
                }
                return false;
            }
            return true;
        }
        public bool Encript(string inFilePath, string outFilePath, string password, string key, int length, Action<double> func)
        {
            byte[] bytesDefaultKey = Encoding.UTF8.GetBytes(defaultKey16);
            if (!string.IsNullOrWhiteSpace(key))
            {
                // The custom key is padded or cut to 16 bytes in the same way as the password. For
                // example, "k" becomes "k" plus 15 spaces, and a longer key keeps only its first
                // 16 bytes.
                Array.Copy(Encoding.UTF8.GetBytes(key.PadRight(bytesDefaultKey.Length)), bytesDefaultKey, bytesDefaultKey.Length);
            }
            return Encrypt(bytesDefaultKey, inFilePath, outFilePath, password, length, func);
        }
        /// <summary>
        /// Returns the IV followed by the ciphertext. Any exception raised inside the try sets
        /// result to false and returns null, and the public wrappers pass that null on.
        /// </summary>
        private byte[] Encript(byte[] data, string password, byte[] IV, out bool result, int length = 128)
        {
            try
            {
                // Setting result first gives the out parameter a value on the success path; the
                // catch overwrites it with false.
                result = true;
                Check.Argument.IsNotEmpty(data, "data");
                byte[] passwordBytes = new byte[EncryptHelper.GetKeyLength(length)];
                if (!string.IsNullOrWhiteSpace(password))
                {
                    Array.Copy(Encoding.UTF8.GetBytes(password.PadRight(passwordBytes.Length)), passwordBytes, passwordBytes.Length);
                }
                List<byte> resultBytes = new List<byte>();
                resultBytes.AddRange(IV);

                using (var aesAlg = Aes.Create())
                {
                    // EncriptCommon.CreateRijndael sets up aesAlg from the password bytes and
                    // length. The IV is assigned afterwards, so the supplied prefix always takes
                    // precedence.
                    SymmetricAlgorithm algorithm = EncriptCommon.CreateRijndael(passwordBytes, aesAlg, length);
                    algorithm.IV = IV;
                    using (MemoryStream encryptedStream = new MemoryStream())
                    {
                        using (CryptoStream csEncrypt = new CryptoStream(encryptedStream, algorithm.CreateEncryptor(), CryptoStreamMode.Write))
                        {
                            csEncrypt.Write(data, 0, data.Length);
                            // FlushFinalBlock must run before ToArray; otherwise the last padded
                            // block would be missing from the result.
                            csEncrypt.FlushFinalBlock();
                            resultBytes.AddRange(encryptedStream.ToArray());
                        }
                    }
                }

                return resultBytes.ToArray();
            }
            catch (Exception ex)
            {
                result = false;
                return null;
            }
        }

        /// <summary>
        /// 使用自定义密钥
        /// </summary>
        /// <param name="data">数据</param>
        /// <param name="password">密码</param>
        /// <param name="result">结果</param>
        /// <returns>返回结果</returns>
        public string Encript(string data, string password, string key, int length, out bool result)
        {
            // Unlike the default overload, this one does not check data before encoding it.
            byte[] bytesToBeEncrypted = Encoding.UTF8.GetBytes(data);
            byte[] bytesDefaultKey = Encoding.UTF8.GetBytes(defaultKey16);
            if (!string.IsNullOrWhiteSpace(key))
            {
                Array.Copy(Encoding.UTF8.GetBytes(key.PadRight(bytesDefaultKey.Length)), bytesDefaultKey, bytesDefaultKey.Length);
            }
            byte[] bytes = Encript(bytesToBeEncrypted, password, bytesDefaultKey, out result, length);
            if (bytes == null)
            {
                return null;
            }
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// 解密，采用默认的密钥
        /// </summary>
        /// <param name="data">数据</param>
        /// <param name="password">密码</param>
        /// <param name="result">结果</param>
        /// <returns>返回结果</returns>
        public string Descrypt(string data, string password, out bool result)
        {
            result = true;
            try
            {
                // Invalid Base64 throws here, and the catch turns that into a null return with
                // result false.
                byte[] arrayEncryptedData = Convert.FromBase64String(data);

                List<byte> listResultEncrypteData = new List<byte>();
                List<byte> IV = new List<byte>();
                // The first 16 bytes are the IV and the rest is ciphertext; a 48-byte input splits
                // into 16 and 32. Input shorter than 16 bytes yields a short IV, which fails the
                // marker check below.
                for (int i = 0; i < arrayEncryptedData.Length; i++)
                {
                    if (i < 16)
                    {
                        IV.Add(arrayEncryptedData[i]);
                        continue;
                    }
                    listResultEncrypteData.Add(arrayEncryptedData[i]);
                }

                // Fixed at 16 bytes to match the length of 128 used by the default Encript.
                byte[] passwordBytes = new byte[16];
                if (!string.IsNullOrWhiteSpace(password))
                {
                    Array.Copy(Encoding.UTF8.GetBytes(password.PadRight(passwordBytes.Length)), passwordBytes, passwordBytes.Length);
                }
                // Data whose prefix is not the default key bytes is rejected before any decryption
                // is attempted.
                if (!Encoding.UTF8.GetBytes(defaultKey16).SequenceEqual(IV))
                {
                    result = false;
                    return null;
                }

                HashAlgorithm hash = SHA256.Create();
                using (var aesAlg = Aes.Create())
                {
                    SymmetricAlgorithm algorithm = EncriptCommon.CreateRijndael(passwordBytes, aesAlg, 128);
                    algorithm.IV = IV.ToArray();
                    using (MemoryStream ms = new MemoryStream(listResultEncrypteData.ToArray()))
                    {
                        using (CryptoStream cs1 = new CryptoStream(ms, algorithm.CreateDecryptor(), CryptoStreamMode.Read))
                        {
                            using (CryptoStream cs2 = new CryptoStream(Stream.Null, hash, CryptoStreamMode.Write))
                            {
                                using (MemoryStream outStream = new MemoryStream())
                                {
                                    byte[] buffer = new byte[1024];
                                    int totalLength = 0;
                                    // Reads decrypted data in 1 KB chunks until Read returns 0.
                                    // Decryption exceptions raised here are caught and set result
                                    // to false.
                                    while ((totalLength = cs1.Read(buffer, 0, buffer.Length)) > 0)
                                    {
                                        outStream.Write(buffer, 0, totalLength);
                                    }
                                    listResultEncrypteData = outStream.ToArray().ToList();
                                }
                            }
                        }
                    }
                    return Encoding.UTF8.GetString(listResultEncrypteData.ToArray());
                }
            }
            catch (Exception ex)
            {
                result = false;
                return null;
            }
        }

        /// <summary>
        /// Mirrors the default file Encript: the expected prefix is the default key bytes and the
        /// length is 128.
        /// </summary>
        public bool Descrypt(string inFilePath, string outFilePath, string password, Action<double> func)
        {
            byte[] bytesDefaultKey = Encoding.UTF8.GetBytes(defaultKey16);
            return Descrypt(bytesDefaultKey, inFilePath, outFilePath, password, 128, func);
        }
        private bool Descrypt(byte[] IV, string inFilePath, string outFilePath, string password, int length, Action<double> action)
        {
            try
            {
                using (FileStream inFileStream = new FileStream(inFilePath, FileMode.Open, FileAccess.Read))
                {
                    using (FileStream outFileStream = new FileStream(outFilePath, FileMode.OpenOrCreate, FileAccess.Write))
                    {
                        // Truncates the output file for the same reason as in the file Encript.
                        outFileStream.SetLength(0);
                        //定义缓存块
                        byte[] buffer = new byte[131072]; // 128*1024 = 128K
                        long bytesWritter = 0;
                        long totalBytes = inFileStream.Length;

                        byte[] IVBytes = new byte[16];
                        // Consumes the 16-byte prefix so that the loop below starts at the
                        // ciphertext.
                        inFileStream.Read(IVBytes, 0, IVBytes.Length);
                        int bytesRead = 0;
                        Aes aes = new AesCryptoServiceProvider();
                        byte[] passwordBytes = new byte[EncryptHelper.GetKeyLength(length)];
                        if (!string.IsNullOrWhiteSpace(password))
                        {
                            Array.Copy(Encoding.UTF8.GetBytes(password.PadRight(passwordBytes.Length)), passwordBytes, passwordBytes.Length);
                        }
                        // A mismatch throws only to reach the catch, which deletes the output file
                        // and returns false.
                        if (!IV.SequenceEqual(IVBytes))
                        {
                            throw new Exception();
                        }
                        CryptoStream cryptoStream = new CryptoStream(outFileStream, aes.CreateDecryptor(passwordBytes, IV), CryptoStreamMode.Write);
                        // Only the bytes after the prefix are counted. For example, a file of 16 +
                        // 320 bytes is read in one chunk of 320 and reports 100.
                        while (bytesWritter < totalBytes - 16)
                        {
                            bytesRead = inFileStream.Read(buffer, 0, buffer.Length); // 读取字节至缓存块，并返回实际读取的字节
                            cryptoStream.Write(buffer, 0, bytesRead); // 将缓存块的数据写入输出流
                            bytesWritter += bytesRead;
                            action?.Invoke(((double)bytesWritter / (totalBytes - 16)) * 100d);
                        }

                        cryptoStream.Close();
                        inFileStream.Close();
                        outFileStream.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // The streams are already disposed at this point, so the partial plaintext file
                // can be removed.
                if (File.Exists(outFilePath))
                {
                    File.Delete(outFilePath);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// The key is turned into 16 bytes exactly as in the custom file Encript, so both sides
        /// produce the same expected prefix.
        /// </summary>
        public bool Descrypt(string inFilePath, string outFilePath, string password, string key, int length, Action<double> func)
        {
            byte[] bytesDefaultKey = Encoding.UTF8.GetBytes(defaultKey16);
            if (!string.IsNullOrWhiteSpace(key))
            {
                Array.Copy(Encoding.UTF8.GetBytes(key.PadRight(bytesDefaultKey.Length)), bytesDefaultKey, bytesDefaultKey.Length);
            }
            return Descrypt(bytesDefaultKey, inFilePath, outFilePath, password, length, func);
        }

        /// <summary>
        /// 解密，采用自定义的密钥
        /// </summary>
        /// <param name="data">数据</param>
        /// <param name="password">密码</param>
        /// <param name="result">结果</param>
        /// <returns>返回结果</returns>
        public string Descrypt(string data, string password, string key, int length, out bool result)
        {
            try
            {
                result = true;
                byte[] arrayEncryptedData = Convert.FromBase64String(data);

                List<byte> listResultEncrypteData = new List<byte>();
                List<byte> IV = new List<byte>();
                for (int i = 0; i < arrayEncryptedData.Length; i++)
                {
                    if (i < 16)
                    {
                        IV.Add(arrayEncryptedData[i]);
                        continue;
                    }
                    listResultEncrypteData.Add(arrayEncryptedData[i]);
                }

                // Unlike the default Descrypt, the password buffer here is sized for the requested
                // length, which must match the length given to Encript.
                byte[] passwordBytes = new byte[EncryptHelper.GetKeyLength(length)];
                if (!string.IsNullOrWhiteSpace(password))
                {
                    Array.Copy(Encoding.UTF8.GetBytes(password.PadRight(passwordBytes.Length)), passwordBytes, passwordBytes.Length);
                }
                // Rebuilds the prefix the custom Encript would have written from this key, then
                // compares it with the data's first 16 bytes.
                byte[] keyBytes = Encoding.UTF8.GetBytes(defaultKey16);
                if (!string.IsNullOrWhiteSpace(key))
                {
                    Array.Copy(Encoding.UTF8.GetBytes(key.PadRight(keyBytes.Length)), keyBytes, keyBytes.Length);
                }
                if (!keyBytes.SequenceEqual(IV.ToArray()))
                {
                    result = false;
                    return null;
                }
                HashAlgorithm hash = SHA256.Create();
                using (var aesAlg = Aes.Create())
                {
                    SymmetricAlgorithm algorithm = EncriptCommon.CreateRijndael(passwordBytes, aesAlg, length);
                    algorithm.IV = IV.ToArray();
                    using (MemoryStream ms = new MemoryStream(listResultEncrypteData.ToArray()))
                    {
                        using (CryptoStream cs1 = new CryptoStream(ms, algorithm.CreateDecryptor(), CryptoStreamMode.Read))
                        {
                            using (CryptoStream cs2 = new CryptoStream(Stream.Null, hash, CryptoStreamMode.Write))
                            {
                                using (MemoryStream outStream = new MemoryStream())
                                {
                                    byte[] buffer = new byte[1024];
                                    int totalLength = 0;
                                    while ((totalLength = cs1.Read(buffer, 0, buffer.Length)) > 0)
                                    {
                                        outStream.Write(buffer, 0, totalLength);
                                    }
                                    listResultEncrypteData = outStream.ToArray().ToList();
                                }
                            }
                        }
                    }
                    return Encoding.UTF8.GetString(listResultEncrypteData.ToArray());
                }
            }
            catch (Exception ex)
            {
                result = false;
                return null;
            }
        }
    }
}
