using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace CryptZip
{
    public class ArtRijndaelManaged
    {
        // Each thread computes its own key and vector, so that threads encrypting at once keep their passwords apart
        [ThreadStatic] static byte[] _Key;
        [ThreadStatic] static byte[] _IV;
        
        private ArtRijndaelManaged() { }
        

        public static byte[] EncryptBytes(byte[] DataToEncrypt, string Password)
        {
            ComputeParameters(Password);

            RijndaelManaged _RijndaelManaged = new RijndaelManaged();
            
            // Create an encryptor using our encryption method, key, and vector.
            ICryptoTransform _Encryptor = _RijndaelManaged.CreateEncryptor(_Key, _IV);
            MemoryStream _ToEncrypt = new MemoryStream(DataToEncrypt);
            
            // Creat two streams.
            CryptoStream _EncryptStream = new CryptoStream(_ToEncrypt, _Encryptor, CryptoStreamMode.Read);
            MemoryStream _EncryptedStream = new MemoryStream();

            byte[] buffer = new byte[128];
            int bytesRead = 0;
            do
            {
                bytesRead = _EncryptStream.Read(buffer, 0, buffer.Length);
                if (bytesRead > 0)
                {
                    _EncryptedStream.Write(buffer, 0, bytesRead);
                }
            } while (bytesRead > 0);

            if (_EncryptedStream.Length == 0)
            {
                return null;
            }
            return _EncryptedStream.ToArray();

        }

        /// <summary>
        /// Decrypts byte[] into a decrypted byte[] using the RijndaelManaged Algorithm.
        /// </summary>
        /// <param name="DataToDecrypt">Data to decrypt</param>
        /// <param name="Password">Password to decrypt the data</param>
        /// <returns></returns>
        public static byte[] DecryptBytes(byte[] DataToDecrypt, string Password)
        {
            ComputeParameters(Password);

            RijndaelManaged _RijndaelManaged = new RijndaelManaged();

            // Create a decryptor using our encrpytion method, key, and vector.
            ICryptoTransform _Decryptor = _RijndaelManaged.CreateDecryptor(_Key, _IV);
            MemoryStream _ToDecrypt = new MemoryStream(DataToDecrypt);

            // Create two streams.
            CryptoStream _DecryptStream = new CryptoStream(_ToDecrypt, _Decryptor, CryptoStreamMode.Read);
            MemoryStream _DecryptedStream = new MemoryStream();

            // Size of the buffer should not be that big, since Decryption is slow
            byte[] buffer = new byte[128];
            int bytesRead = 0;
            do
            {
                bytesRead = _DecryptStream.Read(buffer, 0, buffer.Length);
                if (bytesRead > 0)
                {
                    _DecryptedStream.Write(buffer, 0, bytesRead);
                }
            } while (bytesRead > 0);

            // Data is empty
            if (_DecryptedStream.Length == 0)
            {
                return null;
            }
            return _DecryptedStream.ToArray();
        }

        /// <summary>
        /// This function computes the key and the counter vector which will be used for encrpytion
        /// and decryption. It uses the SHA256 algorithm to calculate HASH for the password, then
        /// it takes the first 16 bytes of the HASH and stores them for the encryption key and the
        /// rest 16 bytes are stored for the counter vector.
        /// </summary>
        /// <param name="Password">password to generate the HASH value from</param>
        /// <returns></returns>
        private static bool ComputeParameters(string Password)
        {
            _Key = new byte[16];
            _IV = new byte[16];
            try
            {
                // Calculate the HASH for the password
                SHA256Managed _SHA256 = new SHA256Managed();
                // The password will be converted into a byte[] with the assumption that
                // the password is in UTF8 format.
                byte[] buffer = _SHA256.ComputeHash(System.Text.Encoding.UTF8.GetBytes(Password));

                // Key length is 16 bytes only
                for (int i = 0; i < 16; i++)
                {
                    _Key[i] = buffer[i];
                }
                // Counter vector length is 16 bytes only
                for (int j = 16; j < 32; j++)
                {
                    _IV[j - 16] = buffer[j];
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
    }
}
