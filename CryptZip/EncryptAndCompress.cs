/*
 * Packs bytes for sending by compressing them and then encrypting the result with the password.
 * Unpacking runs the same two steps in reverse order, so both ends must use the same password.
 */
namespace CryptZip
{
    /// <summary>
    /// This class includes necessary functions to encrypt, decrype, compress,
    /// and decompress.
    /// </summary>
    public class EncryptAndCompress
    {
        private EncryptAndCompress() { }

        public static byte[] EncryptAndCompressBytes(byte[] Data, string Password, CompressLevel Level, string ZipEntry)
        {
            // Compression comes before encryption because encrypted output barely compresses.
            byte[] Compressed = ZipData.CompressData(Data, Level, ZipEntry);
            return ArtRijndaelManaged.EncryptBytes(Compressed, Password);
        }

        public static byte[] DecryptAndDecompressBytes(byte[] Data, string Password)
        {
            byte[] Decrypted = ArtRijndaelManaged.DecryptBytes(Data, Password);
            return ZipData.DecompressData(Decrypted);
        }

    }
}
