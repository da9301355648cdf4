using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Chat2;
using CryptZip;
using CryptZip.ManageConnection;
using CryptZip.Profiles;
using Crownwood.Magic.Menus;
using Xunit;

namespace Tests
{
    /// <summary>
    /// One ChatClient at 127.0.0.61 on a UI thread of its own, and its peer at 127.0.0.62 made
    /// of the library's own classes. Dialogs are answered as a user would.
    /// </summary>
    public class ChatFixture : IDisposable
    {
        public const string Client = "127.0.0.61", PeerAddress = "127.0.0.62", Stranger = "127.0.0.63";
        public ChatClient Window;
        public ReceiveConnection Receive;
        public string PeerKey, ExchangedKey;
        public List<ARTProtocol> PeerGot = new List<ARTProtocol>();
        Thread UI;

        public ChatFixture()
        {
            CryptZip.Sniffing.Sniffer Peer = Wait.StartSniffer(PeerAddress);
            Peer.ARTProtocolPacketReceived += delegate (ARTProtocol P) { lock (PeerGot) PeerGot.Add(P); };
            Peer.ARTPubKeyReqReceived += delegate (ARTProtocol P)
            {
                Receive = new ReceiveConnection(PeerAddress, P.PacketHeader.SourceAddress, 5);
                Receive.ConnectionCompleted += delegate { PeerKey = Receive.DestSecretKey; };
                new Thread(new ThreadStart(Receive.StartRecievingConnection)).Start();
            };
            Peer.ARTSecretKeyReceived += delegate (ARTProtocol P)
            {
                Receive.EncryptedSecretKey = P.PacketNetData;
                Receive.State = ReceiveConnection.ReceiveConnectionState.SecretKeyArrived;
            };
            Peer.ARTSecretKeyUpdateReceived += delegate (ARTProtocol P)
            {
                PeerKey = Encoding.UTF8.GetString(EncryptAndCompress.DecryptAndDecompressBytes(P.PacketNetData, PeerKey));
                new ARTProtocol(ArtProtocol.SecretKeyUpdateACK, false, 0, PeerAddress, Client, Encoding.UTF8.GetBytes("Thanks")).Send();
            };

            UserInformation.UserName = "tester";
            UserInformation.Password = "password";
            UserInformation.UserIPAddress = Client;
            UI = new Thread(delegate ()
            {
                Window = new ChatClient();
                Application.Run(Window);
            });
            UI.IsBackground = true;
            UI.SetApartmentState(ApartmentState.STA);
            UI.Start();
            Assert.True(Wait.For(() => Window != null && Window.Controls.OfType<MenuControl>().Single().Items.Count == 5));
        }

        /// <summary>
        /// Closes the window as a user would, so that its UI thread ends before the runner does.
        /// </summary>
        public void Dispose()
        {
            Window.Invoke((MethodInvoker)delegate { Window.Close(); });
            Assert.True(UI.Join(10000));
        }

        public void Click(string Menu, string Command)
        {
            MenuControl Bar = Window.Controls.OfType<MenuControl>().Single();
            ToolStripMenuItem Top = Bar.Items.OfType<ToolStripMenuItem>().Single(Item => Item.Text == Menu);
            ToolStripItem Item2 = Top.DropDownItems.OfType<ToolStripMenuItem>().Single(Item => Item.Text.Trim() == Command);
            Window.BeginInvoke((MethodInvoker)delegate { Item2.PerformClick(); });
        }

        /// <summary>
        /// Finds the open dialog of type T, fills it and closes it with OK (or Cancel).
        /// </summary>
        public T Answer<T>(Action<T> Fill = null, bool Ok = true) where T : Form
        {
            T Dialog = null;
            Assert.True(Wait.For(() =>
            {
                try { Dialog = Application.OpenForms.OfType<T>().FirstOrDefault(Form => Form.Visible); }
                catch (InvalidOperationException) { }
                return Dialog != null;
            }), "no " + typeof(T).Name + " opened");
            Dialog.Invoke((MethodInvoker)delegate
            {
                if (Fill != null)
                    Fill(Dialog);
                (Ok ? Dialog.AcceptButton : Dialog.CancelButton).PerformClick();
            });
            return Dialog;
        }

        public T Find<T>(string Name) where T : Control
        {
            return (T)Window.Controls.Find(Name, true).Single();
        }

