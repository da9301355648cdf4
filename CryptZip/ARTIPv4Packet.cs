namespace CryptZip
{
    /// <summary>
    /// This class represents an ARTIPv4Packet, which is derived from IPv4Packet class in our program.
    /// ARTIPv4Packet has both EncryptAndCompressData() and DecryptAndDecompressData().
    /// This class is only for simplicity purpose, so all functions that are dealing with
    /// encrypting, decrypting, compressing, and decompressing are in this class, rather
    /// in IPv4Packet class.
    /// </summary>
    public class ARTIPv4Packet : IPv4Packet
    {
        /// <summary>
        /// This constructor create an ARTIPv4Packet object based on two parameters.
        /// The first parameter is an IPv4 header, which the packet should have while the second
        /// parameter is the data of the packet it self in a byte array.
        /// </summary>
        /// <param name="PacketHeader">An IPv4 header to construct for the packet</param>
        /// <param name="Data">Data of the packet</param>
        public ARTIPv4Packet(IPv4Header PacketHeader, byte[] Data) : base(PacketHeader, Data) { }

        /// <summary>
        /// This constructor construct an ARTIPv4Packet object based on five parameters.
        /// The first parameter is a flag identifiying if there are more fragments for this packet
        /// the second parameter is the postion on the outgoing packet, the third parameter is the
        /// source IP address, the fourth parameter is the destination IP address, and the last
        /// parameter is the packet data.
        /// </summary>
        /// <param name="HasMore">If the packet has more fragments, this parameter is true</param>
        /// <param name="FragmentOffset">This is the fragment number offset</param>
        /// <param name="SourceIPAddress">This is the source address on the network</param>
        /// <param name="DestIPAddress">This is the destination address on the network</param>
        /// <param name="Data">Data of the packet</param>
        public ARTIPv4Packet(bool HasMore, ushort FragmentOffset, string SourceIPAddress, string DestIPAddress, byte[] Data)
            : base(HasMore, FragmentOffset, SourceIPAddress, DestIPAddress, Data) { }

        /// <summary>
        /// This constructor constructs an ARTIPv4Packet object from a byte array
        /// which represents the whole packet. The first 20 bytes in the byte array
        /// are the IPv4 Header, while the rest are the packet data.
        /// </summary>
        /// <param name="RawBytes"></param>
        public ARTIPv4Packet(byte[] RawBytes) : base(RawBytes) { }

        /// <summary>
        /// This method encrypts the packet data using a password passed as a string parameter
        /// and compress the data
        /// </summary>
        /// <param name="Password">The encryption password</param>
        public virtual void EncryptAndCompressData(string Password)
        {
                // Data is replaced in place by the processed bytes. Calling this twice wraps the
                // payload twice, and then one DecryptAndDecompressData call no longer restores the
                // original. BestCompression trades extra processing time for a smaller payload.
                Data = EncryptAndCompress.EncryptAndCompressBytes(Data, Password, CompressLevel.BestCompression, "ARTIPv4Packet");
        }

        /// <summary>
        /// This method decrypts the packet data using a password passed as a string parameter.
        /// and decompress the data
        /// </summary>
        /// <param name="Password">The decryption password</param>
        public virtual void DecryptAndDecompressData(string Password)
        { 
            // This undoes EncryptAndCompressData. It expects Data to be the bytes that method
            // produced and the same password that was used there. Data is overwritten with the
            // result, so the previous bytes are no longer held by the packet.
            Data = EncryptAndCompress.DecryptAndDecompressBytes(Data, Password);
        }
    }
}
