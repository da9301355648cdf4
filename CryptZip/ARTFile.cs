using System;

namespace CryptZip
{
    /// <summary>
    /// Instances are serialized before being wrapped in a packet, so every field must stay
    /// serializable.
    /// </summary>
    [Serializable]
    public class ARTFile
    {
        /// <summary>
        /// This is the name of the file to transfer
        /// </summary>
        public string FileName;
        /// <summary>
        /// This is the data of the file to transfer
        /// </summary>
        public byte[] FileData;

        /// <summary>
        /// This constructor creates an ARTFile object. ARTFile is the file that will be 
        /// serilaized and than incapsulated in ARTProtocol packet for file transfer
        /// </summary>
        /// <param name="_FileName">Name of the file</param>
        /// <param name="_FileData">Data of the file</param>
        public ARTFile(string _FileName, byte[] _FileData)
        {
            // A private copy is kept, so later changes to the caller's array do not change what
            // gets serialized. A null _FileData throws here.
            FileName = _FileName;
            FileData = new byte[_FileData.Length];
            
            //Copy data
            Array.Copy(_FileData, 0, FileData, 0, _FileData.Length);
        }
    }
}
