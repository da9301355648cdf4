using System;
using System.Text;

namespace CryptZip
{
    /// <summary>
    /// This class represents an IPv4Header in the IETF standard. The class defines the clear
    /// information in the header, and the class includes methods to calculate the checksum,
    /// get the information stored in the header, etc...
    /// </summary>
    public class IPv4Header
    {
        private byte[] p_RawHeader;
        private int p_Version;
        private int p_HeaderLength;
        private int p_TypeOfService;
        private int p_TotalLength;
        private int p_Identification;
        private bool p_DoNotFragment;
        private bool p_MoreFragments;
        private int p_FragmentOffset;
        private int p_TTL;
        private int p_Protocol;
        private int p_CheckSum;
        private string p_SourceAddress;
        private string p_DestAddress;

        /// <summary>
        /// This constructor creates and initializes an IPv4Header object, it sets up all the
        /// internal variables of the class using the initial information. This constructor
        /// takes 5 parameters. The first parameter is the more flag which indicates whether if
        /// there will be more fragment packets for this packet, the second parameter is the 
        /// fragment offset which indicates the number of the packet, the third parameter is 
        /// the source IP address, the fourth parameter is the destination IP address, and the
        /// last parameters is the packet data.
        /// </summary>
        /// <param name="SourceIPAddress">The source IP address of the packet</param>
        /// <param name="DestIPAddress">The destination IP address of the packet</param>
        /// <param name="Data">The Data of the packet</param>
        public IPv4Header(bool HasMore, ushort FragmentOffset, string SourceIPAddress, string DestIPAddress, byte[] Data)
        {
            p_RawHeader = CreateIPv4Header(HasMore, FragmentOffset, SourceIPAddress, DestIPAddress, Data);
            ParseHeader();

        }

        /// <summary>
        /// This constructor creates and initializes an IPv4Header object, it sets up all the
        /// internal variables of the class using the RawHeader passed as a parameter. This constructor
        /// takes 1 parameter which is an array of bytes representing the header to create the IPv4Header. 
        /// </summary>
        /// <param name="Header">A byte array of the clear header of an IPv4 packet</param>
        public IPv4Header(byte[] Header)
        {
            p_RawHeader = new byte[Header.Length];

            //Copy the Header to the internal header structure p_RawHeader
            Array.Copy(Header, 0, p_RawHeader, 0, Header.Length);
            ParseHeader();
        }

