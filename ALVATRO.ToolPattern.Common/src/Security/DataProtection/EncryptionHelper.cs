/*
 * Decrypts a whole byte array in one call with the platform's default AES settings and the
 * caller's key and IV.
 */
namespace ALVATRO.ToolPattern.Security.DataProtection
{
    using System.Security.Cryptography;

    public static class EncryptionHelper
    {
        /// <summary>Decrypts AES-CBC data (PKCS7 padding), as JaldaVexEncryptionHelper writes it.</summary>
        public static byte[] Decrypt(byte[] data, byte[] key, byte[] iv)
        {
            using (Aes aes = Aes.Create())
            using (ICryptoTransform decryptor = aes.CreateDecryptor(key, iv))
            {
                // One final-block call processes the buffer and removes padding; bad padding can
                // throw CryptographicException.
                return decryptor.TransformFinalBlock(data, 0, data.Length);
            }
        }
    }
}
