using System;
using System.Net;
using System.Net.Sockets;
using System.Collections;

using CryptZip.Profiles;

namespace CryptZip.Sniffing
{
	///
	///Sniffer class to handle incoming packets.
	///
	public class Sniffer
	{
		#region Events

		#region IpV4 Callbacks
		///
		///Callback that occurs whenever a IPv4 Packet is received.
		///
		public event IPv4PacketCallback IPv4PacketReceived;

		///
		///Callback that occurs when an IPv4 Fragment is recieved
		///
		public event IPv4FragmentCallback IPv4FragmentReceived;
		#endregion

		#region ARTProtocol Callbacks
		///
		///Callback that occurs when a ARTProtocol Packet is received.
		///
		public event ARTProtocolPacketCallback ARTProtocolPacketReceived;
		
		///
		///Callback occurs when a ARTProtocol PublicKeyReq Packet is received
		///
		public event ARTPubKeyReqCallback ARTPubKeyReqReceived;
		
		///
		///Callback occurs when a ARTProtocol PublicKeyACK Packet is received
		///
		public event ARTPubKeyACKCallback ARTPubKeyACKReceived;

		///
		///Callback occurs when a ARTProtocol SecretKey Packet is received
		///
		public event ARTSecretKeyCallback ARTSecretKeyReceived;

		///
		///Callback occurs when a ARTProtocol SecretKeyACK Packet is received
		///
		public event ARTSecretKeyACKCallback ARTSecretKeyACKReceived;

		///
		///Callback occurs when a ARTProtocol Message Packet is received
		///
		public event ARTMessageCallback ARTMessageReceived;

		///
		///Callback occurs when a ARTProtocol MessageACK Packet is received
		///
		public event ARTMessageACKCallback ARTMessageACKReceived;

		///
		///Callback occurs when a ARTProtocol FileName Packet is received
		///
		public event ARTFileNameCallback ARTFileNameReceived;

		///
		///Callback occurs when a ARTProtocol FileNameACK Packet is received
		///
		public event ARTFileNameACKCallback ARTFileNameACKReceived;

		///
		///Callback occurs when a ARTProtocol FileSeg Packet is received
		///
		public event ARTFileSegCallback ARTFileSegReceived;

		///
		///Callback occurs when a ARTProtocol FileSegACK Packet is received
		///
		public event ARTFileSegACKCallback ARTFileSegACKReceived;

		///
		///Callback occurs when a ARTProtocol EndConnection Packet is received
		///
		public event ARTEndConnectionCallback ARTEndConnectionReceived;

		///
		///Callback occurs when a ARTProtocol EndConnectionACK Packet is received
		///
		public event ARTEndConnectionACKCallback ARTEndConnectionACKReceived;

		///
		///Callback occurs when a ARTProtocol SecretKeyUpdate Packet is received
		///
		public event ARTSecretKeyUpdateCallback ARTSecretKeyUpdateReceived;

		///
		///Callback occurs when a ARTProtocol SecretKeyUpdateACK Packet is received
		///
		public event ARTSecretKeyUpdateACKCallback ARTSecretKeyUpdateACKReceived;
		#endregion

		#endregion

		#region Members
		///
		///Raw Socket.
		///
		private Socket RawSocket = null;

		///
		///Received Buffer Length
		///
		private int ReceivedBufferLength;

		///
		///Received Buffer
		///
		private byte[] ReceivedBuffer = null;

		///
		///Received IPv4 fragments go her.
		///
		private Hashtable ReceivedFragments = new Hashtable();
		#endregion

		#region Constructor

		///
		///Default constructor,  with 4k received buffer.
		///
		public Sniffer()
		{
			ReceivedBufferLength = 4096;

			ReceivedBuffer = new byte[ReceivedBufferLength];
		}

		///
		///Constructor with a specific MTU.
		///
		public Sniffer(int MTU)
		{
			ReceivedBufferLength = MTU;

			ReceivedBuffer = new byte[MTU];
		}

		#endregion

		#region Major Methods
		///
		///Creates and Binds a socket.
		///
		public void CreateAndBindSocket(string IPAddressToBindTo)
		{
			RawSocket = new Socket(AddressFamily.InterNetwork,
				SocketType.Raw, ProtocolType.IP);

			RawSocket.Blocking = false;

			RawSocket.Bind(new IPEndPoint(IPAddress.Parse(IPAddressToBindTo), 0));
		}

		///
		///Creates and binds to a local IP Address
		///
		public void CreateAndBindSocketToLocal()
		{
			RawSocket = new Socket(AddressFamily.InterNetwork,
				SocketType.Raw, ProtocolType.IP);

			RawSocket.Blocking = false;

			//get Ip Addresses to bind to.
			IPHostEntry HostInfo = Dns.GetHostByName(Dns.GetHostName());
			IPAddress[] IpAddr = HostInfo.AddressList;
			
			//now bind to
			RawSocket.Bind(new IPEndPoint(IpAddr[0], 0));
		}