        /// <summary>
        /// This method checks the field in the header to make the final header structure that can be 
        /// transmitted normally using the Internet or other network.
        /// </summary>
        /// <param name="Header"></param>
        /// <returns></returns>
        private byte[] CreateIPv4Header(bool HasMore, ushort FragmentOffset, string SourceIPAddress, string DestIPAddress, byte[] Data)
        {
            //Temporary buffer for the header
            byte[] buffer = new byte[20];
            // t_Buffer is used to carry values more than 1 byte.
            byte[] t_Buffer = new byte[4];

            byte Version = 0x45;                            // Version of IPv4 is 4 because it takes the first 4 bits
            // Type of Service is 0 because it is not important.
            byte TypeOfService = 0x00;
            // This Identification is cascading because it is being sent by ordering
            // over the internet... i.e. cannot separate the IP on the network
            // so we will use Milliseconds.
            ushort Identification = (ushort)(DateTime.Now.Millisecond);
            // The fragment offset is same if there are no more fragments, otherwise
            // it must be updated as the following
            if (HasMore == true)
            {
                FragmentOffset |= 0x2000;   // Mask with 0010 0000  0000 000
            }
            byte TTL = 0xFF;                                 // Time to live = 255 hops
            byte ProtocolNumber = 0xFF;                        // Protocol number 255

            // Initial checksum is zero

            uint SourceAddress = IPAddressParser(SourceIPAddress);
            uint DestAddress = IPAddressParser(DestIPAddress);

            //assign the information in the corresponding fields in the temp buffer
            buffer[0] = Version;
            buffer[1] = TypeOfService;
            t_Buffer = BitConverter.GetBytes(Data.Length + 20);
            buffer[2] = t_Buffer[1];
            buffer[3] = t_Buffer[0];

            t_Buffer = BitConverter.GetBytes((uint)Identification);
            buffer[4] = t_Buffer[1];
            buffer[5] = t_Buffer[0];

            t_Buffer = BitConverter.GetBytes((uint)FragmentOffset);
            buffer[6] = t_Buffer[1];
            buffer[7] = t_Buffer[0];

            buffer[8] = TTL;
            buffer[9] = ProtocolNumber;

            t_Buffer = BitConverter.GetBytes(SourceAddress);

            // Source address has 4 bytes we fill other bytes after this process finishes
            buffer[12] = t_Buffer[3];
            buffer[13] = t_Buffer[2];
            buffer[14] = t_Buffer[1];
            buffer[15] = t_Buffer[0];

            t_Buffer = BitConverter.GetBytes(DestAddress);

            // Destination address also has 4 bytes we fill other bytes after this process finishes
            buffer[16] = t_Buffer[3];
            buffer[17] = t_Buffer[2];
            buffer[18] = t_Buffer[1];
            buffer[19] = t_Buffer[0];

            // Get the whole checksum 
            t_Buffer = BitConverter.GetBytes(CalculateCheckSum(buffer));
            // checksum takes 2 bytes
            buffer[10] = t_Buffer[0];
            buffer[11] = t_Buffer[1];

            // Return a header with allocated space of header buffer only
            return buffer;
        }

        /// <summary>
        /// This method parse the header, and gets the informations in it, which are
        /// important for us to update them in our internal variables.
        /// </summary>
        private void ParseHeader()
        {
            p_Version = p_RawHeader[0] >> 4;                           // first 4 bits are version
            p_HeaderLength = p_RawHeader[0] & 0x0F;                    // Header length is the following 4 bits
            p_TypeOfService = p_RawHeader[1];                          //t he TOS is the whole second byte
            ushort _Word = p_RawHeader[2];

            _Word <<= 0x08;
            _Word &= 0xFF00;
            _Word = (ushort)(_Word | p_RawHeader[3]);
            p_TotalLength = _Word;                                    // Total length is the third and fourth bytes

            _Word = p_RawHeader[4];
            _Word &= 0xFF;
            _Word <<= 0x08;
            _Word &= 0xFF00;
            _Word = (ushort)(_Word | p_RawHeader[5]);
            p_Identification = _Word;                                // The next word is the identification

            //Bolean expression for DoNotFragment
            byte _BoolFragment = p_RawHeader[6];
            // will show DontFragment flag in the 0100 0000 position in the 2 bytes
            byte _BoolDontFrag = (byte)(_BoolFragment & 0x40);
            if (_BoolDontFrag == 0x00)
            {
                p_DoNotFragment = false;
            }
            else
            {
                p_DoNotFragment = true;
            }

            //Boolean expression for MoreFragment
            byte _BoolMoreFrag = (byte)(_BoolFragment & 0x20);
            if (_BoolMoreFrag == 0x00)
            {
                p_MoreFragments = false;
            }
            else
            {
                p_MoreFragments = true;
            }
            // The first 3 bits are flags and the offset is 13 bits
            _Word = p_RawHeader[6];
            _Word &= 0xFF;
            _Word <<= 0x08;
            _Word &= 0xFF00;
            _Word = (ushort)(_Word | p_RawHeader[7]);

            // 1110 0000 0000 0000 will be let free because they indicate fragment flags
            _Word &= 0x1FFF;                                         // 0001 1111 1111 1111
            p_FragmentOffset = _Word;

            p_TTL = p_RawHeader[8];
            p_Protocol = p_RawHeader[9];

            _Word = p_RawHeader[10];
            _Word &= 0xFF;
            _Word <<= 0x08;
            _Word &= 0xFF00;
            _Word = (ushort)(_Word | p_RawHeader[11]);
            p_CheckSum = _Word;

            byte[] t_Buffer = new byte[4];
            // Get Source IP address from the byte array
            Array.Copy(p_RawHeader, 12, t_Buffer, 0, 4);
            p_SourceAddress = GetIPString(Combine4Bytes(t_Buffer));
            //Likewise
            Array.Copy(p_RawHeader, 16, t_Buffer, 0, 4);
            p_DestAddress = GetIPString(Combine4Bytes(t_Buffer));
        }

