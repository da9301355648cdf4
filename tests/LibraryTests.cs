/*
 * Tests for the CryptZip library: ART packets cross loopback addresses and are caught by Sniffer
 * instances bound to separate 127.0.0.x addresses. The key exchange between EstablishConnection
 * and ReceiveConnection is driven by handlers on those sniffers' events. Other tests check header
 * parsing, fragment reassembly, zip, serialization, file copying, profiles and timing. Wait.For
 * polls values that sniffer threads write, and Wait.StartSniffer gives each test a sniffer already
 * running on its own thread.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using CryptZip;
using CryptZip.FileTransfer;
using CryptZip.ManageConnection;
using CryptZip.Profiles;
using CryptZip.Sniffing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public static class Wait
    {
        /// <summary>
        /// Polls every 20 ms until Condition is true or Seconds have passed, which is about 500
        /// polls for the default 10 seconds.
        /// </summary>
        public static bool For(Func<bool> Condition, int Seconds = 10)
        {
            // A test reads controls that ChatClient's threads write: a read that meets a write throws, and is tried again
            for (DateTime End = DateTime.Now.AddSeconds(Seconds); DateTime.Now < End; Thread.Sleep(20))
                try { if (Condition()) return true; } catch (Exception) { }
            // One last check after the deadline; it is outside the try, so an exception here
            // reaches the test instead of being swallowed.
            return Condition();
        }

        /// <summary>
        /// Binds a sniffer to Address and runs StartSniffing on a background thread, so a sniffer
        /// that never stops does not keep the test host alive. Callers attach their event handlers
        /// to the returned sniffer after it is already running.
        /// </summary>
        public static CryptZip.Sniffing.Sniffer StartSniffer(string Address)
        {
            CryptZip.Sniffing.Sniffer Sniff = new CryptZip.Sniffing.Sniffer(65496);
            Sniff.CreateAndBindSocket(Address);
            Sniff.SetSocketOption(true);
            Thread T = new Thread(new ThreadStart(Sniff.StartSniffing));
            T.IsBackground = true;
            T.Start();
            return Sniff;
        }
    }

    public class LibraryTests
    {
        [Fact]
        public void ArtMessageCrossesLoopbackEncryptedAndOnlyTheRightPasswordOpensIt()
        {
            // Written by the sniffer thread, which is why the assertion below waits for it instead
            // of reading it once.
            ARTProtocol Received = null;
            CryptZip.Sniffing.Sniffer Sniff = Wait.StartSniffer("127.0.0.12");
            Sniff.ARTMessageReceived += delegate (ARTProtocol P) { Received = P; };

            ARTProtocol Packet = new ARTProtocol(ArtProtocol.Message, false, 0, "127.0.0.11", "127.0.0.12", Encoding.UTF8.GetBytes("hello there"));
            Packet.EncryptAndCompressData("secret");
            Packet.Send();

            Assert.True(Wait.For(() => Received != null));
            Assert.Equal("127.0.0.11", Received.PacketHeader.SourceAddress);
            byte[] Encrypted = Received.PacketData;
            // A wrong password must throw. PacketData is restored afterwards, so the right
            // password starts from the bytes as they arrived, whatever the failed attempt left
            // behind.
            Assert.ThrowsAny<Exception>(() => Received.DecryptAndDecompressData("wrong"));
            Received.PacketData = Encrypted;
            Received.DecryptAndDecompressData("secret");
            Assert.Equal("hello there", Encoding.UTF8.GetString(Received.PacketNetData));
        }

        [Fact]
        public void KeyExchangeCompletesOnBothSidesAndFailsWithoutPeer()
        {
            const string Asker = "127.0.0.21", Answerer = "127.0.0.22";
            EstablishConnection Establish = new EstablishConnection(Asker, Answerer, "the key", 5);
            ReceiveConnection Receive = null;
            bool Established = false, Received = false;

            CryptZip.Sniffing.Sniffer AskerSniffer = Wait.StartSniffer(Asker);
            // On the asking side the sniffer stands in for a message loop: the public key reply
            // carries the answerer's key as XML text, and each handler moves Establish to the
            // state it waits for.
            AskerSniffer.ARTPubKeyACKReceived += delegate (ARTProtocol P)
            {
                Establish.PubKeyXMLString = Encoding.UTF8.GetString(P.PacketNetData);
                Establish.State = EstablishConnection.EstablishConnectionState.PubKeyArrived;
            };
            AskerSniffer.ARTSecretKeyACKReceived += delegate (ARTProtocol P) { Establish.State = EstablishConnection.EstablishConnectionState.SecretKeyACKArrived; };

            CryptZip.Sniffing.Sniffer AnswererSniffer = Wait.StartSniffer(Answerer);
            // On the answering side a public key request creates the ReceiveConnection and runs it
            // on its own thread. Receive is only non-null once that request has arrived, so the
            // secret key handler below depends on that order.
            AnswererSniffer.ARTPubKeyReqReceived += delegate (ARTProtocol P)
            {
                Receive = new ReceiveConnection(Answerer, P.PacketHeader.SourceAddress, 5);
                Receive.ConnectionCompleted += delegate { Received = true; };
                new Thread(new ThreadStart(Receive.StartRecievingConnection)).Start();
            };
            AnswererSniffer.ARTSecretKeyReceived += delegate (ARTProtocol P)
            {
                Receive.EncryptedSecretKey = P.PacketNetData;
                Receive.State = ReceiveConnection.ReceiveConnectionState.SecretKeyArrived;
            };

            Establish.ConnectionCompleted += delegate { Established = true; };
            Establish.StartEstablishingConnection();

            // Established is read without waiting, because StartEstablishingConnection runs on the
            // test thread and has returned by now. The receiving side finishes on its own thread,
            // so it is polled.
            Assert.True(Established);
            Assert.True(Wait.For(() => Received));
            Assert.Equal("the key", Receive.DestSecretKey);

            string Failed = null;
            EstablishConnection Lonely = new EstablishConnection(Asker, "127.0.0.23", "the key", 1);
            Lonely.ErrorOccured += delegate (string Address) { Failed = Address; };
            Lonely.StartEstablishingConnection();
            Assert.Equal("127.0.0.23", Failed);

            // A key that does not decrypt is reported, not thrown
            ReceiveConnection Corrupted = new ReceiveConnection(Answerer, "127.0.0.24", 1);
            Corrupted.EncryptedSecretKey = new byte[200];
            // The state is set before StartRecievingConnection is called on the test thread, so
            // the error has been raised by the time the call returns.
            Corrupted.State = ReceiveConnection.ReceiveConnectionState.SecretKeyArrived;
            Corrupted.ErrorOccured += delegate (string Address) { Failed = Address; };
            Corrupted.StartRecievingConnection();
            Assert.Equal("127.0.0.24", Failed);
        }

        [Fact]
        public void CommandLineSnifferPrintsAPacketSentToItsAddress()
        {
            // Runs the command line sniffer under mono as a child process with the address to
            // watch as its argument; its output lines are read asynchronously and appended under a
            // lock.
            ProcessStartInfo Info = new ProcessStartInfo("mono", "Sniffer.exe 127.0.0.32");
            Info.UseShellExecute = false;
            Info.RedirectStandardOutput = true;
            StringBuilder Output = new StringBuilder();
            Process Sniff = Process.Start(Info);
            Sniff.OutputDataReceived += delegate (object s, DataReceivedEventArgs e) { lock (Output) Output.AppendLine(e.Data); };
            Sniff.BeginOutputReadLine();
            try
            {
                Assert.True(Wait.For(() =>
                {
                    // The packet is sent again on every poll, because the child may not have bound
                    // its socket when the first one goes out. Polling stops once the payload line
                    // ending in "<<<" is printed.
                    new ARTProtocol(ArtProtocol.Message, false, 0, "127.0.0.31", "127.0.0.32", Encoding.UTF8.GetBytes("printed")).Send();
                    lock (Output) return Output.ToString().Contains("printed<<<");
                }));
                lock (Output)
                {
                    Assert.Contains("[Source Address] : 127.0.0.31", Output.ToString());
                    Assert.Contains("[Protocol] : 255", Output.ToString());
                }
            }
            finally
            {
                // Kills the child even when an assertion fails, so the sniffer process does not
                // outlive the test.
                Sniff.Kill();
            }
        }

        /// <summary>
        /// Adds the header as big-endian 16-bit words and folds each carry back in; for example
        /// 0xFFFF + 0x0001 gives 0x10000, which folds to 0x0001. A header with a correct checksum
        /// sums to 0xFFFF. The header length must be even, or the loop reads past the end.
        /// </summary>
        static int OnesComplementSum(byte[] Header)
        {
            int Sum = 0;
            for (int i = 0; i < Header.Length; i += 2)
                Sum += (Header[i] << 8) | Header[i + 1];
            while ((Sum >> 16) != 0)
                Sum = (Sum & 0xFFFF) + (Sum >> 16);
            return Sum;
        }

        [Fact]
        public void IPv4HeaderParsesBackItsFieldsAndKeepsItsChecksum()
        {
            // A 30-byte payload after a 20-byte header gives TotalLength 50, and HeaderLength
            // counts 32-bit words, so 5 × 4 = 20 bytes.
            IPv4Header Header = new IPv4Header(true, 100, "10.1.2.3", "192.168.200.1", new byte[30]);
            IPv4Header Parsed = new IPv4Header(Header.RawHeader);
            Assert.Equal(4, Parsed.Version);
            Assert.Equal(5, Parsed.HeaderLength);
            Assert.Equal(50, Parsed.TotalLength);
            Assert.True(Parsed.MoreFragments);
            Assert.Equal(100, Parsed.FragmentOffset);
            Assert.Equal(255, Parsed.Protocol);
            Assert.Equal("10.1.2.3", Parsed.SourceAddress);
            Assert.Equal("192.168.200.1", Parsed.DestAddress);
            Assert.Equal(0xFFFF, OnesComplementSum(Header.RawHeader));

            // Changing fields through the setters must keep RawHeader's checksum valid, since the
            // sum is checked again without recomputing anything here.
            Parsed.DestAddress = "127.0.0.9";
            Parsed.MoreFragments = false;
            Assert.Equal(0xFFFF, OnesComplementSum(Parsed.RawHeader));
            IPv4Header Again = new IPv4Header(Parsed.RawHeader);
            Assert.Equal(Again.CheckSum, Parsed.CheckSum);
            Assert.Equal("127.0.0.9", Again.DestAddress);
            Assert.False(Again.MoreFragments);
            Assert.Equal(100, Again.FragmentOffset);
        }

        /// <summary>
        /// Lets the test hand the bytes of whole IPv4 packets to the sniffer's PacketReceived
        /// without a socket.
        /// </summary>
        class FragmentSniffer : CryptZip.Sniffing.Sniffer
        {
            public void Receive(IPv4Packet Fragment)
            {
                PacketReceived(Fragment.TotalPacketBytes, Fragment.TotalPacketBytes.Length);
            }
        }

        [Fact]
        public void FragmentsMakeOnePacketOnceAllHaveArrivedEvenWithACopy()
        {
            byte[] Whole = new ARTProtocol(ArtProtocol.Message, false, 0, "127.0.0.1", "127.0.0.2", Encoding.UTF8.GetBytes("sixteen bytes... and the rest")).PacketData;
            // The first 16 bytes go out with more fragments set. The rest go at offset 2, because
            // IPv4 fragment offsets count 8-byte units (16 / 8 = 2). The shared Identification of
            // 7 ties the two fragments together.
            IPv4Packet First = new IPv4Packet(true, 0, "127.0.0.1", "127.0.0.2", Whole.Take(16).ToArray());
            IPv4Packet Last = new IPv4Packet(false, 2, "127.0.0.1", "127.0.0.2", Whole.Skip(16).ToArray());
            First.PacketHeader.Identification = Last.PacketHeader.Identification = 7;
            FragmentSniffer Sniff = new FragmentSniffer();
            int Packets = 0;
            ARTProtocol Message = null;
            Sniff.IPv4PacketReceived += delegate (IPv4Packet P) { Packets++; };
            Sniff.ARTMessageReceived += delegate (ARTProtocol P) { Message = P; };

            Sniff.Receive(First);
            // A repeated first fragment must not yield a packet; only the last fragment completes
            // the packet, which is then raised once and decoded as an ART message.
            Sniff.Receive(First);
            Assert.Equal(0, Packets);
            Sniff.Receive(Last);
            Assert.Equal(1, Packets);
            Assert.Equal("sixteen bytes... and the rest", Encoding.UTF8.GetString(Message.PacketNetData));
        }

        [Fact]
        public void ArtProtocolFromAnIPv4PacketKeepsKindAndData()
        {
            ARTProtocol Sent = new ARTProtocol(ArtProtocol.FileSegment, false, 0, "127.0.0.1", "127.0.0.2", new byte[] { 1, 2, 3 });
            // Round trip from an ART packet's bytes, through IPv4Packet, back to ARTProtocol; the
            // packet kind, payload and destination must survive.
            ARTProtocol Converted = ARTProtocol.ConvertFromIPv4Packet(new IPv4Packet(Sent.TotalPacketBytes));
            Assert.Equal(ArtProtocol.FileSegment, Converted.ARTPacketProtocol);
            Assert.Equal(new byte[] { 1, 2, 3 }, Converted.PacketNetData);
            Assert.Equal("127.0.0.2", Converted.PacketHeader.DestAddress);
        }

        [Fact]
        public void ZipDataRoundTripsAndRejectsDataWithoutEntry()
        {
            // A thousand repeated characters compress well, so the zipped bytes must be shorter
            // than the input.
            byte[] Data = Encoding.UTF8.GetBytes(new string('z', 1000) + "end");
            byte[] Zipped = ZipData.CompressData(Data, CompressLevel.BestCompression, "entry");
            Assert.True(Zipped.Length < Data.Length);
            Assert.Equal(Data, ZipData.DecompressData(Zipped));
            MemoryStream NoEntry = new MemoryStream();
            // Finishing a zip stream with no entries gives a valid archive with nothing in it,
            // which DecompressData must reject with "No Entry Found".
            new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(NoEntry).Finish();
            Exception E = Assert.ThrowsAny<Exception>(() => ZipData.DecompressData(NoEntry.ToArray()));
            Assert.Contains("No Entry Found", E.Message);
        }

        [Fact]
        public void ArtFileSurvivesSerialization()
        {
            // DeSerialize's result is cast back to ARTFile; name and bytes must come back
            // unchanged.
            ARTFile File = (ARTFile)Serialization.DeSerialize(Serialization.Serialize(new ARTFile("a.txt", new byte[] { 9, 8, 7 })));
            Assert.Equal("a.txt", File.FileName);
            Assert.Equal(new byte[] { 9, 8, 7 }, File.FileData);
        }

        [Fact]
        public void FileReadThenFileWriteGivesTheSameBytes()
        {
            string From = Path.GetTempFileName(), To = Path.GetTempFileName();
            byte[] Bytes = new byte[5000];
            // The fixed seed gives the same 5000 bytes on every run.
            new Random(1).NextBytes(Bytes);
            System.IO.File.WriteAllBytes(From, Bytes);
            // Another stream holds the source open for reading with FileShare.Read while FileRead
            // reads it, so FileRead must cope with a file that is already open for reading.
            FileStream HeldForReading = System.IO.File.Open(From, FileMode.Open, FileAccess.Read, FileShare.Read);
            FileRead Reader = new FileRead(From);
            Reader.ReadFile();
            Reader.CloseStream();
            HeldForReading.Close();
            FileWrite Writer = new FileWrite(To, Reader.FileData);
            Writer.WriteFile();
            Writer.CloseStream();
            Assert.Equal(Bytes, System.IO.File.ReadAllBytes(To));
        }

        [Fact]
        public void UserProfileKeepsOneTerminalPerAddress()
        {
            UserProfile User = new UserProfile("me", "key", "127.0.0.1", 5);
            TerminalProfile First = new TerminalProfile("NoConnection", "127.0.0.2");
            User.AddTerminalProfile(First);
            // A second terminal for an address that is already known is ignored: the first object
            // stays in place.
            User.AddTerminalProfile(new TerminalProfile("ConnectionReceived", "127.0.0.2"));
            Assert.Same(First, User.GetTerminalProfile("127.0.0.2"));

            // The state is passed as an enum value but read back as its name. Addresses that are
            // not known give null for both the state and the key.
            User.SetConnectionState("127.0.0.2", EstablishConnection.EstablishConnectionState.ConnectionEstablished);
            User.SetTerminalSecretKey("127.0.0.2", "theirs");
            Assert.Equal("ConnectionEstablished", User.GetConnectionState("127.0.0.2"));
            Assert.Equal("theirs", User.GetTerminalSecretKey("127.0.0.2"));
            Assert.Null(User.GetConnectionState("127.0.0.3"));
            Assert.Null(User.GetTerminalSecretKey("127.0.0.3"));

            // The constructor without an address sets GenerateSecretKey and creates UpdaterThread.
            UserProfile Detected = new UserProfile("me", "key", 5);
            Assert.True(Detected.GenerateSecretKey);
            Assert.NotNull(Detected.UpdaterThread);
        }

        [Fact]
        public void TimeManagementTellsWhenTimeIsUp()
        {
            CryptZip.TimeManagement.TimeManagement Time = new CryptZip.TimeManagement.TimeManagement(0, 0, 1);
            Time.StartTicking();
            // TimeIsUp is false straight after StartTicking and true after 1100 ms with these
            // arguments.
            Assert.False(Time.TimeIsUp);
            Thread.Sleep(1100);
            Assert.True(Time.TimeIsUp);
        }
    }
}