        public void Connect()
        {
            if (ChatClient.User.GetConnectionState(PeerAddress) == "ConnectionEstablished")
                return;
            Click("Connections", "Establish Connection");
            Answer<EstablishConnectionForm>(Form => Form.IPAddress.Text = PeerAddress);
            Assert.Contains("Connection Established", Answer<ARTMessageBox>().WarningText.Text);
            Assert.True(Wait.For(() => ChatClient.User.GetConnectionState(PeerAddress) == "ConnectionEstablished" && PeerKey != null));
            ExchangedKey = ChatClient.User.GetTerminalSecretKey(PeerAddress);
        }

        public void SendFrom(string Source, ArtProtocol Kind, byte[] Data, string Key)
        {
            ARTProtocol Packet = new ARTProtocol(Kind, false, 0, Source, Client, Data);
            if (Key != null)
                Packet.EncryptAndCompressData(Key);
            Packet.Send();
        }

        public ARTProtocol PeerReceived(ArtProtocol Kind)
        {
            ARTProtocol Found = null;
            Assert.True(Wait.For(() => { lock (PeerGot) Found = PeerGot.LastOrDefault(P => P.ARTPacketProtocol == Kind); return Found != null; }));
            lock (PeerGot) PeerGot.Clear();
            return Found;
        }
    }

    public class ChatJobsTests : IClassFixture<ChatFixture>
    {
        ChatFixture Chat;

        public ChatJobsTests(ChatFixture Chat)
        {
            this.Chat = Chat;
        }

        [Fact]
        public void EstablishingAConnectionWithTheGeneratedKeyCompletes()
        {
            Chat.Connect();
            Assert.Equal(88, Chat.ExchangedKey.Length);
            Assert.Equal(Chat.ExchangedKey, Chat.Receive.DestSecretKey);
        }

        [Fact]
        public void MessagesArriveInTheDialogAndReachThePeer()
        {
            Chat.Connect();
            Chat.SendFrom(ChatFixture.PeerAddress, ArtProtocol.Message, Encoding.UTF8.GetBytes("<peer> hello client"), Chat.PeerKey);
            RichTextBox Dialog = Chat.Find<RichTextBox>("Dialog_RichText");
            Assert.True(Wait.For(() => Dialog.Text.Contains("<127.0.0.62><peer> hello client")));
            Assert.Contains("{Encrypted}", Chat.Find<RichTextBox>("Encrypted_Dialog_RichText").Text);

            Chat.Window.BeginInvoke((MethodInvoker)delegate
            {
                Chat.Find<RichTextBox>("Message_RichText").Text = "<tester> hello peer";
                Chat.Find<Button>("Send_Button").PerformClick();
            });
            ARTProtocol Sent = Chat.PeerReceived(ArtProtocol.Message);
            Sent.DecryptAndDecompressData(Chat.PeerKey);
            Assert.Equal("<tester> hello peer", Encoding.UTF8.GetString(Sent.PacketNetData));
        }

        [Fact]
        public void APrivateMessageReachesThePeerMarkedPrivate()
        {
            Chat.Connect();
            Chat.Click("Private", "Private Message");
            Chat.Answer<PrivateMessageForm>(Form =>
            {
                Form.AddressList.SelectedItem = ChatFixture.PeerAddress;
                Form.PrivateMesTextBox.Text = "just for you";
            });
            ARTProtocol Sent = Chat.PeerReceived(ArtProtocol.Message);
            Sent.DecryptAndDecompressData(Chat.PeerKey);
            Assert.Equal("<" + ChatClient.User.UserName + ">{Private}just for you", Encoding.UTF8.GetString(Sent.PacketNetData));
        }

        [Fact]
        public void EndingAConnectionTellsThePeerAndAnEndFromThePeerIsShown()
        {
            Chat.Connect();
            Chat.Click("Connections", "End Connection");
            Chat.Answer<EndConnectionForm>(Form => Form.AddressList.SelectedItem = ChatFixture.PeerAddress);
            Chat.PeerReceived(ArtProtocol.EndConnection);
            Assert.True(Wait.For(() => !ChatClient.User.Contains(ChatFixture.PeerAddress)));

            Chat.Connect();
            Chat.SendFrom(ChatFixture.PeerAddress, ArtProtocol.EndConnection, new byte[1], Chat.PeerKey);
            Assert.Contains("Choose to end connection", Chat.Answer<ARTMessageBox>().WarningText.Text);
            Assert.False(ChatClient.User.Contains(ChatFixture.PeerAddress));

            // Retrying connects to the peer again
            Chat.Answer<Warning>();
            Assert.Equal(ChatFixture.PeerAddress, Chat.Answer<EstablishConnectionForm>().IPAddress.Text);
            Assert.Contains("Connection Established", Chat.Answer<ARTMessageBox>().WarningText.Text);
            Assert.True(Wait.For(() => ChatClient.User.GetConnectionState(ChatFixture.PeerAddress) == "ConnectionEstablished" && Chat.PeerKey == ChatClient.User.GetTerminalSecretKey(ChatFixture.PeerAddress)));
            Chat.ExchangedKey = Chat.PeerKey;
        }

