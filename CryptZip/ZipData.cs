/*
 * Packs a byte array into a single-entry zip archive held in memory, and reads it back out. The
 * output of CompressData is valid input for DecompressData. Both methods are static and share no
 * state.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
namespace CryptZip
{
    /// <summary>
    /// Represent Zip Data Compression
    /// </summary>
    public class ZipData
    {
        #region "Contructor"
        /// <summary>
        /// A private contructor to disallow this class to be instantiated
        /// </summary>
        private ZipData()
        {
        }
        #endregion

        #region "Compression and Decompression Functions"
        /// <summary>
        /// Compresses the byte array
        /// </summary>
        /// <param name="DataToCompress">The data to be compressed</param>
        /// <returns>compressed data</returns>
        public static byte[] CompressData(
            byte[] DataToCompress,
            CompressLevel Level,
            string ZipEntryName)
        {
            // Any failure inside, such as a null DataToCompress, surfaces as a plain Exception
            // with this fixed message.
            try
            {
                MemoryStream ms = new MemoryStream();
                ZipEntry ZipEntryObject = new ZipEntry(ZipEntryName);
                ZipOutputStream os = new ZipOutputStream(ms);
                // The enum value is used as the level, so Store gives 0 and BestCompression gives
                // 9.
                os.SetLevel((int)Level);
                // The entry must be opened before any byte is written, and all data goes into this
                // one entry.
                os.PutNextEntry(ZipEntryObject);
                for (int i = 0; i < DataToCompress.Length; i++)
                {
                    os.WriteByte(DataToCompress[i]);
                }
                // Finish completes the archive before ms is read, and ToArray still works after
                // Close.
                os.Finish();
                os.Close();
                return ms.ToArray();
            }
            catch
            {
                throw new Exception("[ZipData.ZipData.CompressData] Error In Compressing Data");
            }
        }
        /// <summary>
        /// Decompress Function
        /// </summary>
        /// <param name="DataToDecompress">Data to be Decompressed</param>
        /// <returns>Decompress Data</returns>
        public static byte[] DecompressData(byte[] DataToDecompress)
        {
            // There is no try block here, so a malformed archive fails with the library's own
            // exception.
            MemoryStream InputStream = new MemoryStream(DataToDecompress);
            ZipInputStream ZipInputObject = new ZipInputStream(InputStream);
            MemoryStream OutputStream =  new MemoryStream();
            // Only the first entry is read and any later entries are ignored. An archive with no
            // entries throws.
            if (ZipInputObject.GetNextEntry() != null)
            {
                // The entry is read in 128-byte chunks, so 300 bytes come back as reads of 128,
                // 128 and 44, and a read of 0 ends the loop.
                byte[] Buffer = new byte[128];
                int size = 0;
                while (true)
                {
                    size = ZipInputObject.Read(Buffer, 0, Buffer.Length);
                    if (size > 0)
                    {
                        OutputStream.Write(Buffer, 0, size);
                    }
                    else //End of Stream
                    {
                        break; // from while
                    }
                }
            }
            else
            {
                throw new Exception(
                    "[ZipData.ZipData.DecompressData] No Entry Found\n");
            }
            return OutputStream.ToArray();
        }
        #endregion
    }
}