        /// <summary>
        /// This function takes two bytes in 16bit format word and converts them
        /// to a 16 bit unsigned int.
        /// </summary>
        /// <param name="Bytes">Byte array to transform into 16 bit unsigned integer</param>
        /// <returns></returns>
        private ushort Combine2Bytes(byte[] Bytes)
        {
            ushort _Temp = Bytes[0];
            _Temp <<= 8;
            ushort _Result = Bytes[1];
            return (ushort)(_Result | _Temp);
        }

        /// <summary>
        /// This function takes 16 bit unsigned integer and converts it into byte[]
        /// </summary>
        /// <param name="Value">Unsigned 16 bit integer to convert in a byte array</param>
        /// <returns></returns>
        public static byte[] DeCombine2Bytes(ushort Value)
        {
            byte[] _DeCombined = BitConverter.GetBytes(Value);
            byte _Temp = _DeCombined[0];
            _DeCombined[0] = _DeCombined[1];
            _DeCombined[1] = _Temp;
            return _DeCombined;
        }

        /// <summary>
        /// This function takes 32 bit unsigned integer and converts it into byte[]. Also,
        /// it converts the little endian format into the big endian format.
        /// </summary>
        /// <param name="Value">Unsigned 32 bit integer to convert in a byte array</param>
        /// <returns></returns>
        public static byte[] DeCombine4Bytes(uint Value)
        {
            byte[] _DeCombined = BitConverter.GetBytes(Value);
            byte _Temp = _DeCombined[0];
            _DeCombined[0] = _DeCombined[3];
            _DeCombined[3] = _Temp;
            _Temp = _DeCombined[1];
            _DeCombined[1] = _DeCombined[2];
            _DeCombined[2] = _Temp;

            return _DeCombined;
        }

        /// <summary>
        /// This function takes 4 bytes in a byte array and convert it to a 32 bit unsigned integer.
        /// Also, it deals with the big endian format and converts it into little endian format.
        /// </summary>
        /// <param name="Bytes"></param>
        /// <returns></returns>
        public static uint Combine4Bytes(byte[] Bytes)
        {
            uint Result = Bytes[0];
            Result <<= 8;
            Result |= Bytes[1];
            Result <<= 8;
            Result |= Bytes[2];
            Result <<= 8;
            Result |= Bytes[3];

            return Result;
        }

        /// <summary>
        /// This function calculates ones complement for the data array passed as a parameter. These data
        /// could be packet data or the header data.
        /// </summary>
        /// <param name="Data">The data to calculate the ones complement for</param>
        /// <returns>Returns the ones complement of the data</returns>
        private ushort CalculateCheckSum(byte[] Data)
        {
            int _Sum = 0;
            for (int i = 0; i < Data.Length; i += 2)
            {
                _Sum += BitConverter.ToUInt16(Data, i);
            }
            _Sum = (_Sum >> 16) + (_Sum & 0xFFFF);
            _Sum += (_Sum >> 16);

            return (ushort)~_Sum;

        }

        /// <summary>
        /// This function returns the IP address in a string format as a (dotted address) instead
        /// of the number representation.
        /// </summary>
        /// <param name="addr">The IP address in number format</param>
        /// <returns>The returned string for the IP address</returns>
        private string GetIPString(uint addr)
        {
            uint b1, b2, b3, b4;
            b1 = addr >> 24;
            b2 = (addr >> 16) & 0xFF;
            b3 = (addr >> 8) & 0xFF;
            b4 = addr & 0xFF;

            return String.Format("{0}.{1}.{2}.{3}", b1, b2, b3, b4);
        }

