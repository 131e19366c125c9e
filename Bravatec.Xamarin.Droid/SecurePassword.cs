using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Bravatec.Xamarin.Droid
{
    public static class SecurePassword
    {
        /// <summary>
        /// Every key and IV comes from these bytes, so changing them breaks decryption of existing
        /// text.
        /// </summary>
        private static readonly byte[] salt = Encoding.ASCII.GetBytes("SALT_PLACEHOLDER");

        public static string Encrypt(string textToEncrypt, string encryptionPassword)
        {
            RijndaelManaged algorithm = GetAlgorithm(encryptionPassword);
            if (string.IsNullOrEmpty(textToEncrypt))
                return "";

            //Get an encryptor.
            byte[] encryptedBytes;
            using (ICryptoTransform encryptor = algorithm.CreateEncryptor(algorithm.Key, algorithm.IV))
            {
                //Encrypt the data.
                encryptedBytes = InMemoryCrypt(Encoding.UTF8.GetBytes(textToEncrypt), encryptor);
            }

            //Return the encrypted data as a string.
            return Convert.ToBase64String(encryptedBytes);
        }

        public static string Decrypt(string encryptedText, string encryptionPassword)
        {
            RijndaelManaged algorithm = GetAlgorithm(encryptionPassword);
            // Null or empty input returns "" without decrypting.
            if (string.IsNullOrEmpty(encryptedText))
                return "";
            //Get a decryptor that uses the same key and IV as the encryptor.
            byte[] decryptedBytes;
            using (ICryptoTransform decryptor = algorithm.CreateDecryptor(algorithm.Key, algorithm.IV))
            {
                //Decrypt the data.
                decryptedBytes = InMemoryCrypt(Convert.FromBase64String(encryptedText), decryptor);
            }

            //Return the decrypted data as a string.
            return Encoding.UTF8.GetString(decryptedBytes);
        }

        private static byte[] InMemoryCrypt(byte[] data, ICryptoTransform transform)
        {
            MemoryStream memory = new MemoryStream();
            using (Stream stream = new CryptoStream(memory, transform, CryptoStreamMode.Write))
            {
                stream.Write(data, 0, data.Length);
            }
            // Disposing the CryptoStream writes the final padded block, so the bytes are read only
            // after the using block ends.
            return memory.ToArray();
        }

        private static RijndaelManaged GetAlgorithm(string encryptionPassword)
        {
            // Create an encryption key from the encryptionPassword and salt.
            var key = new Rfc2898DeriveBytes(encryptionPassword, salt);

            // Declare that we are going to use the Rijndael algorithm with the key that we've just got.
            var algorithm = new RijndaelManaged();

#pragma warning disable CS0618 // Type or member is obsolete
            // With the default sizes this takes 32 key bytes and 16 IV bytes.
            int bytesForKey = algorithm.KeySize / 8;
            int bytesForIV = algorithm.BlockSize / 8;
            algorithm.Key = key.GetBytes(bytesForKey);
            // The IV is the next bytes of the same derived stream, so the key must be taken first;
            // swapping these or changing either size makes stored text undecryptable.
            algorithm.IV = key.GetBytes(bytesForIV);
#pragma warning restore CS0618 // Type or member is obsolete

            return algorithm;
        }
    }
}
