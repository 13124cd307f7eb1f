/*
 * Encrypts and decrypts strings and files with DES, deriving the 8-byte key and IV from optional
 * strings that fall back to built-in defaults. String encryption returns Base64 of the IV, eight
 * random bytes and the ciphertext. String decryption checks that the leading eight bytes equal the
 * expected IV and then decrypts from offset 16. File encryption writes the IV in the clear ahead
 * of CBC ciphertext and reports progress as a percentage, and file decryption checks that IV
 * header first. String methods signal failure with a null return and a false out flag, while file
 * methods return false and delete the output file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using Encrypt.Service.Utility;
using Encrypt.Service.IService;

namespace Encrypt.Service.Service
{
    /// <summary>
    /// Holds only the two default strings, so instances share no mutable state. Every key and IV
    /// derivation starts from their eight UTF-8 bytes, which fixes the key and IV length at 8.
    /// </summary>
    public class DESEncrypt : IDESHelper
    {
        readonly string DefaultIv = "l1QJCika";
        readonly string DefaultbKey = "l1QJCika";

        /// <summary>
        /// 生成一个DES安全密钥
        /// </summary>
        /// <param name="length"></param>
        /// <returns></returns>
        public string CreateDesKey(int length)
        {
            return EncriptCommon.GetRandomStr(length);
        }

        /// <summary>
        /// des加密 标准字符串加密
        /// </summary>
        /// <param name="data">待加密的字符</param>
        /// <returns>返回加密的字符</returns>
        public string DesEncrypt(string data,string password,out bool result)
        {
            // data must not be null: Encoding.UTF8.GetBytes would throw ArgumentNullException
            // outside any try, and that error reaches the caller.
            byte[] byteData = Encoding.UTF8.GetBytes(data);
            byte[] iv = Encoding.UTF8.GetBytes(DefaultIv);
            byte[] key = Encoding.UTF8.GetBytes(DefaultbKey);
            if (!String.IsNullOrWhiteSpace(password))
            {
                // A non-blank password replaces the default key with the first 8 UTF-8 bytes of
                // the password padded with spaces to 8 characters. For example, "abc" gives "abc"
                // plus five spaces, and "abcdefghij" gives "abcdefgh". A blank or null password
                // keeps the default key.
                Array.Copy(Encoding.UTF8.GetBytes(password.PadRight(key.Length)), key, key.Length);
            }
            var arrBytes = DesEncrypt(byteData, key, iv, out result);
            // A null array means the private overload caught an exception and has already set
            // result to false.
            if (arrBytes == null)
            {
                return null;
            }
            return Convert.ToBase64String(arrBytes);
        }

        /// <summary>
        /// Works like the two-argument overload but derives the IV from iv in the same way as the
        /// key. The same iv must be given to DesDecrypt, which compares it with the stored prefix.
        /// </summary>
        public string DesEncrypt(string data, string password,string iv, out bool result)
        {
            byte[] byteData = Encoding.UTF8.GetBytes(data);
            byte[] key = Encoding.UTF8.GetBytes(DefaultbKey);
            if (!String.IsNullOrWhiteSpace(password))
            {
                Array.Copy(Encoding.UTF8.GetBytes(password.PadRight(key.Length)), key, key.Length);
            }
            var _iv = Encoding.UTF8.GetBytes(DefaultIv);
            if (!String.IsNullOrWhiteSpace(iv))
            {
                Array.Copy(Encoding.UTF8.GetBytes(iv.PadRight(_iv.Length)), _iv, _iv.Length);
            }
            var arrBytes = DesEncrypt(byteData, key, _iv, out result);
            if (arrBytes == null)
            {
                return null;
            }
            return Convert.ToBase64String(arrBytes);
        }

        /// <summary>
        /// The output is the IV, then bKey.Length random bytes, then the ciphertext, so with 8-byte
        /// values the ciphertext starts at offset 16, where the private DesDecrypt expects it. Any
        /// exception, including one from the Check call, gives null and result false.
        /// </summary>
        private byte[] DesEncrypt(byte[] data, byte[] bKey, byte[] IV,out bool result)
        {
            try
            {
                result = true;
                Check.Argument.IsNotEmpty(data, "data");
                var list = new List<byte>();
                list.AddRange(IV);
                // These random bytes sit between the IV and the ciphertext, and decryption skips
                // them.
                list.AddRange(EncriptCommon.GenerateRandomBytes(bKey.Length));
                using (var _DES = DES.Create())
                {
                    var algorithm = EncriptCommon.CreateRijndael(bKey, _DES);
                    // Sets the same IV that was written to the prefix, before the encryptor is
                    // created.
                    algorithm.IV = IV;
                    using (MemoryStream ms = new MemoryStream())
                    {
                        using (CryptoStream cs = new CryptoStream(ms, algorithm.CreateEncryptor(), CryptoStreamMode.Write))
                        {
                            cs.Write(data, 0, data.Length);
                            // FlushFinalBlock writes the last block into ms; reading ms before
                            // this call would miss those bytes.
                            cs.FlushFinalBlock();
                            list.AddRange(ms.ToArray());
                        }
                    }
                }
                return list.ToArray();
            }
            catch (Exception)
            {
                result = false;
                return null;
            }
        }

        /// <summary>
        /// des解密
        /// </summary>
        /// <param name="data">加密数据</param>
        /// <returns></returns>
        public string DesDecrypt(string data,string password,out bool result)
        {
            // Rebuilds the default IV and the key exactly as the two-argument DesEncrypt does, so
            // only strings encrypted with the same password decrypt here.
            byte[] iv = Encoding.UTF8.GetBytes(DefaultIv);
            byte[] key = Encoding.UTF8.GetBytes(DefaultbKey);
            if (!String.IsNullOrWhiteSpace(password))
            {
                Array.Copy(Encoding.UTF8.GetBytes(password.PadRight(key.Length)), key, key.Length);
            }
            // Invalid Base64 throws FormatException here, before any try, instead of producing a
            // null return.
            byte[] fin = Convert.FromBase64String(data);
            var arrBytes = DesDecrypt(fin, key, iv, out result);
            if (arrBytes == null)
            {
                return null;
            }
            return Encoding.UTF8.GetString(arrBytes);
        }

        /// <summary>
        /// Expects the layout written by the private DesEncrypt. Returns null with result false
        /// when the first 8 bytes differ from IV or when decryption throws.
        /// </summary>
        private byte[] DesDecrypt(byte[] fin, byte[] bKey, byte[] IV,out bool result)
        {
            try
            {
                result = true;
                List<Byte> _b = new List<byte>();
                List<Byte> _iv = new List<byte>();
                List<Byte> _key = new List<byte>();
             
                // Bytes 0–7 are the stored IV, bytes 8–15 are the random filler and the rest is
                // ciphertext. The filler is collected only so that it is skipped.
                for (int i=0;i < fin.Length;i++)
                {
                    if (i < 8)
                    {
                        _iv.Add(fin[i]);
                    }
                    else if (i >=8 && i < 16)
                    {
                        _key.Add(fin[i]);
                    }
                    else
                    {
                        _b.Add(fin[i]);
                    }
                }

                // A prefix that differs from the expected IV stops here without decrypting. Data
                // shorter than 8 bytes also fails because the lengths differ.
                if (!_iv.ToArray().SequenceEqual(IV))
                {
                    result = false;
                    return null;
                }

                var _hash = SHA256.Create();
                using (var _DES = DES.Create())
                {
                    var _algorithm = EncriptCommon.CreateRijndael(bKey, _DES);
                    _algorithm.IV = IV;
                    using (var _mstream=new MemoryStream(_b.ToArray()))
                    {
                        using (var _cstream = new CryptoStream(_mstream,_algorithm.CreateDecryptor(), CryptoStreamMode.Read))
                        {
                            using (var _hashstream=new CryptoStream(System.IO.Stream.Null, _hash, CryptoStreamMode.Write))
                            {
                                using (MemoryStream ms = new MemoryStream())
                                {
                                    var bytes = new byte[1024];
                                    var readAll = 0;
                                    // Reads the plaintext in 1024-byte pieces into ms until Read
                                    // returns 0.
                                    while ((readAll=_cstream.Read(bytes, 0, bytes.Length)) > 0)
                                    {
                                        ms.Write(bytes, 0, readAll);
                                    }
                                    _b = ms.ToArray().ToList();
                                }
                            }
                        }
                    }
                }
                return _b.ToArray();
            }
            catch (Exception ex)
            {
                result = false;
                return null;
            }
        }

        /// <summary>
        /// DES解密
        /// </summary>
        /// <param name="data">待解密数据</param>
        /// <param name="password">密钥</param>
        /// <param name="iv">向量</param>
        /// <param name="result"></param>
        /// <returns></returns>
        public string DesDecrypt(string data, string password,string iv, out bool result)
        {
            // Derives the IV and key as the three-argument DesEncrypt does, so the same password
            // and iv strings recover its output.
            byte[] _iv = Encoding.UTF8.GetBytes(DefaultIv);
            if (!String.IsNullOrWhiteSpace(iv))
            {
                Array.Copy(Encoding.UTF8.GetBytes(iv.PadRight(_iv.Length)), _iv, _iv.Length);
            }
            byte[] key = Encoding.UTF8.GetBytes(DefaultbKey);
            if (!String.IsNullOrWhiteSpace(password))
            {
                Array.Copy(Encoding.UTF8.GetBytes(password.PadRight(key.Length)), key, key.Length);
            }
            byte[] fin = Convert.FromBase64String(data);
            var arrBytes = DesDecrypt(fin, key, _iv, out result);
            if (arrBytes == null)
            {
                return null;
            }
            return Encoding.UTF8.GetString(arrBytes);
        }

        /// <summary>
        /// 文件加密
        /// </summary>
        /// <param name="inFilePath"></param>
        /// <param name="outFilePath"></param>
        /// <returns></returns>
        public bool DesEncrypt(string inFilePath,string outFilePath,string password, Action<double> action)
        {
            // Both iv and key start from DefaultIv's UTF-8 bytes, and a non-blank password then
            // overwrites the key as in the string overloads.
            byte[] iv = Encoding.UTF8.GetBytes(DefaultIv);
            byte[] key = Encoding.UTF8.GetBytes(DefaultIv);
            if (!String.IsNullOrWhiteSpace(password))
            {
                Array.Copy(Encoding.UTF8.GetBytes(password.PadRight(key.Length)), key, key.Length);
            }
            return DesEncrypt(key,  iv, inFilePath, outFilePath, action);
        }
        /// <summary>
        /// Writes IV.Length clear bytes and then the DES ciphertext of the whole input, reporting
        /// progress after each read.
        /// </summary>
        private bool DesEncrypt(byte[] bKey, byte[] IV, string inFilePath,string outFilePath, Action<double> action)
        {
            try
            {
                using (FileStream inFileStream = new FileStream(inFilePath, FileMode.Open, FileAccess.Read))
                {
                    using (FileStream outFileStream = new FileStream(outFilePath, FileMode.OpenOrCreate, FileAccess.Write))
                    {
                        // FileMode.OpenOrCreate does not truncate an existing file, so
                        // SetLength(0) removes older, longer content that would otherwise remain
                        // after the new data.
                        outFileStream.SetLength(0);
                        byte[] bin = new byte[1024 * 128];
                        long rdlen = 0;
                        long totlen = inFileStream.Length;
                        int len = 0;
                        // The IV is stored in the clear ahead of the ciphertext; the private
                        // DesDecrypt reads and compares these 8 bytes before decrypting.
                        outFileStream.Write(IV, 0, IV.Length);
                        DES des = new DESCryptoServiceProvider();
                        // DESCryptoServiceProvider defaults to CBC mode with PKCS7 padding.
                        CryptoStream encStreamF = new CryptoStream(outFileStream, des.CreateEncryptor(bKey, IV), CryptoStreamMode.Write);
                        while (rdlen < totlen)
                        {
                            len = inFileStream.Read(bin, 0, bin.Length);
                            encStreamF.Write(bin, 0, len);
                            rdlen += len;
                            if (action != null)
                            {
                                // Reports the percentage of input read: after the first 131072
                                // bytes of a 300000-byte file this is about 43.69. An empty file
                                // skips the loop, so action is never called and there is no
                                // division by zero.
                                action((double)rdlen / totlen * 100);
                            }
                        }
                        // Closing writes the final padded block (for an empty input, one full
                        // block of padding) and also closes outFileStream.
                        encStreamF.Close();
                        inFileStream.Close();
                        outFileStream.Close();
                    }
                }
            }
            catch (Exception)
            {
                // The catch is outside both using blocks, so the file streams are already disposed
                // when the partial output is deleted.
                if (File.Exists(outFilePath))
                {
                    File.Delete(outFilePath);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// 文件加密
        /// </summary>
        /// <param name="inFile"></param>
        /// <param name="outFile"></param>
        /// <param name="password"></param>
        /// <param name="iv"></param>
        /// <returns></returns>
        public bool DesEncrypt(string inFile, string outFile, string password, string iv, Action<double> action)
        {
            // Treats a caller-given IV like the key: it is padded with spaces to 8 characters, and
            // its first 8 UTF-8 bytes are kept.
            byte[] _iv = Encoding.UTF8.GetBytes(DefaultIv);
            if (!String.IsNullOrWhiteSpace(iv))
            {
                Array.Copy(Encoding.UTF8.GetBytes(iv.PadRight(_iv.Length)), _iv, _iv.Length);
            }
            byte[] key = Encoding.UTF8.GetBytes(DefaultIv);
            if (!String.IsNullOrWhiteSpace(password))
            {
                Array.Copy(Encoding.UTF8.GetBytes(password.PadRight(key.Length)), key, key.Length);
            }

            return DesEncrypt(key, _iv, inFile, outFile, action);
        }

        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="inFile"></param>
        /// <param name="outFile"></param>
        public bool DesDecrypt(string inFile, string outFile, string password, Action<double> action)
        {
            byte[] iv = Encoding.UTF8.GetBytes(DefaultIv);
            byte[] key = Encoding.UTF8.GetBytes(DefaultIv);
            if (!String.IsNullOrWhiteSpace(password))
            {
                Array.Copy(Encoding.UTF8.GetBytes(password.PadRight(key.Length)), key, key.Length);
            }
            return DesDecrypt(key, iv, inFile, outFile, action);
        }
        /// <summary>
        /// Reverses the file DesEncrypt: it checks the 8-byte clear header against iv and then
        /// decrypts the rest. Returns false and deletes the output on a mismatch or any decryption
        /// error.
        /// </summary>
        private bool DesDecrypt(byte[] bKey, byte[] iv, string inFilePath, string outFilePath, Action<double> action)
        {
            try
            {
                using (FileStream inFileStream = new FileStream(inFilePath, FileMode.Open, FileAccess.Read))
                {
                    using (FileStream outFileStream = new FileStream(outFilePath, FileMode.OpenOrCreate, FileAccess.Write))
                    {
                        outFileStream.SetLength(0);
                        byte[] bin = new byte[1024 * 128];
                        long rdlen = 0;
                        // totlen excludes the 8-byte header, so progress reaches 100 with the last
                        // ciphertext byte; a 131088-byte file gives 131080.
                        long totlen = inFileStream.Length - 8;
                        int len = 0;
                        byte[] temp = new byte[8];
                        inFileStream.Read(temp, 0, temp.Length);
                        // A header that differs from iv throws a bare Exception, which the catch
                        // turns into deleting the output and returning false.
                        if (!iv.SequenceEqual(temp))
                        {
                            throw (new Exception());
                        }
                        DES des = new DESCryptoServiceProvider();
                        // The decryptor runs in Write mode, so plaintext goes straight to
                        // outFileStream, and the padding is stripped when encStreamF is closed.
                        CryptoStream encStreamF = new CryptoStream(outFileStream, des.CreateDecryptor(bKey, iv), CryptoStreamMode.Write);
                        while (rdlen < totlen)
                        {
                            len = inFileStream.Read(bin, 0, bin.Length);
                            encStreamF.Write(bin, 0, len);
                            rdlen += len;
                            if (action != null)
                            {
                                action((double)rdlen / totlen * 100);
                            }
                        }
                        // Closing processes the final block; invalid padding throws here, and the
                        // catch then deletes the output.
                        encStreamF.Close();
                        inFileStream.Close();
                        outFileStream.Close();
                    }
                }
            }
            catch (Exception)
            {
                if (File.Exists(outFilePath))
                {
                    File.Delete(outFilePath);
                }
                return false;
            }
            return true;
        }
        /// <summary>
        /// Works like the four-argument file DesDecrypt but takes the IV from iv, which must match
        /// the one used to encrypt or the header check fails.
        /// </summary>
        public bool DesDecrypt(string inFile, string outFile, string password, string iv, Action<double> action)
        {
            byte[] _iv = Encoding.UTF8.GetBytes(DefaultIv);
            if (!String.IsNullOrWhiteSpace(iv))
            {
                Array.Copy(Encoding.UTF8.GetBytes(iv.PadRight(_iv.Length)), _iv, _iv.Length);
            }
            byte[] key = Encoding.UTF8.GetBytes(DefaultIv);
            if (!String.IsNullOrWhiteSpace(password))
            {
                Array.Copy(Encoding.UTF8.GetBytes(password.PadRight(key.Length)), key, key.Length);
            }
            return DesDecrypt(key, _iv, inFile, outFile, action);
        }
    }
}