        /// <summary>
        /// This function parses an IP address that is passed as a parameter as a (dotted address)
        /// and returns an unsigned integer that represents the normal IP address that will
        /// be transmitted on the network.
        /// </summary>
        /// <param name="Address">The IP Address in (dotted address) format as a parameter</param>
        /// <returns>The returned IP Address in a unsigned integer format</returns>
        private uint IPAddressParser(string Address)
        {
            // Split to read individual bytes
            char[] delim = { '.' };
            string[] bytes = Address.Split(delim, 4);

            // Parse the strings into integers
            ushort[] ia = new ushort[4] { 0, 0, 0, 0 };
            for (int i = 0; i < 4; ++i)
            {
                ia[i] = Convert.ToUInt16(bytes[i]);
                ia[i] = (ushort)(ia[i] & 0xFF);
            }
            // Aggregate into one unsigned
            ia[0] = (ushort)((ia[1] | ((ia[0] << 8) & 0xFF00)));
            ia[2] = (ushort)((ia[3] | ((ia[2] << 8) & 0xFF00)));
            uint hl = ia[2] | ((uint)((ia[0] << 16) & 0xFFFF0000));
            return hl;
        }

        /// <summary>
        /// This property is used to get or set the RawHeader as a byte[]
        /// after any successful assignment the ParseHeader() method is
        /// called to parse the new header and assign its values in the 
        /// corresponding variables.
        /// </summary>
        public byte[] RawHeader
        {
            get
            {
                return p_RawHeader;
            }
            set
            {
                p_RawHeader = value;
                ParseHeader();
            }
        }

        /// <summary>
        /// This property is used to get or set the Version field of this header. 
        /// </summary>
        public int Version
        {
            get
            {
                return p_Version;
            }

            set
            {
                p_Version = value;
                // Mask with 0000 1111 will omit first 4 bits
                byte _Temp = p_RawHeader[0];
                _Temp &= 0x0F;

                // the new value shifted to hold the first 4 bits then
                // combined with _Temp
                byte _Value = (byte)value;
                _Value <<= 0x04;
                _Value |= _Temp;

                // finally, set the Header
                p_RawHeader[0] = _Value;

                // Recalculate the checksum after any updates so that
                // the updates take effect in the header
                p_CheckSum = ReCalculateCheckSum();
            }
        }

        /// <summary>
        /// This property is used to get or set the header length field of this header. 
        /// </summary>
        public int HeaderLength
        {
            get
            {
                return p_HeaderLength;
            }
            set
            {
                // Mask with 0x1111 0000 to omit the last 4 bits
                p_HeaderLength = value;

                // Mask with 1111 0000 removes the header length parts
                byte _Temp = p_RawHeader[0];
                _Temp &= 0xF0;

                // mask with 1111 removes the version parts as they were shifted right to the
                // last bits
                byte _Value = (byte)(value & 0x0F);
                _Value |= _Temp;

                // set the header
                p_RawHeader[0] = _Value;

                // Recalculate the checksum after any updates so that
                // the updates take effect in the header
                p_CheckSum = ReCalculateCheckSum();
            }
        }

        /// <summary>
        /// This property is used to get or set the TypeOfService field of this header. 
        /// </summary>
        public int TypeOfService
        {
            get
            {
                return p_TypeOfService;
            }
            set
            {
                // The type of service does not need complex manipulation
                p_RawHeader[1] = (byte)(value);

                // set the header
                p_TypeOfService = value;

                // Recalculate the checksum after any updates so that
                // the updates take effect in the header
                p_CheckSum = ReCalculateCheckSum();
            }
        }

