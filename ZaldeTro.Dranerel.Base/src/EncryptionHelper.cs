/*
 * Encrypts and authenticates strings with AES and HMAC-SHA256, each keyed by a SHA-256 hash of a
 * passphrase. EncryptString produces Base64 of a 32-byte HMAC, a 16-byte IV and the ciphertext;
 * DecryptString splits that layout, checks the HMAC over IV plus ciphertext, and only then
 * decrypts. Both calls need the same pair of passphrases.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ZaldeTro.Dranerel.Base;

public static class EncryptionHelper
{
    private static readonly int KeySize = 32; // Size of AES-256 key in bytes
    private static readonly int IvSize = 16;  // Size of IV in bytes
    private static readonly int HmacSize = 32; // Size of HMAC in bytes

    public static string EncryptString(string plainText, string encryptionKey, string hmacKey)
    {
        using (var aes = Aes.Create())
        {
            aes.Key = DeriveKey(encryptionKey, KeySize);
            // A fresh random IV on each call means encrypting the same text twice gives different
            // output.
            aes.GenerateIV();

            using (var encryptor = aes.CreateEncryptor(aes.Key, aes.IV))
            using (var ms = new MemoryStream())
            {
                ms.Write(aes.IV, 0, aes.IV.Length); // Prepend IV to the encrypted data

                using (var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                using (var writer = new StreamWriter(cs))
                {
                    // Disposing the writer and CryptoStream flushes the final padded block;
                    // ToArray still works after the MemoryStream has been closed.
                    writer.Write(plainText);
                }

                var encryptedData = ms.ToArray();
                // The IV was written first, so the HMAC covers IV and ciphertext. For "abc": a
                // 16-byte IV plus one padded 16-byte block plus 32 HMAC bytes gives 64 bytes, or
                // 88 Base64 characters.
                var hmac = ComputeHmac(encryptedData, hmacKey);

                // Append HMAC to the beginning of the encrypted data
                var result = new byte[hmac.Length + encryptedData.Length];
                Buffer.BlockCopy(hmac, 0, result, 0, hmac.Length);
                Buffer.BlockCopy(encryptedData, 0, result, hmac.Length, encryptedData.Length);

                return Convert.ToBase64String(result);
            }
        }
    }

    public static string DecryptString(string encryptedText, string encryptionKey, string hmacKey)
    {
        var encryptedDataWithHmac = Convert.FromBase64String(encryptedText);

        // Extract HMAC and encrypted data
        var hmac = new byte[HmacSize];
        // Input shorter than 32 bytes gives a negative length here and throws; under 48 bytes the
        // IV copy below throws.
        var encryptedData = new byte[encryptedDataWithHmac.Length - HmacSize];

        Buffer.BlockCopy(encryptedDataWithHmac, 0, hmac, 0, HmacSize);
        Buffer.BlockCopy(encryptedDataWithHmac, HmacSize, encryptedData, 0, encryptedData.Length);

        // Validate HMAC
        var computedHmac = ComputeHmac(encryptedData, hmacKey);
        // Every byte is compared, so the time taken does not depend on where a mismatch occurs; a
        // wrong hmacKey also fails here, before any decryption.
        int difference = 0;
        for (int i = 0; i < HmacSize; i++)
            difference |= hmac[i] ^ computedHmac[i];
        if (difference != 0)
        {
            throw new CryptographicException("HMAC validation failed. Data may have been tampered with.");
        }

        using (var aes = Aes.Create())
        {
            aes.Key = DeriveKey(encryptionKey, KeySize);

            // Extract IV from the beginning of the encrypted data
            var iv = new byte[IvSize];
            Buffer.BlockCopy(encryptedData, 0, iv, 0, IvSize);
            aes.IV = iv;

            using (var decryptor = aes.CreateDecryptor(aes.Key, aes.IV))
            using (var ms = new MemoryStream(encryptedData, IvSize, encryptedData.Length - IvSize))
            using (var cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
            using (var reader = new StreamReader(cs))
            {
                return reader.ReadToEnd();
            }
        }
    }

    private static byte[] DeriveKey(string key, int length)
    {
        using (var sha256 = SHA256.Create())
        {
            var hash = sha256.ComputeHash(Encoding.UTF8.GetBytes(key));
            // SHA-256 yields 32 bytes, so with KeySize the whole hash becomes the key.
            return hash[..length]; // Return the first `length` bytes of the hash
        }
    }

    private static byte[] ComputeHmac(byte[] data, string key)
    {
        using (var hmac = new HMACSHA256(DeriveKey(key, KeySize)))
        {
            return hmac.ComputeHash(data);
        }
    }
}
