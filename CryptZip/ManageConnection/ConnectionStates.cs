namespace CryptZip.ManageConnection
{
    /// <summary>
    /// Tells whether a connection is being established now
    /// </summary>
    public enum EstablishConnectionState
    {
        /// <summary>
        /// Value 0, so any unset field of this type starts here.
        /// </summary>
        NoConnection,
        PubKeyArrived,//the public key has arrived
        SecretKeyACKArrived,//the secret key's acknowledgement has arrived
        ConnectionEstablished//the connection is established
    }
    /// <summary>
    /// Tells whether a connection is being received now
    /// </summary>
    public enum ReceiveConnectionState
    {
        /// <summary>
        /// Also value 0 and the default.
        /// </summary>
        NoConnection,
        SecretKeyArrived,//the secret key has arrived
        ConnectionReceived//the connection is received
    }
}
