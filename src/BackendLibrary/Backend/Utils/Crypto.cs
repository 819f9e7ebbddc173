using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace BackendLibrary.Backend.Utils
{
    /// <summary>
    /// Transport and storage encryption shared with the partner servers: AES-256-CBC with PKCS7
    /// padding, the key is the SHA-256 of the FENLENEX_CRYPTO_KEY setting, each message carries its
    /// own random IV in front of the cipher text, and the whole is Base64 text.
    /// </summary>
    public static class Crypto
    {
        public const string KeySettingName = "FENLENEX_CRYPTO_KEY";
        public const string DefaultKey = "fenlenex-dev-key";

        private const int IvLength = 16;

        private static byte[] Key
        {
            get
            {
                var setting = Environment.GetEnvironmentVariable(KeySettingName);
                if (string.IsNullOrEmpty(setting))
                {
                    setting = DefaultKey;
                }
                using (var sha = SHA256.Create())
                {
                    return sha.ComputeHash(Encoding.UTF8.GetBytes(setting));
                }
            }
        }

        /// <summary>
        /// Encrypts a request body; the result is sent as the body text.
        /// </summary>
        public static string Encrypt(string request)
        {
            return LpEncryptString(request);
        }

        /// <summary>
        /// Decrypts a reply body (Base64 text of IV and cipher text).
        /// </summary>
        public static string Decrypt(byte[] body)
        {
            return LpDecryptString(Encoding.ASCII.GetString(body));
        }

        public static string LpEncryptString(string text)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = Key;
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                aes.GenerateIV();
                using (var output = new MemoryStream())
                {
                    output.Write(aes.IV, 0, aes.IV.Length);
                    using (var encryptor = aes.CreateEncryptor())
                    using (var cryptoStream = new CryptoStream(output, encryptor, CryptoStreamMode.Write))
                    {
                        var plain = Encoding.UTF8.GetBytes(text ?? "");
                        cryptoStream.Write(plain, 0, plain.Length);
                        cryptoStream.FlushFinalBlock();
                        return Convert.ToBase64String(output.ToArray());
                    }
                }
            }
        }

        public static string LpDecryptString(string encrypted)
        {
            var all = Convert.FromBase64String(encrypted.Trim());
            if (all.Length < IvLength)
            {
                throw new CryptographicException("Encrypted text is too short");
            }
            using (var aes = Aes.Create())
            {
                aes.Key = Key;
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                var iv = new byte[IvLength];
                Array.Copy(all, iv, IvLength);
                aes.IV = iv;
                using (var decryptor = aes.CreateDecryptor())
                {
                    var plain = decryptor.TransformFinalBlock(all, IvLength, all.Length - IvLength);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }

        /// <summary>
        /// The token goes into a URL query, so the encrypted text is escaped for it.
        /// </summary>
        public static string GetBest2PayEncryptedToken(string token)
        {
            return Uri.EscapeDataString(LpEncryptString(token));
        }
    }
}
