using System;
using System.IO;

namespace CryptZip.FileTransfer
{
    /// <summary>
    /// This class is used to Read a file from the disk.
    /// Once an object of type FileRead is created, you can
    /// use the method ReadFile to read a file from the disk
    /// to make it as a byte[], which byte later be used
    /// for later operations considering the file. Call CloseStream
    /// when you are done.
    /// </summary>
    public class FileRead
    {
        FileStream _FileStream;
        byte[] _FileData;
        string _FileName;
        string _FileExtension;
        BinaryReader _BinaryReader;
        bool _ReadingDone = false;
        Int64 _FileSize;


        /// <summary>
        /// This constructor create a new FileRead object which be used to read
        /// a file, make it as a byte array and carry other file operation functions
        /// that are necessary to carry out a complete file read.
        /// Constructror initializes the object members, and get the information necessary
        /// form the file passed as a parameter.
        /// </summary>
        public FileRead(string FilePath)
        {
            _FileStream = new FileStream(FilePath, FileMode.Open, FileAccess.Read);
            _FileData = new byte[_FileStream.Length];
            _FileName = Path.GetFileName(FilePath);
            _FileExtension = Path.GetExtension(FilePath);
            _BinaryReader = new BinaryReader(_FileStream);
            _FileSize = _FileStream.Length;


        }

        /// <summary>
        /// This metod reads the file that is passed as a parameter
        /// to the constructor, it saves the file data in the FileData
        /// object which is a byte[] object. Once method is called,
        /// ReadingDone property becomes true, indicating that the reading
        /// operation has been completed.
        /// </summary>
        public void ReadFile()
        {
            for (Int64 i = 0; i < _FileData.Length; ++i)
            {
                _FileData[i] = _BinaryReader.ReadByte();
            }
            _ReadingDone = true;
        }

        /// <summary>
        /// Once the reading operation is completed, ReadingDone
        /// property becomes true. CloseStream() method close the File stream. 
        /// </summary>
        public void CloseStream()
        {
            _FileStream.Close();
            _BinaryReader.Close();
        }



        /// <summary>
        /// This property returns the FileData. 
        /// the file data is returned in byte[]
        /// </summary>
        public byte[] FileData
        {
            get { return _FileData; }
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
        /// This property if false if the file has not been read yet.
        /// Once the file has been read, this property becomes true,
        /// which means the FileData is ready for processing
        /// </summary>
        public bool ReadingDone
        {
            get { return _ReadingDone; }
        }

        /// <summary>
        /// This property returns the File size in bytes
        /// </summary>
        public Int64 FileSize
        {
            get { return _FileSize; }
        }

    }
}
