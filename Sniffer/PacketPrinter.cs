/*
 * Starts a packet sniffer and prints every IPv4 packet it reports to the console. The sniffer
 * binds to the address given as the first argument, or to a local address when none is given, and
 * then starts sniffing; each packet arrives through the callback.
 */
using System;
using CryptZip.Sniffing;
using CryptZip;

namespace Sniffer
{
    class PacketPrinter
    {
        [STAThread]
        static void Main(string[] args)
        {
            CryptZip.Sniffing.Sniffer Sniff = new CryptZip.Sniffing.Sniffer(65536);
            if (args.Length > 0)
                Sniff.CreateAndBindSocket(args[0]);
            else
                Sniff.CreateAndBindSocketToLocal();
            Sniff.SetSocketOption(true);
            // The handler is attached before StartSniffing so that packets received once sniffing
            // begins reach it.
            Sniff.IPv4PacketReceived += new IPv4PacketCallback(Sniff_IPv4PacketReceived);
            Sniff.StartSniffing();
        }

        static void Sniff_IPv4PacketReceived(IPv4Packet Packet)
        {
            Console.WriteLine("-------------------------------------------------");
            Console.WriteLine("-------------------------------------------------");
            // Each packet's text sits between two separator lines on each side, which keeps
            // neighbouring packets apart.
            Console.WriteLine(Packet.ToString());
            Console.WriteLine("-------------------------------------------------");
            Console.WriteLine("-------------------------------------------------");
        }
    }
}
