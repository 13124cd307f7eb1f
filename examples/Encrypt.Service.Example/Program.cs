/*
 * Runs as top-level statements. After checking for exactly three arguments, it makes a fresh
 * folder, then takes AES, DES, RSA, hashing, Base64 and the two helper pairs in turn, encrypting
 * and then decrypting, and passes each comparison to Show. File outputs go through Out into that
 * folder, and SameFile compares each decrypted copy with the input byte for byte. The out success
 * flags are discarded, so only these comparisons report the results.
 */
using System;
using System.IO;
using System.Linq;
using Encrypt.Service.IService;
using Encrypt.Service.Service;
using Encrypt.Service.Utility;

// The library's one short example: runs its classes on a text, a password and a file, as the
// program does, and prints each result and whether each round trip gave the input back.
if (args.Length != 3)
{
    Console.WriteLine("usage: Encrypt.Service.Example <text> <password> <file>");
    // A wrong argument count exits with code 1 before any file is written.
    return 1;
}
string text = args[0], password = args[1], file = args[2];
// The folder gets a unique name with this prefix, and this program never removes it, so the
// outputs remain to be inspected.
string folder = Directory.CreateTempSubdirectory("encrypt-example-").FullName;
Console.WriteLine($"file round trips write into {folder}");

// The name is left-aligned in 28 characters so the results line up in columns.
void Show(string name, string result, bool roundTrip) =>
    Console.WriteLine($"{name,-28} {(roundTrip ? "round trip ok " : "round trip FAILED")}  {result}");

// Both files are read whole into memory for the comparison.
bool SameFile(string path) => File.ReadAllBytes(file).SequenceEqual(File.ReadAllBytes(path));

string Out(string name) => Path.Combine(folder, name);

IAESHelper aes = new AESEncrypt();
var aesText = aes.Encript(text, password, out _);
Show("AES text", aesText, aes.Descrypt(aesText, password, out _) == text);
var aesKey = aes.GetPassword(AESLength.AES256);
// The bit count must match the key from GetPassword(AES256), which the tests show has 32
// characters.
var aesKeyText = aes.Encript(text, password, aesKey, 256, out _);
Show("AES text, random key", aesKeyText, aes.Descrypt(aesKeyText, password, aesKey, 256, out _) == text);
aes.Encript(file, Out("aes.enc"), password, null);
aes.Descrypt(Out("aes.enc"), Out("aes.dec"), password, null);
Show("AES file", Out("aes.enc"), SameFile(Out("aes.dec")));

IDESHelper des = new DESEncrypt();
var desText = des.DesEncrypt(text, password, out _);
Show("DES text", desText, des.DesDecrypt(desText, password, out _) == text);
des.DesEncrypt(file, Out("des.enc"), password, null);
des.DesDecrypt(Out("des.enc"), Out("des.dec"), password, null);
Show("DES file", Out("des.enc"), SameFile(Out("des.dec")));

IRSAHelper rsa = new RSAEncrypt();
RSAKey key = rsa.CreateRsaKey(RsaSize.R2048);
// With a 2048-bit key, text of up to 214 UTF-8 bytes is one block, so rsaText has 344 base64
// characters.
var rsaText = rsa.RsaEncrypt(key.PublicKey, text, out _);
Show("RSA text", rsaText, rsa.RsaDecrypt(key.PrivateKey, rsaText, out _) == text);
var sign = rsa.RSASign(text, key.PrivateKey, out _);
Show("RSA text sign", sign, rsa.RSAVerify(text, sign, key.PublicKey));
rsa.RsaEncrypt(key.PublicKey, file, Out("rsa.enc"), null);
rsa.RsaDecrypt(key.PrivateKey, Out("rsa.enc"), Out("rsa.dec"), null);
Show("RSA file", Out("rsa.enc"), SameFile(Out("rsa.dec")));
rsa.RSASign(file, Out("rsa.sign"), key.PrivateKey);
// Verification reads the base64 signature file written by the line above.
Show("RSA file sign", Out("rsa.sign"), rsa.RSAFileVerify(file, Out("rsa.sign"), key.PublicKey));

IHashEncrypt hash = new HashEncrypt();
// Hashes are one-way, so they are printed without a round trip.
Console.WriteLine($"{"MD5",-28} {hash.Md5(text)}");
Console.WriteLine($"{"SHA256",-28} {hash.Sha256(text)}");
var base64Helper = new HashEncryptHelper();
var base64 = base64Helper.Base64Encrypt(text);
Show("Base64", base64, base64Helper.Base64Decrypt(base64) == text);

// The helper pairs' random-key modes take a 32-character password: the library's own random
// AES-256 key from above, as a padded user password can make a weak 3DES key.
var randomPassword = aesKey;
// The names contain spaces and also become file names, such as "AES helpers.enc".
foreach (var (name, encryptor, decryptor) in new (string, IEncryptHelper, IDecryptHelper)[]
{
    ("AES helpers", new AESEncriptHelper(), new AESDescryptHelper()),
    ("3DES helpers", new DESEncriptHelper(), new DESDescryptHelper())
})
{
    // The plain modes use the user's password and the Random modes use randomPassword, each paired
    // with the decryptor method of the same mode.
    var helperText = encryptor.Encript(text, password);
    Show(name + " text", helperText, decryptor.Decrypt(helperText, password, out _) == text);
    var randomText = encryptor.RandomEncript(text, randomPassword);
    Show(name + " random text", randomText, decryptor.RandomDecrypt(randomText, randomPassword, out _) == text);
    encryptor.FileEncript(file, Out(name + ".enc"), password);
    decryptor.FileDecrypt(Out(name + ".enc"), Out(name + ".dec"), password);
    Show(name + " file", Out(name + ".enc"), SameFile(Out(name + ".dec")));
    encryptor.RandomFileEncript(file, Out(name + " random.enc"), randomPassword);
    decryptor.RandomFileDecrypt(Out(name + " random.enc"), Out(name + " random.dec"), randomPassword);
    Show(name + " random file", Out(name + " random.enc"), SameFile(Out(name + " random.dec")));
}
// Returns 0 even when some round trip failed.
return 0;