		///
		///Sets a packet Capturing Option into promiscuous mode or normal.
		///
		public bool SetSocketOption(bool promiscuousMode)
		{
			bool returnVal = true;

			try
			{
				RawSocket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.HeaderIncluded, 1);

				RawSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontRoute, 1);

				if(promiscuousMode == true)
				{
					byte[] inarr = new byte[4] { 1, 0, 0, 0 };
					byte[] outarr = new byte[4];
					RawSocket.IOControl(IOControlCode.ReceiveAll, inarr, outarr);

					int val = outarr[0]+outarr[1]+outarr[2]+outarr[3];
					
					if(val != 0)
					{
						returnVal = false;
					}
				}
			}
			catch(Exception)
			{
				returnVal = false;
			}

			return returnVal;
		}

		///
		///Starts the loop that receives connections as they come in.
		///
		public void StartSniffing()
		{
			while(true)
			{
				IAsyncResult r = RawSocket.BeginReceive(ReceivedBuffer,0,ReceivedBufferLength,SocketFlags.None, 
					new AsyncCallback(this.CallReceive), null);
				
				int BufferRead = RawSocket.EndReceive(r);
				
				PacketReceived(ReceivedBuffer, BufferRead);		
			}
		}

		///
		///Callback for the asynchronous receive,  does nothing by default.
		///
		///
		protected virtual void CallReceive(IAsyncResult ar)
		{
		
		}

		///
		///If a packet is received this method copies it's memory into Packet
		///
		protected void PacketReceived(byte[] Buffer, int BufferLength)
		{
			// If the receive function worked without problem
			byte[] Packet = new byte[BufferLength];

			Array.Copy(Buffer, 0, Packet, 0, BufferLength);
			
			//CreateIPPacket
			IPv4Packet PacketReceived = new IPv4Packet(Packet);

			//put it in the correct session
			//should the packet just be checked to switch
			//and then do the callback
			if(!PacketReceived.PacketHeader.MoreFragments && PacketReceived.PacketHeader.FragmentOffset == 0)
			{
				PacketSwitcher(PacketReceived);
			}
			else
			{
				//otherwise throw it in the hashtable if it isn't
				//in there already and if it is,  then
				//throw it in the already existing frag sorted list
				if(ReceivedFragments.ContainsKey(PacketReceived.PacketHeader.Identification))
				{
					//well the packet is in the hashtable so find it
					//and stick it in correctly
					IDictionaryEnumerator FragHashEnum = ReceivedFragments.GetEnumerator();

					while(FragHashEnum.MoveNext())
					{
						if((int)FragHashEnum.Key == PacketReceived.PacketHeader.Identification)
						{
							//place it in the sorted list, in place of a copy of it
							//this has been found!
							((SortedList)FragHashEnum.Value)[
								PacketReceived.PacketHeader.FragmentOffset] = PacketReceived;
						}
					}
				}
				else
				{
					//otherwise if the packet isn't in the hashtable then create a new
					//sorted list for it.
					//place it in the sorted list
					SortedList NewSortedList = new SortedList();

					NewSortedList.Add(PacketReceived.PacketHeader.FragmentOffset, PacketReceived);

					//put it in the hashtable
					ReceivedFragments.Add(PacketReceived.PacketHeader.Identification, NewSortedList);
				}

				if(IPv4FragmentReceived != null)
				{
					//raise that callback
					IPv4FragmentReceived(PacketReceived);
				}
			}

			//now go through the hashtable and see if there are
			//any packets that are complete.
			CheckHashTable();
		}

		///
		///Checks the the packet passed in the 
		/// parameter does a switch
		///to see which type of ARTProtocol packet it is,  then
		///sets the corresponding event to be fired.
		///
		///Finally,  it raises the other events for the non-artprotocol packets.
		///
		private void PacketSwitcher(IPv4Packet Packet)
		{
			//first fire the IPv4Packet Recieved event
			if(IPv4PacketReceived != null)
				IPv4PacketReceived(Packet);

			//if the packet is an ARTPacket,  then we should fire those events!
			if(Packet.PacketHeader.Protocol == 255)
			{
				//convert the packet to an artocol packet first
				ARTProtocol ARTPacket = ARTProtocol.ConvertFromIPv4Packet(Packet);

				//fire the artprotocol event
				if(ARTProtocolPacketReceived != null)
					ARTProtocolPacketReceived(ARTPacket);

				switch(ARTPacket.ARTPacketProtocol.ToString())
				{
					case "SecretKeyUpdate":
						if(ARTSecretKeyUpdateReceived != null)
							ARTSecretKeyUpdateReceived(ARTPacket);
						break;
					case "SecretKeyUpdateACK":
						if(ARTSecretKeyUpdateACKReceived != null)
							ARTSecretKeyUpdateACKReceived(ARTPacket);
						break;
					case "EndConnection":
						if(ARTEndConnectionReceived != null)
							ARTEndConnectionReceived(ARTPacket);
						break;
					case "EndConnectionACK":
						if(ARTEndConnectionACKReceived != null)
							ARTEndConnectionACKReceived(ARTPacket);
						break;
					case "FileName":
						if(ARTFileNameReceived != null)
							ARTFileNameReceived(ARTPacket);
						break;
					case "FileNameACK":
						if(ARTFileNameACKReceived != null)
							ARTFileNameACKReceived(ARTPacket);
						break;
					case "FileSegment":
						if(ARTFileSegReceived != null)
							ARTFileSegReceived(ARTPacket);
						break;
					case "FileSegmentACK":
						if(ARTFileSegACKReceived != null)
							ARTFileSegACKReceived(ARTPacket);
						break;
					case "Message":
						if(ARTMessageReceived != null)
							ARTMessageReceived(ARTPacket);
						break;
					case "MessageACK":
						if(ARTMessageACKReceived != null)
							ARTMessageACKReceived(ARTPacket);
						break;
					case "PublicKeyACK":
						if(ARTPubKeyACKReceived != null)
							ARTPubKeyACKReceived(ARTPacket);
						break;
					case "PublicKeyReq":
						if(ARTPubKeyReqReceived != null)
							ARTPubKeyReqReceived(ARTPacket);
						break;
					case "SecretKey":
						if(ARTSecretKeyReceived != null)
							ARTSecretKeyReceived(ARTPacket);
						break;
					case "SecretKeyACK":
						if(ARTSecretKeyACKReceived != null)
							ARTSecretKeyACKReceived(ARTPacket);
						break;
				}
			}
		}

		///
		///Method searched through the hastable to see if
		/// a packet has been placed into the hashtable with all
		///its frags specified,  if the packet is complete then
		///an event is raised
		///
		private void CheckHashTable()
		{
			//get enumerator over a copy,  so entries can be removed while going through it
			IDictionaryEnumerator FragmentEnum = ((Hashtable)ReceivedFragments.Clone()).GetEnumerator();

			while(FragmentEnum.MoveNext())
			{
				if(IsCompleted((SortedList)FragmentEnum.Value))
				{
					//fire the events for the completed packet
					PacketSwitcher(GetCompletePacket((SortedList)FragmentEnum.Value));
					
					//now remove the fragment
					ReceivedFragments.Remove(FragmentEnum.Key);
				}
			}
		}

		///
		///Check a sorted list of fragments to see if it is a complete packet.
		///
		private bool IsCompleted(SortedList FragmentsList)
		{
			//get the last fragment
			IPv4Packet LastFragment = (IPv4Packet)FragmentsList.GetByIndex(FragmentsList.Count - 1);

			//the length of the whole packet, known once its last fragment has arrived
			int LenToCheck = LastFragment.PacketHeader.MoreFragments ? -1 : 20 + LastFragment.PacketHeader.FragmentOffset * 8 + LastFragment.PacketData.Length;

			//the ipv4 header length, then each fragment's data added to it
			int TotalLen = 20;

			//time to trim
			FragmentsList.TrimToSize();

			//time to add up all the data
			for(int i = 0; i < FragmentsList.Capacity; i++)
			{
				//current fragment
				IPv4Packet CurrentFragment = (IPv4Packet)FragmentsList.GetByIndex(i);

				//add to the count as you go along
				TotalLen += CurrentFragment.PacketData.Length;
			}

			//after all this time we should get a result!
			return LenToCheck == TotalLen;
		}

		///
		///Gets a complete packet from the packet passed in FragmentsList.
		///
		private IPv4Packet GetCompletePacket(SortedList FragmentsList)
		{
			//initial packet
			IPv4Packet InitialPacket = new IPv4Packet(((IPv4Packet)FragmentsList.GetByIndex(0)).PacketHeader, new byte[((IPv4Packet)FragmentsList.GetByIndex(0)).PacketData.Length]);

			//create the new packet data, as long as all the fragments together
			IPv4Packet LastFragment = (IPv4Packet)FragmentsList.GetByIndex(FragmentsList.Count - 1);
			byte[] NewData = new byte[LastFragment.PacketHeader.FragmentOffset * 8 + LastFragment.PacketData.Length];

			//place data into the packet data
			//get through all the fragments
			for(int i = 0; i < FragmentsList.Capacity; i++)
			{
				//current fragment
				IPv4Packet CurrentFragment = (IPv4Packet)FragmentsList.GetByIndex(i);

				//copy this fragments data
				Array.Copy(CurrentFragment.PacketData, 0, NewData, CurrentFragment.Header.FragmentOffset * 8, CurrentFragment.PacketData.Length);
			}

			
			InitialPacket.PacketData = NewData;

			//return the packet
			return InitialPacket;
		}


		///
		///Gets the Sniffers raw socket
		///
		public Socket SnifferSocket
		{
			get { return RawSocket; }
		}

		///
		///Allows the raw socket to shutdown
		///
		public void SocketShutDown()
		{
			RawSocket.Shutdown(SocketShutdown.Both);

			RawSocket.Close();
		}
		#endregion
	}
}
