/*
 * Declares callback delegates for connection events, which pass the received or established
 * connection object, a terminal address with its secret key, or the address of a failed
 * connection.
 */
namespace CryptZip.ManageConnection
{
    public delegate void ConnectionReceivedCallback(ReceiveConnection ReceiveConnectionObject);
    public delegate void ConnectionEstablishedCallback(EstablishConnection EstablishConnectionObject);
    public delegate void SecretKeyReceivedCallback(string TerminalIPAddress,string SecretKey);
    public delegate void ErrorEstablishingConnectionCallback(string ConnectionIPAddress);
    public delegate void ErrorReceivingConnectionCallback(string ConnectionIPAddress);
}
