namespace CryptZip.Sniffing
{
    /// <summary>
    /// ARTProtocol is a different type from the ArtProtocol enum, because C# names are
    /// case-sensitive. This callback takes any captured packet of that type.
    /// </summary>
    public delegate void ARTProtocolPacketCallback(
        ARTProtocol ARTProtocolPacket);
    /// <summary>
    /// One callback per message kind follows, matching the request and acknowledgement pairs of
    /// ArtProtocol, including the secret key update pair.
    /// </summary>
    public delegate void ARTPubKeyReqCallback(
        ARTProtocol  ARTPubKeyReqPacket);
    public delegate void ARTPubKeyACKCallback(
        ARTProtocol ARTPubKeyACKPacket);
    public delegate void ARTSecretKeyCallback(
        ARTProtocol ARTSecretKeyPacket);
    public delegate void ARTSecretKeyUpdateCallback(
        ARTProtocol ARTSecretKeyUpdatePacket);
    public delegate void ARTSecretKeyACKCallback(
        ARTProtocol ARTSecretKeyACKPacket);
    public delegate void ARTSecretKeyUpdateACKCallback(
        ARTProtocol ARTSecretKeyUpdateACKPacket);
    public delegate void ARTMessageCallback(
        ARTProtocol ARTMessagePacket);
    public delegate void ARTMessageACKCallback(
        ARTProtocol ARTMessageACKPacket);
    public delegate void ARTFileNameCallback(
        ARTProtocol ARTFileNamePacket);
    public delegate void ARTFileNameACKCallback(
        ARTProtocol ARTFileNameACKPacket);
    public delegate void ARTFileSegCallback(
        ARTProtocol ARTFileSegPacket);
    public delegate void ARTFileSegACKCallback(
        ARTProtocol ARTFileSegACKPacket);
    public delegate void ARTEndConnectionCallback(
        ARTProtocol ARTEndConnectionPacket);
    public delegate void ARTEndConnectionACKCallback(
        ARTProtocol ARTEndConnectionACKPacket);
    /// <summary>
    /// IP Packet Call Back For Working With The IPPacket Reciveved
    /// by the Sniffer 
    /// </summary>
    public delegate void IPv4PacketCallback(
        IPv4Packet Packet);
    /// <summary>
    /// IP Packet Call Back For Working With the Fragment of
    /// an IP Packet Received by Sniffer
    /// </summary>
    public delegate void IPv4FragmentCallback(
        IPv4Packet Fragment);
}
