using System.Text;
using System.Security.Cryptography;

using CryptZip.TimeManagement;

namespace CryptZip.ManageConnection
{
	/// 
	///Manages receiving a connection.
	///
	public class ReceiveConnection
	{
		///
		///Source IP Address of the User
		///
		private string SourceIPAddress;

		///
		///Destination IP Address of the Receiving User
		///
		public string DestIPAddress;
	
		///
		///Time in seconds to wait for replies
		///
		private int SecondsToWaitFor;

		///
		///Destination secret key
		///
		public string DestSecretKey;
		
		#region Events
		///
		///This delegate will get called when ReceiveConnection protocol
		///has completed.
		///
		public event ConnectionReceivedCallback ConnectionCompleted;
		
		///
		///This delegate will get called when a SecretKeyACK ARTProtocol
		///packets is received .
		///
		public event SecretKeyReceivedCallback SecretKeyReceived;

		///
		///This delegate will get called when an error happens while receiving 
		///a connection
		///
		public event ErrorReceivingConnectionCallback ErrorOccured;
		#endregion
		
		#region Members
		///
		///CryptoServiceProvider object which provides our
		///asymmetric cryptography
		///
		RSACryptoServiceProvider RSAObject = null;
		
		///
		///Possible States that the connection can be in.
		///
		public ReceiveConnectionState State = ReceiveConnectionState.NoConnection;

		///
		///Encrypted secret key received from destination user.
		///
		public byte[] EncryptedSecretKey = null;
		#endregion
		
		///
		///Default Constucotr
		///
		public ReceiveConnection(string SourceIPAddress, string DestIPAddress, int SecondsToWaitFor)
		{
			this.SourceIPAddress = SourceIPAddress;
			this.DestIPAddress = DestIPAddress;
			this.SecondsToWaitFor = SecondsToWaitFor;
		}

		///
		///This method starts the connection establishment protocol.
		/// 
		public void StartRecievingConnection()
		{
			RSAObject = new RSACryptoServiceProvider();

			//send the public key to the other user
			//wait for response
			
			//get public key
			string XmlPubKey = RSAObject.ToXmlString(false);
			
			//Create a protocol object
			ARTProtocol PublicKeyACK = new ARTProtocol(ArtProtocol.PublicKeyACK, false, 0, 
				SourceIPAddress, DestIPAddress, Encoding.UTF8.GetBytes(XmlPubKey));

			//send the reply
			PublicKeyACK.Send();

			//now wait for a SecretKey
			
			//create object for time management
			CryptZip.TimeManagement.TimeManagement tm = new CryptZip.TimeManagement.TimeManagement(0, 0, SecondsToWaitFor);

			//start ticking
			tm.StartTicking();

			while(!tm.TimeIsUp)
			{
				//if we received the secret key then break here
				if(State == ReceiveConnectionState.SecretKeyArrived)
					break;
			}

			if(State != ReceiveConnectionState.SecretKeyArrived || EncryptedSecretKey == null)
			{
				//report that the secret key did not arrive on time		
				if(ErrorOccured != null)
					ErrorOccured(DestIPAddress);

				//simply return because the connection
				//has not been established
				return;
			}
			
			//transform the received key into a string
			try
			{
				DestSecretKey = Encoding.UTF8.GetString(RSAObject.Decrypt(EncryptedSecretKey, false));
			}
			catch(CryptographicException)
			{
				//a key that does not decrypt is an error too
				if(ErrorOccured != null)
					ErrorOccured(DestIPAddress);
				return;
			}

			//raise the event that a SecretKey has been received
			if(this.SecretKeyReceived != null)
				SecretKeyReceived(DestIPAddress, DestSecretKey);

			//now send an acknowledgment to the source user.
			ARTProtocol SecretKeyACK = new ARTProtocol(ArtProtocol.SecretKeyACK, false, 0, SourceIPAddress, DestIPAddress, Encoding.UTF8.GetBytes("Thanks"));
			
			SecretKeyACK.Send();

			//now the connection has been established
			State = ReceiveConnectionState.ConnectionReceived;

			//raise the event
			if(this.ConnectionCompleted != null)
				ConnectionCompleted(this);
		}

		///
		///Possible states of a connection
		///
		public enum ReceiveConnectionState
		{
			///
			///No connection has been established
			///
			NoConnection,

			///
			///Secret Key sent from peer has arrived
			///
			SecretKeyArrived, 

			///
			///Connection has been established
			///
			ConnectionReceived					 
		}
	}
}
