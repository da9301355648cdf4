using System;
using System.Text;
using System.Net.Sockets;
using System.Net;

namespace CryptZip
{
    /// <summary>
    /// This class is an IPv4 packet, which it contains two object members. The first
    /// member is an IPv4Header that contains necessary data to relay the packet, while
    /// the second member is a byte array that contains the data of the packet.
    /// 
    /// Also, the class contains methods which are used to create, send, or receive a
    /// packet.
    /// </summary>
    public class IPv4Packet
    {
        protected byte[] Data;
        public IPv4Header PacketHeader;

        /// <summary>
        /// This constructor creates an IPv4Packet object using two parametes. The
        /// first is a header for the packet that is in the IPv4Header format, while
        /// the second parameter is a byte array to create a packet for it.
        /// </summary>
        /// <param name="PacketHeader">An IPv4 header to construct for the packet</param>
        /// <param name="Data">Data of the packet</param>
        public IPv4Packet(IPv4Header PacketHeader, byte[] Data)
        {
            this.PacketHeader = PacketHeader;
            this.Data = new byte[Data.Length];
            
            Array.Copy(Data, 0, this.Data, 0, Data.Length);
        }

        /// <summary>
        /// This constructor creates an IPv4Packet object using five parametes.
        /// These are the HasMore flag which indicates there are more fragments for the 
        /// packet, the FragmentOffset ushortfeger that indicates the fragment number in 
        /// the packet, the SourceIPAddress string that is the source IP address of the 
        /// packet, the DestIPAddress string that is the destination of the packet, and 
        /// a byte array to create a packet for it.
        /// </summary>
        /// <param name="HasMore">If the packet has more fragments, this parameter is true</param>
        /// <param name="FragmentOffset">This is the fragment number offset</param>
        /// <param name="SourceIPAddress">This is the source address on the network</param>
        /// <param name="DestIPAddress">This is the destination address on the network</param>
        /// <param name="Data">Data of the packet</param>
        public IPv4Packet(bool HasMore, ushort FragmentOffset, string SourceIPAddress, string DestIPAddress, byte[] Data)
        {
            PacketHeader = new IPv4Header(HasMore, FragmentOffset, SourceIPAddress, DestIPAddress, Data);
            this.Data = new byte[Data.Length];

            Array.Copy(Data, 0, this.Data, 0, Data.Length);
        }

        /// <summary>
        /// This constructor creates an IPv4Packet object using one parameter. This parameter
        /// is a byte array that contains a total raw packet with an IPv4 header. The constructor
        /// extracts the IPv4 header and save it in the PacketHeader member, also it extracts
        /// the data from the array and put it in the Data member.
        /// </summary>
        /// <param name="RawBytes"></param>
        public IPv4Packet(byte[] RawBytes)
        {
            byte[] _Header = new byte[20];
            
            //Copy the header from the RawBytes to the header
            Array.Copy(RawBytes, 0, _Header, 0, 20);
            PacketHeader = new IPv4Header(_Header);

            //Copy the data in the RawBytes to the Data
            Data = new byte[RawBytes.Length - 20];
            Array.Copy(RawBytes, 20, Data, 0, Data.Length);
        }

        /// <summary>
        /// This property is used to get or set the packet IPv4 Header
        /// </summary>
        public IPv4Header Header
        {
            get
            {
                return PacketHeader;
            }
            set
            {
                PacketHeader = value;
            }
        }

        /// <summary>
        /// This property is used to get or set the packet data
        /// </summary>
        public byte[] PacketData
        {
            get
            {
                return Data;
            }
            set
            {
                Data = new byte[value.Length];
                Array.Copy(value, 0, Data, 0, value.Length);
            }
        }

        /// <summary>
        /// This property is used to return the whole packet, including the 
        /// header and data of it in a byte array.
        /// </summary>
        public byte[] TotalPacketBytes
        {
            get
            {
                byte[] _Packet2Return = new byte[Data.Length + 20];

                Array.Copy(PacketHeader.RawHeader, 0, _Packet2Return, 0, 20);
                Array.Copy(Data, 0, _Packet2Return, 20, Data.Length);
                return _Packet2Return;
            }
        }
        
        /// <summary>
        /// This function is responsible for transmitting the data to the destination host
        /// </summary>
        /// <param name="Header"></param>
        /// <param name="Data"></param>
        /// <param name="DestAddress"></param>
        private void SendRawPacket(byte[] Header, byte[] Data, string DestAddress)
        {
            Console.WriteLine("Sending......................");
            Socket _RawSocket = new Socket(AddressFamily.InterNetwork, SocketType.Raw, ProtocolType.IP);
            _RawSocket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.HeaderIncluded, 1);
            _RawSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendTimeout, 1000);
           
            byte[] _Packet = new byte[Header.Length + Data.Length];
            Array.Copy(Header, 0, _Packet, 0, Header.Length);
            Array.Copy(Data, 0, _Packet, Header.Length, Data.Length);

            IPHostEntry _IPHostEntry = Dns.Resolve(DestAddress);
            IPEndPoint _IPEndPoint = new IPEndPoint(_IPHostEntry.AddressList[0], 0);
          

            _RawSocket.SendTo(_Packet, _Packet.Length, SocketFlags.DontRoute, _IPEndPoint);
            _RawSocket.Shutdown(SocketShutdown.Both);
            _RawSocket.Close();
        }

        /// <summary>
        /// This function sends the packet using the information in the header of the 
        /// packet
        /// </summary>
        public void Send()
        {
            SendRawPacket(PacketHeader.RawHeader, Data, PacketHeader.DestAddress);
        }

        /// <summary>
        /// This method returns a string that representst the packet, this string
        /// contains the Header of the packet and the data of the packet.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {

            return PacketHeader.ToString() + "\n[Packet Data] >>>" +
                                    Encoding.UTF8.GetString(Data) + "<<<";

        }

    }
}
