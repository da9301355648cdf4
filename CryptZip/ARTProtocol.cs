using System;

namespace CryptZip
{
    /// <summary>
    /// This class is derived from ARTIPv4Packet and defines a packet that uses Art Protocol our
    /// "invention". This class adds a feature which is identifying a packet to be of some type
    /// of the official Art Protocol Packet, it adds to the whole packet a feature which be a preamble
    /// before the data, this Art Protocol is a single byte identifier.
    /// </summary>
    public class ARTProtocol : ARTIPv4Packet
    {
        private ArtProtocol _ARTPacketProtocol;
        
        /// <summary>
        /// This constructor constructs an ARTProtocol object. This constructor takes
        /// six parameters to construct. The first parameter is the ArtProtocol Type
        /// This parameter should be one of the official ArtProtocol types, and must not
        /// conflict with the rest, the second parameter indicates if this packet has more
        /// fragments, the third parameter is fragment offset which indicates the position
        /// of the packet in the total File, the fourth parameter is the source IP address,
        /// and the fifth parameter is the destination IP address and the sixth is a byte
        /// array of the packet data.
        /// </summary>
        /// <param name="Protocol"></param>
        /// <param name="HasMore"></param>
        /// <param name="FragmentOffset"></param>
        /// <param name="SourceIPAddress"></param>
        /// <param name="DestIPAddress"></param>
        /// <param name="NETData"></param>
        public ARTProtocol(ArtProtocol Protocol, bool HasMore, ushort FragmentOffset, string SourceIPAddress, string DestIPAddress, byte[] NETData)
                : base(HasMore, FragmentOffset, SourceIPAddress, DestIPAddress, NETData)
        {
            // create packet construct a packet with space of 1
            // for Protocol which is carried in the packet
            byte[] _NewPacket = new byte[NETData.Length + 1];
            _ARTPacketProtocol = Protocol;
            // Place the Protocol on the first byte of the packet.
            _NewPacket[0] = (byte)Protocol;

            //Copy the NETData packet after the first byte
            Array.Copy(NETData, 0, _NewPacket, 1, NETData.Length);
            PacketData = _NewPacket;
        }

        /// <summary>
        /// This property returns the Packet Protocol type
        /// </summary>
        public ArtProtocol ARTPacketProtocol
        {
            get
            {
                return (ArtProtocol)Data[0];
            }
        }

        /// <summary>
        /// This property returns the Packet data without the Protocol type
        /// </summary>
        public byte[] PacketNetData
        {
            get
            {
                byte[] _NetData = new byte[Data.Length - 1];
                Array.Copy(Data, 1, _NetData, 0, _NetData.Length);

                return _NetData;
            }
        }

        /// <summary>
        /// This static method constructs an ARTProtocol packet from an IPv4Packet
        /// passed as a parameter to it. 
        /// </summary>
        /// <param name="PacketToHandle"></param>
        /// <returns></returns>
        public static ARTProtocol ConvertFromIPv4Packet(IPv4Packet PacketToHandle)
        {
            // make a dummy array to carry the packet data without the Art Protocol
            // type
            byte[] PacketNetData = new byte[PacketToHandle.PacketData.Length - 1];
            // make a copy without the first byte, which is the Art.Protocol type
            Array.Copy(PacketToHandle.PacketData, 1, PacketNetData, 0, PacketNetData.Length);

            // Art Protocol Type of the packet
            ArtProtocol _PacketProtocol = (ArtProtocol)PacketToHandle.PacketData[0];
            ARTProtocol _Packet = new ARTProtocol(_PacketProtocol, 
                                                  PacketToHandle.PacketHeader.MoreFragments,
                                                (ushort)PacketToHandle.PacketHeader.FragmentOffset,
                                                PacketToHandle.PacketHeader.SourceAddress,
                                                PacketToHandle.PacketHeader.DestAddress,
                                                PacketNetData);
            return _Packet;
        }

        /// <summary>
        /// This method encrypts the packet data using a password passed as a string parameter
        /// It overrides the parent ARTIPv4Packet encryption method because the protocol type
        /// byte should not be encrypted or changed
        /// </summary>
        /// <param name="Password"></param>
        public override void  EncryptAndCompressData(string Password)
        {
 	        byte ArtProtocol = Data[0];
            byte[] Temp = new byte[Data.Length - 1];
            Array.Copy(Data, 1, Temp, 0, Temp.Length);
            byte[] EncryptedTemp = EncryptAndCompress.EncryptAndCompressBytes(Temp, Password, CompressLevel.BestCompression, "ARTIPv4Packet");
            Data = new byte[EncryptedTemp.Length + 1];
            Data[0] = ArtProtocol;
            Array.Copy(EncryptedTemp, 0, Data, 1, EncryptedTemp.Length);
            
        }

        /// <summary>
        /// This method decrypts the packet data using a password passed as a string parameter
        /// It overrides the parent ARTIPv4Packet decryption method because the protocol type
        /// byte should not be encrypted or changed
        /// </summary>
        /// <param name="Password"></param>
        public override void DecryptAndDecompressData(string Password)
        {
            byte ArtProtocol = Data[0];
            byte[] Temp = new byte[Data.Length - 1];
            Array.Copy(Data, 1, Temp, 0, Temp.Length);
            byte[] DecryptedTemp = EncryptAndCompress.DecryptAndDecompressBytes(Temp, Password);
            Data = new byte[DecryptedTemp.Length + 1];
            Data[0] = ArtProtocol;
            Array.Copy(DecryptedTemp, 0, Data, 1, DecryptedTemp.Length);
        }

    }
}
