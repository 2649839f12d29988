using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Garvibex
{
    /// <summary>
    /// Save file cipher: AES-256 (CBC, PKCS7) with a fresh random IV, then an HMAC-SHA256 tag over
    /// IV and ciphertext; both keys are derived from the given key string. The result is one
    /// Base64 line (IV, ciphertext, tag), so it can be written with WriteLine and read back with
    /// ReadToEnd, and any damage to it is detected.
    /// </summary>
    public static class Encrypt
    {
        private static readonly byte[] SALT = Encoding.UTF8.GetBytes("Garvibex.UserData");
        private const int ITERATIONS = 1000;
        private const int KEYLENGTH = 32;
        private const int TAGLENGTH = 32;
        //每个密钥串只推导一次.
        private static readonly Dictionary<string, byte[]> m_Keys = new Dictionary<string, byte[]>();

        /// <summary>
        /// Encrypts the text with a key derived from key; an empty text gives an empty string.
        /// </summary>
        public static string EncryptString(string plain, string key)
        {
            if (string.IsNullOrEmpty(plain))
            {
                return string.Empty;
            }
            byte[] keys = DeriveKeys(key);
            using (Aes aes = Aes.Create())
            {
                aes.Key = GetPart(keys, 0, KEYLENGTH);
                aes.GenerateIV();
                byte[] body;
                using (MemoryStream ms = new MemoryStream())
                {
                    ms.Write(aes.IV, 0, aes.IV.Length);
                    using (CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] bytes = Encoding.UTF8.GetBytes(plain);
                        cs.Write(bytes, 0, bytes.Length);
                    }
                    body = ms.ToArray();
                }
                byte[] tag = HMACSHA256.HashData(GetPart(keys, KEYLENGTH, KEYLENGTH), body);
                byte[] data = new byte[body.Length + tag.Length];
                Array.Copy(body, data, body.Length);
                Array.Copy(tag, 0, data, body.Length, tag.Length);
                return Convert.ToBase64String(data);
            }
        }

        /// <summary>
        /// Reverses EncryptString. Surrounding white space (the file's line break) is ignored; text
        /// that is not an undamaged ciphertext of this key gives an empty string, which the callers
        /// treat as "no data".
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
                byte[] keys = DeriveKeys(key);
                using (Aes aes = Aes.Create())
                {
                    int ivLength = aes.BlockSize / 8;
                    int bodyLength = data.Length - TAGLENGTH;
                    if (bodyLength <= ivLength)
                    {
                        return string.Empty;
                    }
                    byte[] body = GetPart(data, 0, bodyLength);
                    byte[] tag = HMACSHA256.HashData(GetPart(keys, KEYLENGTH, KEYLENGTH), body);
                    if (!CryptographicOperations.FixedTimeEquals(tag, GetPart(data, bodyLength, TAGLENGTH)))
                    {
                        return string.Empty;
                    }
                    aes.Key = GetPart(keys, 0, KEYLENGTH);
                    aes.IV = GetPart(body, 0, ivLength);
                    using (ICryptoTransform decryptor = aes.CreateDecryptor())
                    {
                        byte[] plain = decryptor.TransformFinalBlock(body, ivLength, bodyLength - ivLength);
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

        /// <summary>
        /// The cipher key and the tag key, one after the other.
        /// </summary>
        private static byte[] DeriveKeys(string key)
        {
            key = key ?? string.Empty;
            lock (m_Keys)
            {
                byte[] keys;
                if (!m_Keys.TryGetValue(key, out keys))
                {
                    keys = Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(key), SALT, ITERATIONS, HashAlgorithmName.SHA256, KEYLENGTH * 2);
                    m_Keys[key] = keys;
                }
                return keys;
            }
        }

        private static byte[] GetPart(byte[] data, int start, int length)
        {
            byte[] part = new byte[length];
            Array.Copy(data, start, part, 0, length);
            return part;
        }
    }
}
