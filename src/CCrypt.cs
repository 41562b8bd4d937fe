/*
 * Decrypts Base64 AES-CBC ciphertext back to UTF-8 text with a key and IV held in constants.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace SELDAREX_Context
{
    /// <summary>
    /// Decrypts stored passwords: Base64 of AES-CBC cipher bytes with PKCS7 padding.
    /// </summary>
    public static class CCrypt
    {
        private const string _key = "contacts-key-128";
        private const string _iv = "contacts-iv-0016";

        public static string Uncrypt(this string text)
        {
            using (Aes aes = Aes.Create())
            {
                // Each 16-character ASCII constant gives 16 bytes, so this is AES-128 and the IV
                // fills exactly one block.
                aes.Key = Encoding.UTF8.GetBytes(_key);

                byte[] plain = aes.DecryptCbc(Convert.FromBase64String(text), Encoding.UTF8.GetBytes(_iv));

                return Encoding.UTF8.GetString(plain);
            }
        }
    }
}
