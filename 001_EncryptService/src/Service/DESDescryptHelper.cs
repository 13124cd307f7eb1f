/*
 * Decrypts Base64 strings and files that were encrypted with TripleDES, using one of two schemes.
 * The first scheme reads an 8-byte IV and an 8-byte salt from the front of the input and passes
 * the password and salt to EncriptCommon.CreateRijndael to build the cipher. The Random methods
 * use ECB with the first 24 UTF-8 bytes of the padded password as the key. The string methods
 * report failure through the out flag, while the file methods delete the partial output and
 * rethrow. Both file methods expect the decrypted payload to hold an Int64 content length, a fixed
 * UInt64 marker, the content, and then a SHA-256 hash of the content, and they check all three.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using Encrypt.Service.Utility;

namespace Encrypt.Service.Service
{
    /// <summary>
    /// Has no fields, so each call builds its own cipher, hash and stream objects and calls share
    /// no state.
    /// </summary>
    public class DESDescryptHelper:IDecryptHelper
    {
        /// <summary>
        /// Expects Base64 of an 8-byte IV, an 8-byte salt and then ciphertext. result starts true
        /// and becomes false only if building the cipher or decrypting throws inside the try.
        /// </summary>
        public string Decrypt(String data,String password,out bool result)
        {
            result = true;
            // Convert.FromBase64String throws FormatException for invalid Base64. This runs before
            // the try, so that exception reaches the caller and result is not cleared.
            byte[] dataByte = Convert.FromBase64String(data);
            List<Byte> _b = new List<byte>();
            List<Byte> _iv = new List<byte>();
            List<Byte> _salt = new List<byte>();

            // Splits the decoded bytes by position: indices 0–7 go to the IV, 8–15 to the salt and
            // the rest to the ciphertext. A 40-byte input gives 8, 8 and 24 bytes, and input
            // shorter than 16 bytes leaves the ciphertext empty.
            for (int i = 0; i < dataByte.Length; i++)
            {
                if (i < 8)
                {
                    _iv.Add(dataByte[i]);
                }
                else if (i >= 8 && i < 16)
                {
                    _salt.Add(dataByte[i]);                    
                }
                else
                {
                    _b.Add(dataByte[i]);
                }
            }

            var _hash = SHA256.Create();
            using (var _tripleDES = TripleDES.Create())
            {
                try
                {
                    // The returned algorithm is built from the password and the salt taken from
                    // the header. Its IV must be set to the header IV before CreateDecryptor,
                    // because the decryptor uses the key and IV current at creation.
                    var _algorithm = EncriptCommon.CreateRijndael(password, _salt.ToArray(), _tripleDES);
                    _algorithm.IV = _iv.ToArray();
                    using (var _mstream = new MemoryStream(_b.ToArray()))
                    {
                        using (var _cstream = new CryptoStream(_mstream, _algorithm.CreateDecryptor(), CryptoStreamMode.Read))
                        {
                            using (var _hashstream = new CryptoStream(System.IO.Stream.Null, _hash, CryptoStreamMode.Write))
                            {
                                using (MemoryStream ms = new MemoryStream())
                                {
                                    var bytes = new byte[1024];
                                    var readAll = 0;
                                    // Drains the decrypting stream in 1024-byte pieces until Read
                                    // returns 0. Errors from the final block surface on the last
                                    // Read and land in the catch.
                                    while ((readAll = _cstream.Read(bytes, 0, bytes.Length)) > 0)
                                    {
                                        ms.Write(bytes, 0, readAll);
                                    }
                                    // _b is replaced by the decrypted bytes, which the return
                                    // below decodes as UTF-8.
                                    _b = ms.ToArray().ToList();
                                }
                            }
                        }
                    }
                }
                catch (Exception ee)
                {
                    result = false;
                }
                return Encoding.UTF8.GetString(_b.ToArray());
            }           
        }

        /// <summary>
        /// Decrypts Base64 produced by TripleDES in ECB mode with PKCS7 padding and no IV, and
        /// returns null with result false if decryption throws. The argument checks, Base64
        /// decoding and key setup run before the try, so their exceptions reach the caller.
        /// </summary>
        public string RandomDecrypt(string data, string password,out bool result)
        {
            result = true;
            Check.Argument.IsNotEmpty(data, "data");
            Check.Argument.IsNotEmpty(password, "password");
            // Passes 32 as both bounds of the allowed password length.
            Check.Argument.IsNotOutOfRange(password.Length, 32, 32, "password");
            byte[] dataByte = Convert.FromBase64String(data);
            byte[] key = new byte[24];
            // Takes the first 24 UTF-8 bytes of the space-padded password as the key. For a
            // 32-character ASCII password this is its first 24 characters, and the last 8 never
            // reach the key.
            Array.Copy(Encoding.UTF8.GetBytes(password.PadRight(key.Length)), key, key.Length);
            using (MemoryStream _Memory = new MemoryStream(dataByte))
            {
                using (TripleDES _tripleDes = TripleDES.Create())
                {
                    _tripleDes.Mode = CipherMode.ECB;
                    _tripleDes.Padding = PaddingMode.PKCS7;
                    _tripleDes.Key = key;
                    using (CryptoStream _Stream = new CryptoStream(_Memory, _tripleDes.CreateDecryptor(), CryptoStreamMode.Read))
                    {
                        try
                        {
                            // PKCS7 decryption only removes bytes, so a buffer the size of the
                            // ciphertext always fits. The count returned by ReadFully marks how
                            // much of the buffer is plaintext.
                            byte[] plainText = new byte[dataByte.Length];
                            int decryptedCount = EncriptCommon.ReadFully(_Stream, plainText, 0, dataByte.Length);
                            return Encoding.UTF8.GetString(plainText, 0, decryptedCount);
                        }
                        catch (Exception ex)
                        {
                            result = false;
                            return null;
                        }                        
                    }
                }
            } 
        }

        /// <summary>
        /// Reads a file laid out as an 8-byte IV, an 8-byte salt and then ciphertext, and streams
        /// the decrypted content to outFilePath. Any failure closes and deletes that file and
        /// rethrows the original exception.
        /// </summary>
        public void FileDecrypt(string inFilePath,string outFilePath,string password)
        {
            using (FileStream _fileStreamIn = File.OpenRead(inFilePath))
            {
                using (var _fileStreamOut = File.Create(outFilePath))
                {
                    var _fileSize = _fileStreamIn.Length;
                    byte[] _bytesIn = new byte[1024 * 128];
                    int _numReadBytes = -1;
                    int _offset = 0;
                    int _readAll = 0;
                    byte[] iv = new byte[8];
                    // The IV and salt are stored in the clear and read first, so the cipher stream
                    // below starts at byte 16.
                    _fileStreamIn.Read(iv, 0, 8);

                    byte[] salt = new byte[8];
                    _fileStreamIn.Read(salt, 0, 8);

                    _offset = 32;
                    Int64 _fileLength = -1;
                    var _hashOf = SHA256.Create();

                    using (var _DES = TripleDES.Create())
                    {
                        try
                        {
                            var _algorithm = EncriptCommon.CreateRijndael(password, salt, _DES);
                            _algorithm.IV = iv;

                            using (CryptoStream _csIn = new CryptoStream(_fileStreamIn, _algorithm.CreateDecryptor(), CryptoStreamMode.Read))
                            {
                                using (CryptoStream _csHash = new CryptoStream(System.IO.Stream.Null, _hashOf, CryptoStreamMode.Write))
                                {
                                    BinaryReader _reader = new BinaryReader(_csIn);
                                    // BinaryReader reads these two values little-endian from the
                                    // decrypted stream. The first value is the content length that
                                    // drives the chunk loop.
                                    _fileLength = _reader.ReadInt64();
                                    UInt64 magicCode = _reader.ReadUInt64();
                                    // A different value throws CryptoHelpException before any
                                    // content is written.
                                    if (magicCode != 18158797384510146255UL)
                                    {
                                        throw new CryptoHelpException("文件被破坏");
                                    }

                                    // Splits the content length into whole 128 KiB chunks and a
                                    // remainder: 300000 bytes gives 2 chunks of 131072 and 37856
                                    // bytes left over. Reading exactly _fileLength bytes leaves
                                    // the stream at the stored hash.
                                    long _chunksCount = _fileLength / _bytesIn.Length;
                                    long _remainderBytes = _fileLength % _bytesIn.Length;
                                    for (int i = 0; i < _chunksCount; i++)
                                    {
                                        _numReadBytes = EncriptCommon.ReadFully(_csIn, _bytesIn, 0, _bytesIn.Length);
                                        _fileStreamOut.Write(_bytesIn, 0, _numReadBytes);
                                        // Every content byte also goes through the hash stream, so
                                        // the SHA-256 of what was written can be compared with the
                                        // stored hash.
                                        _csHash.Write(_bytesIn, 0, _numReadBytes);
                                        _offset += _numReadBytes;
                                        _readAll += _numReadBytes;
                                    }
                                    if (_remainderBytes > 0)
                                    {
                                        _numReadBytes = EncriptCommon.ReadFully(_csIn, _bytesIn, 0, (int)_remainderBytes);
                                        _fileStreamOut.Write(_bytesIn, 0, _numReadBytes);
                                        _csHash.Write(_bytesIn, 0, _numReadBytes);
                                        _offset += _numReadBytes;
                                        _readAll += _numReadBytes;
                                    }

                                    _csHash.Flush();
                                    // Closing the hash stream runs the final hash transform, and
                                    // _hashOf.Hash is available only after this.
                                    _csHash.Close();

                                    _fileStreamOut.Flush();
                                    _fileStreamOut.Close();

                                    byte[] _hashData = _hashOf.Hash;

                                    // HashSize is in bits, so this is 256/8 = 32 bytes, the length
                                    // of the stored hash that follows the content.
                                    byte[] _hashStored = new byte[_hashOf.HashSize / 8];

                                    _numReadBytes = EncriptCommon.ReadFully(_csIn, _hashStored, 0, _hashStored.Length);
                                    // Rejects a short read or a stored hash that differs from the
                                    // computed one. The catch then deletes the output that was
                                    // already written.
                                    if (_hashStored.Length != _numReadBytes || !EncriptCommon.CheckByteArrays(_hashStored, _hashData))
                                    {
                                        throw new CryptoHelpException("文件被破坏");
                                    }
                                }
                            } 
                            // Also rejects output whose byte count differs from the length
                            // recorded at the start of the payload.
                            if (_readAll != _fileLength)
                            {
                                throw new CryptoHelpException("文件大小不匹配");
                            }
                        }
                        catch (Exception ee)
                        {
                            // Closing the stream first lets File.Delete remove the partial output.
                            // The bare throw rethrows the original exception with its stack trace.
                            _fileStreamOut.Close();
                            File.Delete(outFilePath);
                            throw;
                        }                        
                    }               
                }
            }
        }

        /// <summary>
        /// Uses the same payload format and checks as FileDecrypt, but decrypts with TripleDES in
        /// ECB mode with PKCS7 padding. The key comes from the password, and there is no IV or salt
        /// header.
        /// </summary>
        public void RandomFileDecrypt(string inFilePath, string outFilePath, string password)
        {
            using (FileStream _fileStreamIn = File.OpenRead(inFilePath))
            {
                using (var _fileStreamOut = File.Create(outFilePath))
                {
                    var _fileSize = _fileStreamIn.Length;
                    byte[] _bytesIn = new byte[1024 * 128];
                    int _numReadBytes = -1;
                    int _offset = 0;
                    int _readAll = 0;

                    _offset = 32;
                    Int64 _fileLength = -1;
                    var _hashOf = SHA256.Create();
                    using (var _DES = TripleDES.Create())
                    {
                        try
                        {
                            var key = new byte[24];
                            // The key is the first 24 UTF-8 bytes of the password padded with
                            // spaces to 24 characters, so "abc" becomes "abc" followed by 21
                            // spaces. A null password throws here inside the try, so the output
                            // file is deleted.
                            Array.Copy(Encoding.UTF8.GetBytes(password.PadRight(key.Length)), key, key.Length);
                            // Reads the first 24 bytes of the input into a discarded buffer, so
                            // decryption begins after them.
                            _fileStreamIn.Read(new byte[key.Length], 0, key.Length);

                            // ECB uses no IV, so only the mode, padding and key are set before the
                            // decryptor is created.
                            _DES.Mode = CipherMode.ECB;                     
                            _DES.Padding = PaddingMode.PKCS7;
                            _DES.Key = key;
                      
                            using (CryptoStream _csIn = new CryptoStream(_fileStreamIn, _DES.CreateDecryptor(), CryptoStreamMode.Read))
                            {
                                using (CryptoStream _csHash = new CryptoStream(System.IO.Stream.Null, _hashOf, CryptoStreamMode.Write))
                                {
                                    BinaryReader _reader = new BinaryReader(_csIn);
                                    _fileLength = _reader.ReadInt64();
                                    UInt64 magicCode = _reader.ReadUInt64();
                                    if (magicCode != 18158797384510146255UL)
                                    {
                                        throw new CryptoHelpException("文件被破坏");
                                    }
                                    long _chunksCount = _fileLength / _bytesIn.Length;
                                    long _remainderBytes = _fileLength % _bytesIn.Length;
                                    for (int i = 0; i < _chunksCount; i++)
                                    {
                                        _numReadBytes = EncriptCommon.ReadFully(_csIn, _bytesIn, 0, _bytesIn.Length);
                                        _fileStreamOut.Write(_bytesIn, 0, _numReadBytes);
                                        _csHash.Write(_bytesIn, 0, _numReadBytes);
                                        _offset += _numReadBytes;
                                        _readAll += _numReadBytes;
                                    }
                                    if (_remainderBytes > 0)
                                    {
                                        _numReadBytes = EncriptCommon.ReadFully(_csIn, _bytesIn, 0, (int)_remainderBytes);
                                        _fileStreamOut.Write(_bytesIn, 0, _numReadBytes);
                                        _csHash.Write(_bytesIn, 0, _numReadBytes);
                                        _offset += _numReadBytes;
                                        _readAll += _numReadBytes;
                                    }

                                    _csHash.Flush();
                                    _csHash.Close();

                                    _fileStreamOut.Flush();
                                    _fileStreamOut.Close();

                                    byte[] _hashData = _hashOf.Hash;

                                    byte[] _hashStored = new byte[_hashOf.HashSize / 8];

                                    // Reads the stored SHA-256 that follows the content, for
                                    // comparison with the hash of what was written.
                                    _numReadBytes = EncriptCommon.ReadFully(_csIn, _hashStored, 0, _hashStored.Length);
                                    if (_hashStored.Length != _numReadBytes || !EncriptCommon.CheckByteArrays(_hashStored, _hashData))
                                    {
                                        throw new CryptoHelpException("文件被破坏");
                                    }
                                }
                            }
                            if (_readAll != _fileLength)
                            {
                                throw new CryptoHelpException("文件大小不匹配");
                            }
                        }
                        catch (Exception ee)
                        {
                            _fileStreamOut.Close();
                            File.Delete(outFilePath);
                            throw;
                        }
                    }
                }
            }
        }
    }

}
