/*
 * Turns strings into Base64 cipher text and back with Rijndael, deriving the key and IV from the
 * same fixed password in both methods. Encrypt converts UTF-16 text to cipher bytes and then to
 * Base64. Decrypt reverses each step, and if any step fails it returns its input unchanged, so
 * text that was never encrypted passes straight through.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Utilities
{
    public class SecurityUtils
    {
        public static string Decrypt(string TextToBeDecrypted)
        {
            RijndaelManaged RijndaelCipher = new RijndaelManaged();

            string Password = "<password>";

            try
            {
                byte[] EncryptedData = Convert.FromBase64String(TextToBeDecrypted);
                // The salt is the ASCII digits of the password's length. It is the same in both
                // methods, so both derive identical bytes.
                byte[] Salt = Encoding.ASCII.GetBytes(Password.Length.ToString());

                System.Security.Cryptography.PasswordDeriveBytes SecretKey = new PasswordDeriveBytes(Password, Salt);

                // The key is the first 32 derived bytes (256 bits) and the IV is the next 16.
                // Encrypt must take them in the same order to match.
                ICryptoTransform Decryptor = RijndaelCipher.CreateDecryptor(SecretKey.GetBytes(32), SecretKey.GetBytes(16));

                MemoryStream memoryStream = new MemoryStream(EncryptedData);

                CryptoStream cryptoStream = new CryptoStream(memoryStream, Decryptor, CryptoStreamMode.Read);

                // With the default padding, cipher text is never shorter than its plaintext, so
                // this buffer is large enough. Only DecryptedCount bytes are decoded.
                byte[] plainText = new byte[EncryptedData.Length];

                int DecryptedCount = cryptoStream.Read(plainText, 0, plainText.Length);

                memoryStream.Close();
                cryptoStream.Close();

                // Unicode matches the UTF-16 encoding that Encrypt uses.
                return Encoding.Unicode.GetString(plainText, 0, DecryptedCount);
            }

            catch
            {
                return TextToBeDecrypted;
            }
        }

        public static string Encrypt(string TextToBeEncrypted)
        {
            RijndaelManaged RijndaelCipher = new RijndaelManaged();

            string Password = "<password>";

            // Encrypt the incoming text
            byte[] PlainText = System.Text.Encoding.Unicode.GetBytes(TextToBeEncrypted);
            byte[] Salt = Encoding.ASCII.GetBytes(Password.Length.ToString());

            System.Security.Cryptography.PasswordDeriveBytes SecretKey = new PasswordDeriveBytes(Password, Salt);

            ICryptoTransform Encryptor = RijndaelCipher.CreateEncryptor(SecretKey.GetBytes(32), SecretKey.GetBytes(16));

            MemoryStream memoryStream = new MemoryStream();

            CryptoStream cryptoStream = new CryptoStream(memoryStream, Encryptor, CryptoStreamMode.Write);

            cryptoStream.Write(PlainText, 0, PlainText.Length);
            // This writes the final padded block. Without it the last bytes would stay in the
            // transform, and ToArray would not include them.
            cryptoStream.FlushFinalBlock();

            byte[] CipherBytes = memoryStream.ToArray();

            memoryStream.Close();
            cryptoStream.Close();

            // Base64 lets the cipher bytes be stored as text; Decrypt decodes it first.
            string EncryptedData = Convert.ToBase64String(CipherBytes);

            return EncryptedData;
        }
    }
}