        /// <summary>
        /// This property is used to get or set the TotalLength field of this header. 
        /// </summary>
        public int TotalLength
        {
            get
            {
                return p_TotalLength;
            }
            set
            {
                // set the header
                p_TotalLength = value;
                Array.Copy(DeCombine2Bytes((ushort)value), 0, p_RawHeader, 2, 2);

                // Recalculate the checksum after any updates so that
                // the updates take effect in the header
                p_CheckSum = ReCalculateCheckSum();
            }
        }

        /// <summary>
        /// This property is used to get or set the Identification field of this header. 
        /// </summary>
        public int Identification
        {
            get
            {
                return p_Identification;
            }
            set
            {
                // set the header
                p_Identification = value;
                Array.Copy(DeCombine2Bytes((ushort)value), 0, p_RawHeader, 4, 2);

                // Recalculate the checksum after any updates so that
                // the updates take effect in the header
                p_CheckSum = ReCalculateCheckSum();
            }
        }

        /// <summary>
        /// This property is used to get or set the DoNotFragment field of this header. 
        /// </summary>
        public bool DoNotFragment
        {
            get
            {
                return p_DoNotFragment;
            }
            set
            {
                p_DoNotFragment = value;
                // OR with 0100 0000
                if (value == true)
                {
                    p_RawHeader[6] = (byte)(p_RawHeader[6] | 0x40);
                }
                else
                {
                    p_RawHeader[6] = (byte)(p_RawHeader[6] & 0xBF);
                }
                // Recalculate the checksum after any updates so that
                // the updates take effect in the header
                p_CheckSum = ReCalculateCheckSum();
            }
        }

        /// <summary>
        /// This property is used to get or set the MoreFragments field of this header. 
        /// </summary>
        public bool MoreFragments
        {
            get
            {
                return p_MoreFragments;
            }
            set
            {
                p_MoreFragments = value;
                // OR with 0010 0000
                if (value == true)
                {
                    p_RawHeader[6] = (byte)(p_RawHeader[6] | 0x20);
                }
                else
                {
                    p_RawHeader[6] = (byte)(p_RawHeader[6] & 0xDF);   // AND with 1101 1111
                }
                // Recalculate the checksum after any updates so that
                // the updates take effect in the header
                p_CheckSum = ReCalculateCheckSum();
            }
        }

        /// <summary>
        /// This property is used to get or set the FragmentOffset field of this header. 
        /// </summary>
        public int FragmentOffset
        {
            get
            {

                return p_FragmentOffset;
            }
            set
            {
                // value is the new fragment offset
                p_FragmentOffset = value;
                // Extracting the bytes we then combine then
                byte[] _Temp = new byte[2];
                Array.Copy(p_RawHeader, 6, _Temp, 0, 2);
                ushort _Result = Combine2Bytes(_Temp);

                // omit the last 13 bits 1110 0000 0000 0000
                _Result &= 0xE000;
                // take the new value
                _Result |= (ushort)value;

                // now all the value is in the first half
                //copy it to the second half and clear the first half
                _Temp[0] = _Temp[1] = 0x00;

                // Decombine again to take the upper half and lower half seprately
                _Temp = DeCombine2Bytes(_Result);

                //Copy them again to set the header
                Array.Copy(_Temp, 0, p_RawHeader, 6, 2);

                // Recalculate the checksum after any updates so that
                // the updates take effect in the header
                p_CheckSum = ReCalculateCheckSum();
            }
        }

        /// <summary>
        /// This property is used to get or set the TTL field of this header. 
        /// </summary>
        public int TTL
        {
            get
            {

                return p_TTL;
            }
            set
            {
                p_TTL = value;
                p_RawHeader[8] = (byte)value;

                // Recalculate the checksum after any updates so that
                // the updates take effect in the header
                p_CheckSum = ReCalculateCheckSum();
            }
        }