        [Fact]
        public void ConnectedTerminalsAreListedWithTheirState()
        {
            Chat.Connect();
            Chat.Click("Connections", "Show Connected Terminals");
            ListViewItem Row = Chat.Answer<TerminalList>().TerminalListView.Items.Cast<ListViewItem>().Single();
            Assert.Equal(ChatFixture.PeerAddress, Row.Text);
            Assert.Equal("ConnectionEstablished", Row.SubItems[1].Text);
        }

        [Fact]
        public void TheSnifferListsPacketsOnceStartedAndClearsWhenStopped()
        {
            ListView List = Chat.Find<ListView>("SnifferListView");
            Crownwood.Magic.Controls.TabControl Tabs = Chat.Find<Crownwood.Magic.Controls.TabControl>("tabControl1");
            Chat.Window.Invoke((MethodInvoker)delegate { Tabs.SelectedIndex = 2; });
            Chat.SendFrom(ChatFixture.Stranger, ArtProtocol.Message, new byte[1], null);
            Assert.False(Wait.For(() => List.Items.Count > 0, 1));
            Chat.Click("Sniffer", "Start Sniffer");
            Assert.True(Wait.For(() => List.Visible));
            Chat.SendFrom(ChatFixture.Stranger, ArtProtocol.Message, new byte[1], null);
            Assert.True(Wait.For(() => List.Items.Count == 1 && List.Items[0].SubItems.Count == 5));
            Assert.Equal(new[] { ChatFixture.Stranger, ChatFixture.Client, "255" }, List.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Take(3).Select(Sub => Sub.Text));

            Chat.Click("Sniffer", "Stop Sniffer");
            Assert.True(Wait.For(() => !List.Visible && List.Items.Count == 0));
            Chat.Window.Invoke((MethodInvoker)delegate { Tabs.SelectedIndex = 0; });
        }

        [Fact]
        public void TheCommandLineSnifferRunsAtTheUsersAddressUntilClosed()
        {
            Chat.Click("Sniffer", "Command Line Sniffer");
            Assert.True(Wait.For(() => Chat.Window.DosSniff != null));
            bool Ran = !Chat.Window.DosSniff.WaitForExit(1000);
            Chat.Click("Sniffer", "Close Command Line Sniffer");
            Assert.True(Chat.Window.DosSniff.WaitForExit(5000));
            Assert.True(Ran);
            Assert.Equal(ChatFixture.Client, Chat.Window.DosSniff.StartInfo.Arguments);
        }

        [Fact]
        public void ExitTellsTheConnectedTerminalsAndEndsOnlyItsOwnWindow()
        {
            ARTProtocol Bye = null;
            Wait.StartSniffer("127.0.0.65").ARTEndConnectionReceived += delegate (ARTProtocol P) { Bye = P; };
            AppDomain Own = AppDomain.CreateDomain("Exit", null, AppDomain.CurrentDomain.SetupInformation);
            Own.DoCallBack(ExitAClientOfItsOwn);
            Assert.True(Wait.For(() => Bye != null && Own.GetData("Ended") != null));
            Assert.Equal("127.0.0.64", Bye.PacketHeader.SourceAddress);
            Bye.DecryptAndDecompressData("their key");
            Assert.Equal("Bye", Encoding.UTF8.GetString(Bye.PacketNetData));
            Assert.False(Chat.Window.IsDisposed);
        }

        /// <summary>
        /// Runs in a domain of its own, so that Application.Exit ends no window of the other tests.
        /// </summary>
        static void ExitAClientOfItsOwn()
        {
            UserInformation.UserName = "leaver";
            UserInformation.Password = "password";
            UserInformation.UserIPAddress = "127.0.0.64";
            Thread UI = new Thread(delegate ()
            {
                ChatClient Window = new ChatClient();
                ChatClient.User.AddTerminalProfile(new TerminalProfile("ConnectionEstablished", "127.0.0.65"));
                ChatClient.User.SetTerminalSecretKey("127.0.0.65", "their key");
                Window.Shown += delegate { ((ToolStripMenuItem)Window.Controls.OfType<MenuControl>().Single().Items[0]).DropDownItems.OfType<ToolStripMenuItem>().Single(Item => Item.Text == "Exit").PerformClick(); };
                Application.Run(Window);
                AppDomain.CurrentDomain.SetData("Ended", true);
            });
            UI.IsBackground = true;
            UI.SetApartmentState(ApartmentState.STA);
            UI.Start();
        }

