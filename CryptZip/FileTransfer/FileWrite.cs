using System;
using System.IO;

namespace CryptZip.FileTransfer
{
    /// <summary>
    /// This class is used to write a file to the disk.
    /// First of all, create an object of type FileWrite
    /// and pass the required parameters to it (please see
    /// its constructor). When you are done, call WriteFile()
    /// to write the file to the disk, then call CloseStream().
    /// </summary>
    public class FileWrite
    {
        FileStream _FileStream;
        byte[] _FileData;
        string _FileName;
        string _FileExtension;
        BinaryWriter _BinaryWriter;
        bool _WritingDone = false;

        /// <summary>
        /// This constructor creates a new FileWite object,
        /// which we can use later to write a file.
        /// Constructor initializes its members, and set up
        /// all necessary information and members to the class.
        /// </summary>
        /// <param name="FilePath">The file path to save the file, do not forget to pass the name of the file</param>
        /// <param name="FileData">The file data to save</param>
        public FileWrite(string FilePath, byte[] FileData)
        {
            // FileMode.Create creates the file or truncates an existing one as soon as the object
            // is built. The target is left empty even if WriteFile is never called.
            _FileStream = new FileStream(FilePath, FileMode.Create);
            _FileData = new byte[FileData.Length];
            // The data is copied, so the caller may reuse its array before WriteFile runs.
            Array.Copy(FileData, 0, _FileData, 0, FileData.Length);
            _FileName = Path.GetFileName(FilePath);
            // The extension keeps its leading dot. For example, "out/report.txt" gives FileName
            // "report.txt" and FileExtension ".txt". A path without an extension gives an empty
            // string.
            _FileExtension = Path.GetExtension(FilePath);
            _BinaryWriter = new BinaryWriter(_FileStream);
        }

        /// <summary>
        /// This method writes the file in its data to the
        /// disk.
        /// </summary>
        public void WriteFile()
        {
            // Writing a byte array writes the raw bytes with no length prefix.
            _BinaryWriter.Write(_FileData);
            // The flag is set only after Write returns, so it stays false if the write throws.
            _WritingDone = true;
        }

        /// <summary>
        /// This method close the file stream of the operation.
        /// It closes the file and any respective objects.
        /// </summary>
        public void CloseStream()
        {
            _FileStream.Close();
            _BinaryWriter.Close();
        }


        /// <summary>
        /// This property set the file data
        /// </summary>
        public byte[] FileData
        {
            set 
            {
                // This replaces the data for a later WriteFile call. Bytes already written are not
                // affected.
                _FileData = new byte[value.Length];
                Array.Copy(value, 0, _FileData, 0, value.Length);
            }
        }

        /// <summary>
        /// This property returns the name of the file.
        /// You can use this name to save the file later on
        /// </summary>
        public string FileName
        {
            get { return _FileName; }
        }

        /// <summary>
        /// This property returns the file extension
        /// </summary>
        public string FileExtension
        {
            get { return _FileExtension; }
        }

        /// <summary>
        /// This property if false if the file has not been written yet.
        /// Once the file has been written, this property becomes true,
        /// which means the FileData has been written to the disk.
        /// </summary>
        public bool WritingDone
        {
            get { return _WritingDone; }
        }
    }
}
