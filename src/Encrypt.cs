using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Garvibex
{
    /// <summary>
    /// Save file cipher: AES-256 (CBC, PKCS7) with the key derived from the given key string and a
    /// fresh random IV in front of the ciphertext. The result is one Base64 line, so it can be
    /// written with WriteLine and read back with ReadToEnd.
    /// </summary>
    public static class Encrypt
    {
        private static readonly byte[] SALT = Encoding.UTF8.GetBytes("Garvibex.UserData");
        private const int ITERATIONS = 1000;

        /// <summary>
        /// Encrypts the text with a key derived from key; an empty text gives an empty string.
        /// </summary>
        public static string EncryptString(string plain, string key)
        {
            if (string.IsNullOrEmpty(plain))
            {
                return string.Empty;
            }
            using (Aes aes = Aes.Create())
            {
                aes.Key = DeriveKey(key);
                aes.GenerateIV();
                using (MemoryStream ms = new MemoryStream())
                {
                    ms.Write(aes.IV, 0, aes.IV.Length);
                    using (CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] bytes = Encoding.UTF8.GetBytes(plain);
                        cs.Write(bytes, 0, bytes.Length);
                    }
                    return Convert.ToBase64String(ms.ToArray());
                }
            }
        }

        /// <summary>
        /// Reverses EncryptString. Surrounding white space (the file's line break) is ignored; text
        /// that is not a ciphertext of this key gives an empty string, which the callers treat as
        /// "no data".
        /// </summary>
        public static string DecryptString(string cipher, string key)
        {
            if (string.IsNullOrEmpty(cipher))
            {
                return string.Empty;
            }
            try
            {
                byte[] data = Convert.FromBase64String(cipher.Trim());
                using (Aes aes = Aes.Create())
                {
                    int ivLength = aes.BlockSize / 8;
                    if (data.Length <= ivLength)
                    {
                        return string.Empty;
                    }
                    byte[] iv = new byte[ivLength];
                    Array.Copy(data, iv, ivLength);
                    aes.Key = DeriveKey(key);
                    aes.IV = iv;
                    using (ICryptoTransform decryptor = aes.CreateDecryptor())
                    {
                        byte[] plain = decryptor.TransformFinalBlock(data, ivLength, data.Length - ivLength);
                        return Encoding.UTF8.GetString(plain);
                    }
                }
            }
            catch (FormatException)
            {
                return string.Empty;
            }
            catch (CryptographicException)
            {
                return string.Empty;
            }
        }

        private static byte[] DeriveKey(string key)
        {
            return Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(key ?? string.Empty), SALT, ITERATIONS, HashAlgorithmName.SHA256, 32);
        }
    }
}