        [Fact]
        public void AFileFromThePeerReachesTheViewer()
        {
            Chat.Connect();
            byte[] Content = Encoding.UTF8.GetBytes("line one\nline two");
            Chat.SendFrom(ChatFixture.PeerAddress, ArtProtocol.FileSegment, Serialization.Serialize(new ARTFile("note.txt", Content)), Chat.PeerKey);
            FileViewerForm Viewer = Chat.Answer<FileViewerForm>();
            Assert.Equal("File Name : note.txt", Viewer.FileName_Label.Text);
            Assert.Equal("File Size : 17 Bytes", Viewer.FileSize_Label.Text);
            Assert.Contains("line two", Viewer.FileRichText.Text);
            Assert.Equal(Content, Viewer.FileObject.FileData);
        }

        [Fact]
        public void SecretKeyUpdatesChangeTheKeyUsedNextBothWays()
        {
            Chat.Connect();
            Chat.SendFrom(ChatFixture.PeerAddress, ArtProtocol.SecretKeyUpdate, Encoding.UTF8.GetBytes("not under the key"), null);
            Chat.SendFrom(ChatFixture.PeerAddress, ArtProtocol.SecretKeyUpdate, Encoding.UTF8.GetBytes("the peer's new key"), Chat.PeerKey);
            Chat.PeerReceived(ArtProtocol.SecretKeyUpdateACK);
            Assert.Equal("the peer's new key", ChatClient.User.GetTerminalSecretKey(ChatFixture.PeerAddress));
            Chat.PeerKey = "the peer's new key";

            ChatClient.User.UpdateSecretKeys();
            string Key = ChatClient.User.GetTerminalSecretKey(ChatFixture.PeerAddress);
            Assert.DoesNotContain(Key, Encoding.UTF8.GetString(Chat.PeerReceived(ArtProtocol.SecretKeyUpdate).PacketNetData));
            Assert.Equal(128, Convert.FromBase64String(Key).Length);
            Assert.Equal(Chat.PeerKey, Key);

            Chat.SendFrom(ChatFixture.PeerAddress, ArtProtocol.Message, Encoding.UTF8.GetBytes("after the update"), Key);
            Assert.True(Wait.For(() => Chat.Find<RichTextBox>("Dialog_RichText").Text.Contains("after the update")));
        }

        [Fact]
        public void PacketsFromAnAddressThatIsNotConnectedAreIgnored()
        {
            Chat.Connect();
            Chat.SendFrom(ChatFixture.Stranger, ArtProtocol.PublicKeyACK, Encoding.UTF8.GetBytes("<RSAKeyValue/>"), "x");
            Chat.SendFrom(ChatFixture.Stranger, ArtProtocol.SecretKey, new byte[] { 1 }, "x");
            Chat.SendFrom(ChatFixture.Stranger, ArtProtocol.SecretKeyUpdate, Encoding.UTF8.GetBytes("stolen"), "x");
            Chat.SendFrom(ChatFixture.Stranger, ArtProtocol.Message, Encoding.UTF8.GetBytes("from a stranger"), "x");
            Chat.SendFrom(ChatFixture.PeerAddress, ArtProtocol.Message, Encoding.UTF8.GetBytes("still listening"), Chat.PeerKey);

            RichTextBox Dialog = Chat.Find<RichTextBox>("Dialog_RichText");
            Assert.True(Wait.For(() => Dialog.Text.Contains("still listening")));
            Assert.DoesNotContain("stranger", Dialog.Text);
            Assert.NotEqual("stolen", ChatClient.User.GetTerminalSecretKey(ChatFixture.PeerAddress));
            Assert.Null(ChatClient.User.GetTerminalProfile(ChatFixture.Stranger));
        }

        [Fact]
        public void OptionsAreTakenAndStartTheSecretKeyUpdater()
        {
            Chat.Click("File", "Options");
            Chat.Answer<Options>(Form =>
            {
                Assert.Equal("password", Form.UserSecretKey.Text);
                Form.UserName.Text = "renamed";
                Form.SecondsToWaitFor.SelectedItem = "20 Seconds";
                Form.UpdateSecretKey_CB.Checked = true;
            });
            Assert.True(Wait.For(() => ChatClient.User.UserName == "renamed"));
            Assert.Equal(20, ChatClient.User.SecondsToWaitFor);
            Assert.True(Wait.For(() => ChatClient.User.UpdaterThread.IsAlive));
            Assert.True(ChatClient.User.GenerateSecretKey);
        }
    }
}