        /// <summary>
        /// This property is used to get or set the Protocol field of this header. 
        /// </summary>
        public int Protocol
        {
            get
            {

                return p_Protocol;
            }
            set
            {
                p_Protocol = value;
                p_RawHeader[9] = (byte)value;

                // Recalculate the checksum after any updates so that
                // the updates take effect in the header
                p_CheckSum = ReCalculateCheckSum();
            }
        }

        /// <summary>
        /// This property is used to get or set the CheckSum field of this header. 
        /// </summary>
        public int CheckSum
        {
            get
            {
                return p_CheckSum;
            }
            set
            {
                p_CheckSum = value;
                byte[] _Temp = DeCombine2Bytes((ushort)value);
                Array.Copy(_Temp, 0, p_RawHeader, 10, 2);

                // Recalculate the checksum after any updates so that
                // the updates take effect in the header
                p_CheckSum = ReCalculateCheckSum();
            }
        }

        /// <summary>
        /// This property is used to get or set the SourceAddress field of this header. 
        /// </summary>
        public string SourceAddress
        {
            get
            {
                return p_SourceAddress;
            }
            set
            {

                p_SourceAddress = value;
                byte[] _Temp = DeCombine4Bytes(IPAddressParser(value));
                Array.Copy(_Temp, 0, p_RawHeader, 12, 4);

                // Recalculate the checksum after any updates so that
                // the updates take effect in the header
                p_CheckSum = ReCalculateCheckSum();
            }
        }

        /// <summary>
        /// This property is used to get or set the DestAddress field of this header. 
        /// </summary>
        public string DestAddress
        {
            get
            {
                return p_DestAddress;
            }
            set
            {
                p_DestAddress = value;
                byte[] _Temp = DeCombine4Bytes(IPAddressParser(value));
                Array.Copy(_Temp, 0, p_RawHeader, 16, 4);

                // Recalculate the checksum after any updates so that
                // the updates take effect in the header
                p_CheckSum = ReCalculateCheckSum();
            }
        }

        /// <summary>
        /// This function recalculate the checksum of the packet, and updates the corresponding
        /// field in the header. This method is called after any change in the header, to make
        /// the packet prepared for transmission.
        /// </summary>
        /// <returns>Returns the checksum</returns>
        private int ReCalculateCheckSum()
        {
            p_RawHeader[10] = p_RawHeader[11] = 0x00;       // Clear the current checksum

            // Calculate the checksum
            ushort _value = CalculateCheckSum(p_RawHeader);

            // Decombine and set the temp array
            byte[] _temp = BitConverter.GetBytes(_value);

            // Set the header
            p_RawHeader[10] = _temp[0];
            p_RawHeader[11] = _temp[1];

            // as the header holds it, most significant byte first
            return Combine2Bytes(_temp);
        }

        /// <summary>
        /// This function is used to get a string that represents the header and its information.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuilder _Header = new StringBuilder();
            string _NewLine = "\n";
            _Header.Append("[Version] : " + Version + _NewLine);
            _Header.Append("[Header Length] : " + HeaderLength + _NewLine);
            _Header.Append("[Type Of Service] : " + TypeOfService + _NewLine);
            _Header.Append("[Total Length] : " + TotalLength + _NewLine);
            _Header.Append("[Identification] : " + Identification + _NewLine);
            _Header.Append("[Do Not Fragment] : " + DoNotFragment + _NewLine);
            _Header.Append("[More Fragments] : " + MoreFragments + _NewLine);
            _Header.Append("[Fragment Offset] : " + FragmentOffset + _NewLine);
            _Header.Append("[TTL] : " + TTL + _NewLine);
            _Header.Append("[Protocol] : " + Protocol + _NewLine);
            _Header.Append("[Header Check Sum] : " + CheckSum + _NewLine);
            _Header.Append("[Source Address] : " + SourceAddress + _NewLine);
            _Header.Append("[Dest Address] : " + DestAddress + _NewLine);

            _Header.Append("[RawHeader] :-->" + Encoding.UTF8.GetString(RawHeader) + "<--");

            return _Header.ToString();
        }
    }
}
