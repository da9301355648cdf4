using System.Text;
using CryptZip.TimeManagement;
using System.Security.Cryptography;

namespace CryptZip.ManageConnection
{
    /// <summary>
    /// This class is responsible for creating a connection between two hosts, so that an encreypted
    /// transfer can be initiated between the hosts using a preshared secret key.
    /// 
    /// ConnectionCompleted is an event that will be triggered when a connection is establsihed.
    /// ErrorOccured is an event that will be triggered when a connection could not be established.
    /// 
    /// So, the object will serve its users by letting them know whether a connection has been made
    /// or not.
    /// </summary>
    public class EstablishConnection
    {
        /// <summary>
        /// This enumerator defines the possible states of this object
        /// </summary>
        public enum EstablishConnectionState
        {
            NoConnection,
            PubKeyArrived,
            SecretKeyACKArrived,
            ConnectionEstablished,
            ConnectionReceived,
        }
        /// <summary>
        /// Source IP address of this connection request
        /// </summary>
        public string SourceIPAddress;
        /// <summary>
        /// Destination IP address of this connection request
        /// </summary>
        public string DestIPAddress;
        /// <summary>
        /// The preshared secret key between the hosts that we want to create a connection with
        /// </summary>
        private string SecretKey;

        /// <summary>
        /// The secondes to wait for before declaring that the connection has timeout
        /// </summary>
        private int SecondsToWaitFor;

        //events
        private ConnectionEstablishedCallback ConnectionCompletedHandler;
        /// <summary>
        /// Event that will be triggered when a connection with the remote destination host
        /// is establsihed.
        /// </summary>
        public event CryptZip.ManageConnection.ConnectionEstablishedCallback ConnectionCompleted
        {
            add { this.ConnectionCompletedHandler += value; }
            remove  { this.ConnectionCompletedHandler -= value; }
        }

        private ErrorEstablishingConnectionCallback ErrorOccuredHandler;
        /// <summary>
        /// Event that will be triggered when a connection with the remote destination host
        /// is not establsihed.
        /// </summary>
        public event CryptZip.ManageConnection.ErrorEstablishingConnectionCallback ErrorOccured
        {
            add { this.ErrorOccuredHandler += value; }
            remove { this.ErrorOccuredHandler -= value; }
        }
        /// <summary>
        /// The public key of the remote host in XML format, used to encrypt the
        /// pre-shared secret key during the key exchange process.
        /// </summary>
        public string PubKeyXMLString = null;
        /// <summary>
        /// This field saves the state of this object, it could be nothing,
        /// or awaiting the public key, or awaiting the secret key, or the connection
        /// has been completed, of a connection has been received.
        /// </summary>
        public EstablishConnectionState State = EstablishConnectionState.NoConnection;
        /// <summary>
        /// This is the object's constructor, it creates all necessary information for
        /// this object. The first parameter is the source IP address of this network
        /// while the second parameter is the destination IP addreess. The third parameter
        /// is the pre shared secret key that will be used to establish the connection
        /// and the fourth object is the seconds to wait for before declaring a connection
        /// expired.
        /// </summary>
        /// <param name="_SourceIPAddress"></param>
        /// <param name="_DestIPAddress"></param>
        /// <param name="_SecretKey"></param>
        /// <param name="_SecondsToWaitFor"></param>
        public EstablishConnection(string _SourceIPAddress, string _DestIPAddress, string _SecretKey, int _SecondsToWaitFor)
        {
            SourceIPAddress = _SourceIPAddress;
            DestIPAddress = _DestIPAddress;
            SecretKey = _SecretKey;
            SecondsToWaitFor = _SecondsToWaitFor;
        }

        /// <summary>
        /// This method is responsible to start the establising connection process, it get the pre-shared
        /// key, encrypt it using the public key provided as a reply from the remote host, it also fixes
        /// a time limit to start the process, if the time is surpassed and the process dis not go owell.
        /// The event handler is of err event, and that is; ErrorOccured.
        /// </summary>
        public void StartEstablishingConnection()
        {
            byte[] _NETData = System.Text.Encoding.UTF8.GetBytes("Hello");  // Say Hello
            ARTProtocol _SendPubKeyReq = new ARTProtocol(ArtProtocol.PublicKeyReq, false, 0, 
                                                            SourceIPAddress, DestIPAddress, _NETData);
            
            // Send a requst to get the remote host public key, which will be used to encrypt
            // the secret key in the later stages.
            _SendPubKeyReq.Send();

            // Start ticking, and making our specified time delay
            TimeManagement.TimeManagement _T = new TimeManagement.TimeManagement(0, 0, SecondsToWaitFor);
            _T.StartTicking();
            while (!_T.TimeIsUp)                        // Loop until time is up
            {
                if (State == EstablishConnectionState.PubKeyArrived)
                {
                    break;                              // Exit loop after getting the pub key
                }
            }
            if (State != EstablishConnectionState.PubKeyArrived || PubKeyXMLString == null)    // The public key is somehow not there
            {
                // Couldnt find out the remote host
                if (ErrorOccuredHandler != null)  // Trigger the event
                {
                    ErrorOccuredHandler(DestIPAddress);                   // IP address triggers the event to indicate
                                                        // which host caused it.
                }
                return;                                 // exit the method and back to caller
            }

            // Time to create an encrypted packet for the pre-shared
            // secret an send it to the remote host to fianlize the connection
            // Create an RSA key
            RSACryptoServiceProvider _RSA = new RSACryptoServiceProvider();

            // Import the public key received from the remote host
            _RSA.FromXmlString(PubKeyXMLString);
            
            // Encrypt with pub key, PKCS#1 v1.5 padding
            byte[] _EncryptedKey = _RSA.Encrypt(System.Text.Encoding.UTF8.GetBytes(SecretKey), false);
            _RSA.Clear();
            
            // Encrypted Packet
            ARTProtocol _EncryptedPacket = new ARTProtocol(ArtProtocol.SecretKey, false, 0,
                                                            SourceIPAddress, DestIPAddress,
                                                            _EncryptedKey);

            // Delivery it safely to its destination
            _EncryptedPacket.Send();

            // Start ticking again
            _T = new TimeManagement.TimeManagement(0 , 0 , SecondsToWaitFor);
            _T.StartTicking();

            // Time to wait for the secret key ACK message to confirm that it 
            // has been successfully processed.
            while (!_T.TimeIsUp)
            {
                if (State == EstablishConnectionState.SecretKeyACKArrived)
                {
                    // exit loop when succecssful
                    break;
                }
            }
            if (State != EstablishConnectionState.SecretKeyACKArrived)
            {
                // Count not find out the remote host
                // Cannot get remote key message for an unknown reason, maybe
                // timeout
                if (ErrorOccuredHandler != null)  // Trigger the event
                {
                    ErrorOccuredHandler(DestIPAddress);       // Trigger the event
                }
                return; // Back to caller
            }

            // Connection esablished conratulations ... when and only when this yep reached,
            // as otherwise the timer stoppped or a return to the caller happened due to
            // an error.
            State = EstablishConnectionState.ConnectionEstablished;
            if (ConnectionCompletedHandler != null)
            {
                // Trigger the event to indicate a connection
                // is completed.
                ConnectionCompletedHandler(this);
            }
        }
    }
}
