/*
 * Main chat window for one logged-in user. The constructor builds the user's profile and then
 * opens a sniffer bound to the user's address, which runs on a background thread and raises one
 * event per protocol packet type. Outgoing connections are negotiated by an EstablishConnection
 * object on its own thread, and incoming ones by a ReceiveConnection object. The sniffer handlers
 * drive both by setting their State fields as key packets arrive, and completion or error
 * callbacks update the user's connection list. Chat text and files are encrypted with each
 * terminal's own secret key, and received ones are shown only when the sender's connection state
 * is established or received. The static User profile is the state shared by the form, the sniffer
 * thread and the connection threads.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Threading;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

using Crownwood.Magic.Common;
using Crownwood.Magic.Menus;
using Crownwood.Magic.Controls;
using Crownwood.Magic.Collections;

using CryptZip;
using CryptZip.Profiles;
using CryptZip.Sniffing;
using CryptZip.ManageConnection;
using CryptZip.FileTransfer;

namespace Chat2
{

	//--------------------------------------------------------------------------------------------------------//
	// 									ChatClient Class
	//--------------------------------------------------------------------------------------------------------//

	public class ChatClient : System.Windows.Forms.Form
	{
		private Crownwood.Magic.Menus.MenuControl menuControl1;
		private Crownwood.Magic.Menus.MenuCommand File;
		private Crownwood.Magic.Menus.MenuCommand Exit;
		private Crownwood.Magic.Controls.TabPage SenderPage;
		private System.Windows.Forms.Button Send_Button;
		private System.Windows.Forms.RichTextBox Message_RichText;
		private System.Windows.Forms.RichTextBox Dialog_RichText;
		private Crownwood.Magic.Controls.TabPage Encrypted_Dialog;
		private System.Windows.Forms.RichTextBox Encrypted_Dialog_RichText;
		private Crownwood.Magic.Controls.TabControl tabControl1;
		private Crownwood.Magic.Menus.MenuCommand Connections;
		private Crownwood.Magic.Menus.MenuCommand Private_Connections;
		private Crownwood.Magic.Menus.MenuCommand Help;
		private Crownwood.Magic.Menus.MenuCommand Establish_Connection;
		private Crownwood.Magic.Menus.MenuCommand End_Connection;
		private Crownwood.Magic.Menus.MenuCommand Private_Message;
		private Crownwood.Magic.Menus.MenuCommand Private_File;
		private Crownwood.Magic.Menus.MenuCommand Sep;
		private Crownwood.Magic.Menus.MenuCommand Help_MenuComman;
		private Crownwood.Magic.Menus.MenuCommand sep_help;
		private Crownwood.Magic.Menus.MenuCommand About;
		private Crownwood.Magic.Menus.MenuCommand sep_Con;
		private Crownwood.Magic.Menus.MenuCommand Terminal_List;
		private Crownwood.Magic.Menus.MenuCommand File_sep;
		private Crownwood.Magic.Menus.MenuCommand Save_Dialog;
		private Crownwood.Magic.Menus.MenuCommand Save_EncDialog;
		private Crownwood.Magic.Menus.MenuCommand file_sep2;
		private Crownwood.Magic.Menus.MenuCommand Options;
		/// <summary>
		/// Profile of the logged-in user, created in the constructor before the sniffer starts. It
		/// holds the connection list, per-terminal keys and states, and the one outgoing and one
		/// incoming connection object that the handlers here test and clear.
		/// </summary>
		public static UserProfile User;
		/// <summary>
		/// Thread running the current outgoing handshake. It is aborted when the peer sends an
		/// end-connection packet or the user ends that connection.
		/// </summary>
		public static Thread EstablishConnectionThread;
		/// <summary>
		/// Thread running the current incoming handshake. It is aborted on completion, or when that
		/// peer's connection is ended from either side.
		/// </summary>
		public static Thread ReceiveConnectionThread;
		private Crownwood.Magic.Menus.MenuCommand Start_Sniffer;
		private Crownwood.Magic.Menus.MenuCommand End_Sniffer;
		private Crownwood.Magic.Menus.MenuCommand Sniffer;
		private Crownwood.Magic.Menus.MenuCommand menuCommand1;
		private Crownwood.Magic.Controls.TabPage Sniffer_TabPage;
		/// <summary>
		/// Filled by GotIPv4Packet only while visible. Start Sniffer shows it, and Stop Sniffer
		/// hides and empties it.
		/// </summary>
		public System.Windows.Forms.ListView SnifferListView;
		public System.Windows.Forms.ColumnHeader SourceAddress;
		public System.Windows.Forms.ColumnHeader DestAddress;
		public System.Windows.Forms.ColumnHeader Protocol;
		public System.Windows.Forms.ColumnHeader PacketID;
		public System.Windows.Forms.ColumnHeader Packet_Total_Length;
		/// <summary>
		/// Tray icon whose click asks whether to quit. On_Exit hides it before the application
		/// exits.
		/// </summary>
		private System.Windows.Forms.NotifyIcon MyNotifyIcon;
		private Crownwood.Magic.Menus.MenuCommand DosSniffer;
		/// <summary>
		/// Container that owns the tray icon, so disposing it in Dispose also removes the icon.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private Crownwood.Magic.Menus.MenuCommand CloseDosSniffer;
	
		public ChatClient()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// The profile must exist before CreateSniffer runs, because the sniffer binds to
			// User.UserIPAddress and every packet handler reads User.
			User = new CryptZip.Profiles.UserProfile(UserInformation.UserName, UserInformation.Password, UserInformation.UserIPAddress, 5);

			// Sniffing starts as soon as the form is built, so packets can reach the handlers
			// before the window is shown.
			CreateSniffer();
		}


		//------------------------------------------------------------------------//
		// 						*Create Sniffing On User IP *                     //
		//------------------------------------------------------------------------//
		private void CreateSniffer()
		{
			// Every incoming packet arrives through this sniffer, so any failure while creating,
			// binding or starting it ends the application after a message.
			try
			{
				Sniffer Sniff = new Sniffer(65496);
				// Binds to the user's own address, so only traffic seen on that interface reaches
				// the handlers below.
				Sniff.CreateAndBindSocket(User.UserIPAddress);
				Sniff.SetSocketOption(true);

				// Every handler is attached before the thread starts, so no packet is raised with
				// a handler missing. The events fire on the sniffing thread, which is why the
				// handlers that draw marshal to the window thread with Invoke.
				Sniff.ARTPubKeyACKReceived += new CryptZip.Sniffing.ARTPubKeyACKCallback(GotPubKeyACK);
				Sniff.ARTSecretKeyACKReceived+= new ARTSecretKeyACKCallback(GotSecretKeyACK);
				Sniff.ARTPubKeyReqReceived+= new ARTPubKeyReqCallback(GotPubKeyReq);
				Sniff.ARTSecretKeyReceived+= new ARTSecretKeyCallback(GotSecretKey);
				Sniff.ARTMessageReceived += new ARTMessageCallback(GotMessage);
				Sniff.ARTFileSegReceived+= new ARTFileSegCallback(GotFile);
				Sniff.ARTEndConnectionReceived+= new ARTEndConnectionCallback(GotEndConnection);
				Sniff.IPv4PacketReceived+= new IPv4PacketCallback(GotIPv4Packet);
				Sniff.ARTSecretKeyUpdateReceived+= new ARTSecretKeyUpdateCallback(GotSecretKeyUpdate);
				Sniff.ARTSecretKeyUpdateACKReceived+= new ARTSecretKeyUpdateACKCallback(GotSecretKeyUpdateACK);
		
				// +++++++++++++++ Start Sniffing +++++++++++++++++++++++++++++++++++++

				Thread SniffingThread=new Thread(new ThreadStart(Sniff.StartSniffing));
				// A background thread does not keep the process alive, so Application.Exit does
				// not wait for the sniffing loop.
				SniffingThread.IsBackground = true; // All Threads created as a background thread.
				SniffingThread.Priority = ThreadPriority.AboveNormal;
				SniffingThread.Start();
			}
			catch(Exception E)
			{
				// The message is modal, so the exit happens only after the user dismisses it.
				ARTMessageBox MessageBox=new ARTMessageBox();
				MessageBox.WarningText.Text=E.Message + "\nApplication will exit now";
				MessageBox.ShowDialog();
				Application.Exit();
			}
		}

		//------------------------------------------------------------------------//
		//								Dispose									  //
		//------------------------------------------------------------------------//

		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit dispose, not from the finalizer
			// path.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ChatClient));
			this.menuControl1 = new Crownwood.Magic.Menus.MenuControl();
			this.File = new Crownwood.Magic.Menus.MenuCommand();
			this.Save_Dialog = new Crownwood.Magic.Menus.MenuCommand();
			this.Save_EncDialog = new Crownwood.Magic.Menus.MenuCommand();
			this.File_sep = new Crownwood.Magic.Menus.MenuCommand();
			this.Options = new Crownwood.Magic.Menus.MenuCommand();
			this.file_sep2 = new Crownwood.Magic.Menus.MenuCommand();
			this.Exit = new Crownwood.Magic.Menus.MenuCommand();
			this.Connections = new Crownwood.Magic.Menus.MenuCommand();
			this.Establish_Connection = new Crownwood.Magic.Menus.MenuCommand();
			this.End_Connection = new Crownwood.Magic.Menus.MenuCommand();
			this.sep_Con = new Crownwood.Magic.Menus.MenuCommand();
			this.Terminal_List = new Crownwood.Magic.Menus.MenuCommand();
			this.Private_Connections = new Crownwood.Magic.Menus.MenuCommand();
			this.Private_Message = new Crownwood.Magic.Menus.MenuCommand();
			this.Sep = new Crownwood.Magic.Menus.MenuCommand();
			this.Private_File = new Crownwood.Magic.Menus.MenuCommand();
			this.Sniffer = new Crownwood.Magic.Menus.MenuCommand();
			this.Start_Sniffer = new Crownwood.Magic.Menus.MenuCommand();
			this.End_Sniffer = new Crownwood.Magic.Menus.MenuCommand();
			this.DosSniffer = new Crownwood.Magic.Menus.MenuCommand();
			this.CloseDosSniffer = new Crownwood.Magic.Menus.MenuCommand();
			this.Help = new Crownwood.Magic.Menus.MenuCommand();
			this.Help_MenuComman = new Crownwood.Magic.Menus.MenuCommand();
			this.sep_help = new Crownwood.Magic.Menus.MenuCommand();
			this.About = new Crownwood.Magic.Menus.MenuCommand();
			this.SenderPage = new Crownwood.Magic.Controls.TabPage();
			this.Send_Button = new System.Windows.Forms.Button();
			this.Message_RichText = new System.Windows.Forms.RichTextBox();
			this.Dialog_RichText = new System.Windows.Forms.RichTextBox();
			this.Encrypted_Dialog = new Crownwood.Magic.Controls.TabPage();
			this.Encrypted_Dialog_RichText = new System.Windows.Forms.RichTextBox();
			this.tabControl1 = new Crownwood.Magic.Controls.TabControl();
			this.Sniffer_TabPage = new Crownwood.Magic.Controls.TabPage();
			this.SnifferListView = new System.Windows.Forms.ListView();
			this.SourceAddress = new System.Windows.Forms.ColumnHeader();
			this.DestAddress = new System.Windows.Forms.ColumnHeader();
			this.Protocol = new System.Windows.Forms.ColumnHeader();
			this.PacketID = new System.Windows.Forms.ColumnHeader();
			this.Packet_Total_Length = new System.Windows.Forms.ColumnHeader();
			this.menuCommand1 = new Crownwood.Magic.Menus.MenuCommand();
			this.MyNotifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
			this.SenderPage.SuspendLayout();
			this.Encrypted_Dialog.SuspendLayout();
			this.Sniffer_TabPage.SuspendLayout();
			this.SuspendLayout();
			// 
			// menuControl1
			// 
			this.menuControl1.AnimateStyle = Crownwood.Magic.Menus.Animation.System;
			this.menuControl1.AnimateTime = 100;
			this.menuControl1.BackColor = System.Drawing.Color.SteelBlue;
			this.menuControl1.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.menuControl1.Direction = Crownwood.Magic.Common.Direction.Horizontal;
			this.menuControl1.Dock = System.Windows.Forms.DockStyle.Top;
			this.menuControl1.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
			this.menuControl1.ForeColor = System.Drawing.Color.MidnightBlue;
			this.menuControl1.HighlightBackColor = System.Drawing.Color.SteelBlue;
			this.menuControl1.HighlightTextColor = System.Drawing.Color.MidnightBlue;
			this.menuControl1.Location = new System.Drawing.Point(0, 0);
			this.menuControl1.MenuCommands.AddRange(new Crownwood.Magic.Menus.MenuCommand[] {
																								 this.File,
																								 this.Connections,
																								 this.Private_Connections,
																								 this.Sniffer,
																								 this.Help});
			this.menuControl1.Name = "menuControl1";
			this.menuControl1.PlainSelectedTextColor = System.Drawing.Color.MidnightBlue;
			this.menuControl1.SelectedBackColor = System.Drawing.Color.SteelBlue;
			this.menuControl1.SelectedTextColor = System.Drawing.Color.MidnightBlue;
			this.menuControl1.Size = new System.Drawing.Size(538, 25);
			this.menuControl1.Style = Crownwood.Magic.Common.VisualStyle.IDE;
			this.menuControl1.TabIndex = 0;
			this.menuControl1.TabStop = false;
			this.menuControl1.Text = "menuControl1";
			this.menuControl1.TextColor = System.Drawing.Color.MidnightBlue;
			// 
			// File
			// 
			this.File.Description = "MenuItem";
			this.File.MenuCommands.AddRange(new Crownwood.Magic.Menus.MenuCommand[] {
																						this.Save_Dialog,
																						this.Save_EncDialog,
																						this.File_sep,
																						this.Options,
																						this.file_sep2,
																						this.Exit});
			this.File.Text = "File";
			// 
			// Save_Dialog
			// 
			this.Save_Dialog.Description = "MenuItem";
			this.Save_Dialog.Image = ((System.Drawing.Image)(resources.GetObject("Save_Dialog.Image")));
			this.Save_Dialog.Text = "Save Dialog";
			this.Save_Dialog.Click += new System.EventHandler(this.On_Save_Dialog);
			// 
			// Save_EncDialog
			// 
			this.Save_EncDialog.Description = "MenuItem";
			this.Save_EncDialog.Image = ((System.Drawing.Image)(resources.GetObject("Save_EncDialog.Image")));
			this.Save_EncDialog.Text = "Save Encrypted Dialog";
			this.Save_EncDialog.Click += new System.EventHandler(this.On_Save_EncDialog);
			// 
			// File_sep
			// 
			this.File_sep.Description = "MenuItem";
			this.File_sep.Text = "-";
			// 
			// Options
			// 
			this.Options.Description = "MenuItem";
			this.Options.Image = ((System.Drawing.Image)(resources.GetObject("Options.Image")));
			this.Options.Text = "Options";
			this.Options.Click += new System.EventHandler(this.On_Options);
			// 
			// file_sep2
			// 
			this.file_sep2.Description = "MenuItem";
			this.file_sep2.Text = "-";
			// 
			// Exit
			// 
			this.Exit.Description = "MenuItem";
			this.Exit.Text = "Exit";
			this.Exit.Click += new System.EventHandler(this.On_Exit);
			// 
			// Connections
			// 
			this.Connections.Description = "MenuItem";
			this.Connections.MenuCommands.AddRange(new Crownwood.Magic.Menus.MenuCommand[] {
																								this.Establish_Connection,
																								this.End_Connection,
																								this.sep_Con,
																								this.Terminal_List});
			this.Connections.Text = "Connections";
			// 
			// Establish_Connection
			// 
			this.Establish_Connection.Description = "MenuItem";
			this.Establish_Connection.Image = ((System.Drawing.Image)(resources.GetObject("Establish_Connection.Image")));
			this.Establish_Connection.Text = "Establish Connection ";
			this.Establish_Connection.Click += new System.EventHandler(this.On_Establish_Connection);
			// 
			// End_Connection
			// 
			this.End_Connection.Description = "MenuItem";
			this.End_Connection.Image = ((System.Drawing.Image)(resources.GetObject("End_Connection.Image")));
			this.End_Connection.Text = "End Connection";
			this.End_Connection.Click += new System.EventHandler(this.On_End_Connection);
			// 
			// sep_Con
			// 
			this.sep_Con.Description = "MenuItem";
			this.sep_Con.Text = "-";
			// 
			// Terminal_List
			// 
			this.Terminal_List.Description = "MenuItem";
			this.Terminal_List.Image = ((System.Drawing.Image)(resources.GetObject("Terminal_List.Image")));
			this.Terminal_List.Text = "Show Connected Terminals";
			this.Terminal_List.Click += new System.EventHandler(this.On_Terminal_List);
			// 
			// Private_Connections
			// 
			this.Private_Connections.Description = "MenuItem";
			this.Private_Connections.MenuCommands.AddRange(new Crownwood.Magic.Menus.MenuCommand[] {
																										this.Private_Message,
																										this.Sep,
																										this.Private_File});
			this.Private_Connections.Text = "Private";
			// 
			// Private_Message
			// 
			this.Private_Message.Description = "MenuItem";
			this.Private_Message.Image = ((System.Drawing.Image)(resources.GetObject("Private_Message.Image")));
			this.Private_Message.Text = "Private Message";
			this.Private_Message.Click += new System.EventHandler(this.On_Private_Message);
			// 
			// Sep
			// 
			this.Sep.Description = "MenuItem";
			this.Sep.Text = "-";
			// 
			// Private_File
			// 
			this.Private_File.Description = "MenuItem";
			this.Private_File.Image = ((System.Drawing.Image)(resources.GetObject("Private_File.Image")));
			this.Private_File.Text = "Send File";
			this.Private_File.Click += new System.EventHandler(this.On_Private_File);
			// 
			// Sniffer
			// 
			this.Sniffer.Description = "MenuItem";
			this.Sniffer.MenuCommands.AddRange(new Crownwood.Magic.Menus.MenuCommand[] {
																						   this.Start_Sniffer,
																						   this.End_Sniffer,
																						   this.DosSniffer,
																						   this.CloseDosSniffer});
			this.Sniffer.Text = "Sniffer";
			// 
			// Start_Sniffer
			// 
			this.Start_Sniffer.Description = "MenuItem";
			this.Start_Sniffer.Image = ((System.Drawing.Image)(resources.GetObject("Start_Sniffer.Image")));
			this.Start_Sniffer.Text = "Start Sniffer";
			this.Start_Sniffer.Click += new System.EventHandler(this.On_Start_Sniffer);
			// 
			// End_Sniffer
			// 
			this.End_Sniffer.Description = "MenuItem";
			this.End_Sniffer.Image = ((System.Drawing.Image)(resources.GetObject("End_Sniffer.Image")));
			this.End_Sniffer.Text = "Stop Sniffer";
			this.End_Sniffer.Click += new System.EventHandler(this.On_End_Sniffer);
			// 
			// DosSniffer
			// 
			this.DosSniffer.Description = "MenuItem";
			this.DosSniffer.Image = ((System.Drawing.Image)(resources.GetObject("DosSniffer.Image")));
			this.DosSniffer.Text = "Command Line Sniffer";
			this.DosSniffer.Click += new System.EventHandler(this.On_DosSniffer);
			// 
			// CloseDosSniffer
			// 
			this.CloseDosSniffer.Description = "MenuItem";
			this.CloseDosSniffer.Image = ((System.Drawing.Image)(resources.GetObject("CloseDosSniffer.Image")));
			this.CloseDosSniffer.Text = "Close Command Line Sniffer";
			this.CloseDosSniffer.Click += new System.EventHandler(this.On_CloseDosSniffer);
			// 
			// Help
			// 
			this.Help.Description = "MenuItem";
			this.Help.MenuCommands.AddRange(new Crownwood.Magic.Menus.MenuCommand[] {
																						this.Help_MenuComman,
																						this.sep_help,
																						this.About});
			this.Help.Text = "Help";
			// 
			// Help_MenuComman
			// 
			this.Help_MenuComman.Description = "MenuItem";
			this.Help_MenuComman.Image = ((System.Drawing.Image)(resources.GetObject("Help_MenuComman.Image")));
			this.Help_MenuComman.Text = "Get Help";
			this.Help_MenuComman.Click += new System.EventHandler(this.Help_MenuComman_Click);
			// 
			// sep_help
			// 
			this.sep_help.Description = "MenuItem";
			this.sep_help.Text = "-";
			// 
			// About
			// 
			this.About.Description = "MenuItem";
			this.About.Image = ((System.Drawing.Image)(resources.GetObject("About.Image")));
			this.About.Text = "About";
			this.About.Click += new System.EventHandler(this.On_About);
			// 
			// SenderPage
			// 
			this.SenderPage.BackColor = System.Drawing.Color.SteelBlue;
			this.SenderPage.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("SenderPage.BackgroundImage")));
			this.SenderPage.Controls.Add(this.Send_Button);
			this.SenderPage.Controls.Add(this.Message_RichText);
			this.SenderPage.Controls.Add(this.Dialog_RichText);
			this.SenderPage.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.World);
			this.SenderPage.ForeColor = System.Drawing.Color.Lavender;
			this.SenderPage.Icon = ((System.Drawing.Icon)(resources.GetObject("SenderPage.Icon")));
			this.SenderPage.Location = new System.Drawing.Point(0, 0);
			this.SenderPage.Name = "SenderPage";
			this.SenderPage.Selected = false;
			this.SenderPage.Size = new System.Drawing.Size(552, 402);
			this.SenderPage.TabIndex = 0;
			this.SenderPage.Title = "Sender Page";
			this.SenderPage.GotFocus += new System.EventHandler(this.SenderPage_GotFocus);
			// 
			// Send_Button
			// 
			this.Send_Button.BackColor = System.Drawing.Color.Transparent;
			this.Send_Button.Cursor = System.Windows.Forms.Cursors.Hand;
			this.Send_Button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.Send_Button.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.World);
			this.Send_Button.ForeColor = System.Drawing.Color.LightSteelBlue;
			this.Send_Button.Location = new System.Drawing.Point(448, 320);
			this.Send_Button.Name = "Send_Button";
			this.Send_Button.Size = new System.Drawing.Size(75, 72);
			this.Send_Button.TabIndex = 2;
			this.Send_Button.Text = "Send";
			this.Send_Button.Click += new System.EventHandler(this.Send_Button_Click);
			// 
			// Message_RichText
			// 
			this.Message_RichText.BackColor = System.Drawing.Color.SteelBlue;
			this.Message_RichText.ForeColor = System.Drawing.Color.AliceBlue;
			this.Message_RichText.Location = new System.Drawing.Point(8, 320);
			this.Message_RichText.Name = "Message_RichText";
			this.Message_RichText.Size = new System.Drawing.Size(432, 72);
			this.Message_RichText.TabIndex = 1;
			this.Message_RichText.Text = "";
			this.Message_RichText.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.On_Enter);
			// 
			// Dialog_RichText
			// 
			this.Dialog_RichText.BackColor = System.Drawing.Color.SteelBlue;
			this.Dialog_RichText.Cursor = System.Windows.Forms.Cursors.No;
			this.Dialog_RichText.ForeColor = System.Drawing.Color.Lavender;
			this.Dialog_RichText.ImeMode = System.Windows.Forms.ImeMode.Disable;
			this.Dialog_RichText.Location = new System.Drawing.Point(8, 24);
			this.Dialog_RichText.Name = "Dialog_RichText";
			this.Dialog_RichText.ReadOnly = true;
			this.Dialog_RichText.Size = new System.Drawing.Size(432, 280);
			this.Dialog_RichText.TabIndex = 0;
			this.Dialog_RichText.Text = "";
			// 
			// Encrypted_Dialog
			// 
			this.Encrypted_Dialog.BackColor = System.Drawing.Color.SteelBlue;
			this.Encrypted_Dialog.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("Encrypted_Dialog.BackgroundImage")));
			this.Encrypted_Dialog.Controls.Add(this.Encrypted_Dialog_RichText);
			this.Encrypted_Dialog.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.World);
			this.Encrypted_Dialog.ForeColor = System.Drawing.Color.Lavender;
			this.Encrypted_Dialog.Icon = ((System.Drawing.Icon)(resources.GetObject("Encrypted_Dialog.Icon")));
			this.Encrypted_Dialog.Location = new System.Drawing.Point(0, 0);
			this.Encrypted_Dialog.Name = "Encrypted_Dialog";
			this.Encrypted_Dialog.Size = new System.Drawing.Size(552, 402);
			this.Encrypted_Dialog.TabIndex = 1;
			this.Encrypted_Dialog.Title = "Encrypted Dialog";
			// 
			// Encrypted_Dialog_RichText
			// 
			this.Encrypted_Dialog_RichText.BackColor = System.Drawing.Color.SteelBlue;
			this.Encrypted_Dialog_RichText.Cursor = System.Windows.Forms.Cursors.No;
			this.Encrypted_Dialog_RichText.ImeMode = System.Windows.Forms.ImeMode.Disable;
			this.Encrypted_Dialog_RichText.Location = new System.Drawing.Point(8, 24);
			this.Encrypted_Dialog_RichText.Name = "Encrypted_Dialog_RichText";
			this.Encrypted_Dialog_RichText.ReadOnly = true;
			this.Encrypted_Dialog_RichText.Size = new System.Drawing.Size(520, 368);
			this.Encrypted_Dialog_RichText.TabIndex = 0;
			this.Encrypted_Dialog_RichText.Text = "";
			// 
			// tabControl1
			// 
			this.tabControl1.Appearance = Crownwood.Magic.Controls.TabControl.VisualAppearance.MultiBox;
			this.tabControl1.BackColor = System.Drawing.Color.SteelBlue;
			this.tabControl1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("tabControl1.BackgroundImage")));
			this.tabControl1.ButtonActiveColor = System.Drawing.Color.SteelBlue;
			this.tabControl1.ButtonInactiveColor = System.Drawing.Color.SteelBlue;
			this.tabControl1.Cursor = System.Windows.Forms.Cursors.Default;
			this.tabControl1.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.World);
			this.tabControl1.ForeColor = System.Drawing.Color.SteelBlue;
			this.tabControl1.HideTabsMode = Crownwood.Magic.Controls.TabControl.HideTabsModes.ShowAlways;
			this.tabControl1.Location = new System.Drawing.Point(0, 24);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 1;
			this.tabControl1.SelectedTab = this.Encrypted_Dialog;
			this.tabControl1.Size = new System.Drawing.Size(552, 432);
			this.tabControl1.TabIndex = 1;
			this.tabControl1.TabPages.AddRange(new Crownwood.Magic.Controls.TabPage[] {
                                                                                       this.SenderPage,
                                                                                       this.Encrypted_Dialog,
																					   this.Sniffer_TabPage});
			this.tabControl1.TextColor = System.Drawing.Color.SteelBlue;
			this.tabControl1.TextInactiveColor = System.Drawing.Color.LightSteelBlue;
			this.tabControl1.SelectionChanged += new System.EventHandler(this.tabControl1_SelectionChanged);
			// 
			// Sniffer_TabPage
			// 
			this.Sniffer_TabPage.Controls.Add(this.SnifferListView);
			this.Sniffer_TabPage.Icon = ((System.Drawing.Icon)(resources.GetObject("Sniffer_TabPage.Icon")));
			this.Sniffer_TabPage.Location = new System.Drawing.Point(0, 0);
			this.Sniffer_TabPage.Name = "Sniffer_TabPage";
			this.Sniffer_TabPage.Selected = false;
			this.Sniffer_TabPage.Size = new System.Drawing.Size(552, 402);
			this.Sniffer_TabPage.TabIndex = 2;
			this.Sniffer_TabPage.Title = "Sniffer";
			// 
			// SnifferListView
			// 
			this.SnifferListView.BackColor = System.Drawing.Color.SteelBlue;
			this.SnifferListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							  this.SourceAddress,
																							  this.DestAddress,
																							  this.Protocol,
																							  this.PacketID,
																							  this.Packet_Total_Length});
			this.SnifferListView.ForeColor = System.Drawing.Color.AliceBlue;
			this.SnifferListView.GridLines = true;
			this.SnifferListView.Location = new System.Drawing.Point(0, 8);
			this.SnifferListView.Name = "SnifferListView";
			this.SnifferListView.Size = new System.Drawing.Size(528, 384);
			this.SnifferListView.TabIndex = 0;
			this.SnifferListView.View = System.Windows.Forms.View.Details;
			this.SnifferListView.Visible = false;
			// 
			// SourceAddress
			// 
			this.SourceAddress.Text = "Source Address";
			this.SourceAddress.Width = 100;
			// 
			// DestAddress
			// 
			this.DestAddress.Text = "Dest Address";
			this.DestAddress.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.DestAddress.Width = 100;
			// 
			// Protocol
			// 
			this.Protocol.Text = "Protocol";
			this.Protocol.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.Protocol.Width = 100;
			// 
			// PacketID
			// 
			this.PacketID.Text = "Packet ID";
			this.PacketID.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.PacketID.Width = 98;
			// 
			// Packet_Total_Length
			// 
			this.Packet_Total_Length.Text = "Packet Total Length";
			this.Packet_Total_Length.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.Packet_Total_Length.Width = 125;
			// 
			// menuCommand1
			// 
			this.menuCommand1.Description = "MenuItem";
			// 
			// MyNotifyIcon
			// 
			this.MyNotifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("MyNotifyIcon.Icon")));
			this.MyNotifyIcon.Text = "Chat Client V1.0";
			this.MyNotifyIcon.Visible = true;
			this.MyNotifyIcon.Click += new System.EventHandler(this.On_MyNotifyIcon);
			// 
			// ChatClient
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.SteelBlue;
			this.ClientSize = new System.Drawing.Size(538, 456);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.menuControl1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "ChatClient";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Chat Client";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.ChatClient_Closing);
			this.Load += new System.EventHandler(this.ChatClient_Load);
			this.SenderPage.ResumeLayout(false);
			this.Encrypted_Dialog.ResumeLayout(false);
			this.Encrypted_Dialog_RichText.ResumeLayout(false);
			this.Dialog_RichText.ResumeLayout(false);
			this.Sniffer_TabPage.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		//------------------------------------------------------------------------//
		// 							Establish Connection						  //
		//------------------------------------------------------------------------//
		private void EstablishConnection(string DefaultIPAddress)
		{
			// Declared outside the try so that both catch blocks can remove this address from the
			// connection list.
			string DestIPAddress=null;

			// Any socket or other failure from here to the thread start clears the outgoing object
			// and drops the address, so a later attempt can start afresh.
			try
			{
				//++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
				//THIS IS TO PREVENT THE CLIENT FROM ESTABLISHING MORE THAN ONE CONNECTION
				// EstablishConnectionObject ensures that only one instance of the 
				// the class is created.
				//++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
				if(User.EstablishConnectionObject==null)
				{
					// The address box is prefilled with DefaultIPAddress: a single space when
					// started from the menu, or the failed peer's address on a retry from
					// ErrorEstablishingOccured.
					EstablishConnectionForm ConnectionForm=new EstablishConnectionForm();
					ConnectionForm.IPAddress.Text=DefaultIPAddress;
		
					// Cancelling the dialog leaves everything unchanged and starts no thread.
					if(ConnectionForm.ShowDialog()==DialogResult.OK)
					{
						//+++++++++++++++++ Address To Connection +++++++++++++++++++++++++++
						// The Destination IP ADress on With Which 
						// We want to Establish A Connection
						//+++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
						DestIPAddress=ConnectionForm.IPAddress.Text;

						//++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
						// Generate A UserDefinedSecretKey Of 64 Bytes
						// And Get It As A Base64 String Of 88 Bytes, Which RSA Can Carry
						//++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
						string UserDefinedSecretKey;
						// With generation on, each connection gets a fresh random key. Otherwise
						// the user's typed key is used for every peer.
						if(User.GenerateSecretKey==true)
						{
							byte[] SecretKey=new byte[64]; //64 Bytes
							RNGCryptoServiceProvider RandomNumber=new RNGCryptoServiceProvider(User.UserSecretKey);
							// GetNonZeroBytes fills all 64 bytes and never yields a zero byte.
							RandomNumber.GetNonZeroBytes(SecretKey);
							UserDefinedSecretKey=Convert.ToBase64String(SecretKey);
						}
						else
						{
							// The typed text is used as is, with no length or format check.
							UserDefinedSecretKey=User.UserSecretKey;
						}

						// Begin Connection Establishment
						User.EstablishConnectionObject=new EstablishConnection(User.UserIPAddress,DestIPAddress,UserDefinedSecretKey,User.SecondsToWaitFor);
		
						// Add terminal Profile to User Profile
						CryptZip.Profiles.TerminalProfile USERNODE=new TerminalProfile(CryptZip.ManageConnection.EstablishConnection.EstablishConnectionState.NoConnection.ToString(),DestIPAddress);
						// The same key is kept on the terminal profile, because sends and receives
						// for this address later fetch it through GetTerminalSecretKey.
						USERNODE.DestSecretKey=UserDefinedSecretKey;
						// The profile is registered before the handshake starts, because the
						// key-packet handlers set this address's state by address while the
						// handshake runs.
						User.AddTerminalProfile(USERNODE);

						// Completion and error are reported only through these two callbacks,
						// which clear the outgoing object or offer a retry.
						User.EstablishConnectionObject.ConnectionCompleted+= new ConnectionEstablishedCallback(EstablishConnectionCompletedEventHandler);
						User.EstablishConnectionObject.ErrorOccured += new ErrorEstablishingConnectionCallback(ErrorEstablishingOccured);
						EstablishConnectionThread=new Thread(new ThreadStart(User.EstablishConnectionObject.StartEstablishingConnection));
						// Unlike the sniffing and receiving threads, this one is a foreground
						// thread, so an unfinished handshake keeps the process running after the
						// window closes.
						EstablishConnectionThread.IsBackground=false;
						EstablishConnectionThread.Start();
					}
				}
				else
				{
					// A handshake is already in progress, so this request is ignored without a
					// message. Only one outgoing connection is negotiated at a time.
					return;
				}
			}
			catch(System.Net.Sockets.SocketException Se)
			{
				// The error is shown first. The outgoing object is then cleared so the menu can
				// start a new attempt, and the address is dropped from the list.
				ARTMessageBox MessageBox=new ARTMessageBox();
				MessageBox.WarningText.Text=Se.Message;
				MessageBox.ShowDialog();

				// Check whether Establish Connection is successful and remove the address and To ensure memory is free
				User.EstablishConnectionObject=null;
				User.ConnectionList.Remove(DestIPAddress);
				return;
			}
			catch(Exception E)
			{
				// Same cleanup as the socket case, for any other failure.
				ARTMessageBox MessageBox=new ARTMessageBox();
				MessageBox.WarningText.Text=E.Message;
				MessageBox.ShowDialog();

				// Check whether Establish Connection is successful and remove the address and To ensure memory is free
				User.EstablishConnectionObject=null;
				User.ConnectionList.Remove(DestIPAddress);
				return;
			}
		}


		//-----------------------------------------------------------------------//
		// 			*Event Handler - canceling Receive Connection Thread *       //
		//-----------------------------------------------------------------------//
		private void ReceiveConnectionCompleted(ReceiveConnection ObjectToKill)
		{
			// Saves the connection state and the key that the handshake recovered before the
			// object is cleared. GotMessage and GotFile accept only this state and decrypt with
			// this stored key. They compare the state's name as text, so this
			// EstablishConnectionState value matches their
			// ReceiveConnectionState.ConnectionReceived test by its name.
			User.SetConnectionState(User.ReceiveConnectionObject.DestIPAddress,CryptZip.ManageConnection.EstablishConnection.EstablishConnectionState.ConnectionReceived);
			User.SetTerminalSecretKey(User.ReceiveConnectionObject.DestIPAddress,User.ReceiveConnectionObject.DestSecretKey);
			// Clearing the object frees the slot, so GotPubKeyReq can accept another request.
			User.ReceiveConnectionObject=null;
			ARTMessageBox MessageBox=new ARTMessageBox();
			MessageBox.WarningText.Text="Connection Received ...";
			MessageBox.ShowDialog();
			// The thread is ended only after the state and key have been saved.
			ReceiveConnectionThread.Abort();
		}

		/// <summary>
		/// Called on the sniffing thread without Invoke, so its dialogs block further packet
		/// reading until they are closed.
		/// </summary>
		public void GotEndConnection(ARTProtocol Packet)
		{
			// End-connection packets from addresses with no profile are ignored.
			if(User.Contains(Packet.PacketHeader.SourceAddress))
			{
				// If the outgoing handshake is with this peer, its object is dropped and its
				// thread aborted, so it does not wait for replies that will never come.
				if(User.EstablishConnectionObject!=null)
				{
					if(User.EstablishConnectionObject.DestIPAddress==Packet.PacketHeader.SourceAddress)
					{
						User.EstablishConnectionObject=null;
						EstablishConnectionThread.Abort();
					}
				}

				// The same applies to an incoming handshake with this peer.
				if(User.ReceiveConnectionObject!=null)
				{
					if(User.ReceiveConnectionObject.DestIPAddress==Packet.PacketHeader.SourceAddress)
					{
						User.ReceiveConnectionObject=null;
						ReceiveConnectionThread.Abort();
					}
				}

				// Once removed, the address no longer receives chat text from Send_Button_Click.
				User.ConnectionList.Remove(Packet.PacketHeader.SourceAddress);
				ARTMessageBox MessageBox=new ARTMessageBox();
				MessageBox.WarningText.Text="Terminal With IP Address : " + Packet.PacketHeader.SourceAddress + "  Choose to end connection with you";
				MessageBox.ShowDialog();
				// Then offers a retry. OK removes the address again and reopens
				// EstablishConnection with this address prefilled.
				ErrorEstablishingOccured(Packet.PacketHeader.SourceAddress);
			}
		}

	
		//-----------------------------------------------------------------------//
		// 				  *Event Handler : Got A File Transfer*                 //
		//-----------------------------------------------------------------------//
		private void GotFile(ARTProtocol Packet)
		{
			// The sniffer's thread hands the packet to the window's own thread, which alone may draw
			if(InvokeRequired)
			{
				// Invoke waits for the window thread to finish, including the modal viewer below,
				// so the sniffing thread reads nothing more until the viewer closes.
				Invoke(new ARTFileSegCallback(GotFile),new object[]{Packet});
				return;
			}
			// A failed decryption or deserialization is reported in a message box, and the packet
			// is dropped.
			try
			{
				// Files are accepted only from known peers whose state name is
				// ConnectionEstablished or ConnectionReceived. Any other sender is ignored without
				// a message.
				if(User.Contains((Packet.PacketHeader.SourceAddress)))
				{
					if(User.GetConnectionState(Packet.PacketHeader.SourceAddress)==CryptZip.ManageConnection.EstablishConnection.EstablishConnectionState.ConnectionEstablished.ToString() ||
						User.GetConnectionState(Packet.PacketHeader.SourceAddress)==CryptZip.ManageConnection.ReceiveConnection.ReceiveConnectionState.ConnectionReceived.ToString())
					{
						//++++++++++++ Save Secure Data and Decrypt +++++++++++++++++++++++++
						byte[] SecureData=Packet.PacketNetData;

						// The stored key is the one set by the handshake or by the latest
						// GotSecretKeyUpdate.
						string DestinationSecretKey=User.GetTerminalSecretKey(Packet.PacketHeader.SourceAddress);
						// After this call, PacketNetData is read as the serialized ARTFile on the
						// next line.
						Packet.DecryptAndDecompressData(DestinationSecretKey);
						// A payload that is not an ARTFile fails the cast and goes to the catch.
						ARTFile ReceivedFile=(ARTFile)Serialization.DeSerialize(Packet.PacketNetData);

						FileViewerForm FileViewer=new FileViewerForm();
						FileViewer.FileObject=ReceivedFile;
						// The bytes as received are shown as text on the viewer's encrypted tab.
						FileViewer.EncryptedRichText.Text=Encoding.UTF7.GetString(SecureData);

						// Each label keeps its designer text and has the value appended after a
						// space.
						FileViewer.Rec_From_Label.Text+= " " + Packet.PacketHeader.SourceAddress;
						FileViewer.Rec_In_Label.Text+= " " + DateTime.Now.ToString();
						FileViewer.FileName_Label.Text+=" " + ReceivedFile.FileName;
						FileViewer.FileSize_Label.Text+= " " + ReceivedFile.FileData.Length + " Bytes";
						// File contents are shown as UTF-8 text, whatever kind of file was sent.
						FileViewer.FileRichText.Text+=Encoding.UTF8.GetString(ReceivedFile.FileData);

						// The viewer is modal and holds the FileObject, so any saving is left to
						// it.
						FileViewer.ShowDialog();
					}
				}
			}
			catch(Exception E)
			{
				ARTMessageBox MessageBox=new ARTMessageBox();
				MessageBox.WarningText.Text=E.Message;
				MessageBox.ShowDialog();
			}
		}

		//----------------------------------------------------------------------//
		// 				  *Event Handler : Got A Message*                      //
		//----------------------------------------------------------------------//
		private void GotMessage(ARTProtocol Packet)
		{
			// Declared before the Invoke check, so it is used only on the window thread.
			string DestinationSecretKey;
			// The sniffer's thread hands the packet to the window's own thread, which alone may draw
			if(InvokeRequired)
			{
				// The handler re-enters itself on the window thread, which alone may update the
				// rich text boxes.
				Invoke(new ARTMessageCallback(GotMessage),new object[]{Packet});
				return;
			}

			try
			{
				// Applies the same known-peer and connection-state filter as GotFile.
				if(User.Contains(Packet.PacketHeader.SourceAddress))
				{
					if(User.GetConnectionState(Packet.PacketHeader.SourceAddress)==CryptZip.ManageConnection.EstablishConnection.EstablishConnectionState.ConnectionEstablished.ToString() ||
						User.GetConnectionState(Packet.PacketHeader.SourceAddress)==CryptZip.ManageConnection.ReceiveConnection.ReceiveConnectionState.ConnectionReceived.ToString())
					{
						// Fetches the per-peer key used to decrypt this peer's messages.
						DestinationSecretKey=User.GetTerminalSecretKey(Packet.PacketHeader.SourceAddress);

						//+++++++++++ Save Secure Data and Decrypt ++++++++++++++++++++++++
						Encrypted_Dialog_RichText.AppendText("\n<" + Packet.PacketHeader.SourceAddress + ">{Encrypted}" + Encoding.UTF8.GetString(Packet.PacketNetData));
						// The encrypted line has to be written before this call, because
						// afterwards PacketNetData is read as the plain text.
						Packet.DecryptAndDecompressData(DestinationSecretKey);
						// Reassigning Text appends the line as plain text to the main dialog. The
						// sender's address is added as the prefix, while the sender's own "<name>"
						// prefix is already inside the text.
						Dialog_RichText.Text=Dialog_RichText.Text + "\n<" + Packet.PacketHeader.SourceAddress + ">" + Encoding.UTF8.GetString(Packet.PacketNetData);
						// The encrypted tab gets the plain line as well, so it shows each message
						// in both forms.
						Encrypted_Dialog_RichText.AppendText("\n<" + Packet.PacketHeader.SourceAddress + ">" + Encoding.UTF8.GetString(Packet.PacketNetData));
					}
				}
			}
			catch(Exception E)
			{
				ARTMessageBox MessageBox=new ARTMessageBox();
				MessageBox.WarningText.Text=E.Message;
				MessageBox.ShowDialog();
			}
		}


		//--------------------------------------------------------------------------//
		// 			  *Event Handler - Got SecretKey Packet From Destination *      //
		//--------------------------------------------------------------------------//
		private void GotSecretKey(ARTProtocol Packet)
		{
			// Key packets count only for the pending incoming handshake from the same address. All
			// others are dropped.
			if(User.ReceiveConnectionObject==null || User.ReceiveConnectionObject.DestIPAddress!=Packet.PacketHeader.SourceAddress)
				return;
			User.ReceiveConnectionObject.EncryptedSecretKey=new byte[Packet.PacketNetData.Length];
			// The bytes are copied into a new array owned by the receiving object.
			System.Array.Copy(Packet.PacketNetData,0,User.ReceiveConnectionObject.EncryptedSecretKey,0,Packet.PacketNetData.Length);
			// State is set only after the key is stored, so the object sees the key whenever it
			// sees the new state.
			User.ReceiveConnectionObject.State=CryptZip.ManageConnection.ReceiveConnection.ReceiveConnectionState.SecretKeyArrived;
		}

		//---------------------------------------------------------//
		// *Event Handler - Got A Request For Public Key Packet *  //
		//---------------------------------------------------------//
		private void GotPubKeyReq(ARTProtocol Packet)
		{
			// Runs on the sniffing thread, so this modal question blocks further packet reading
			// until it is answered.
			Warning DialogUser=new Warning();
			DialogUser.WarningLabel.Text="Do you want to Accept Connection From" + Packet.PacketHeader.SourceAddress;
			DialogUser.WarningLabel.Text+="???";
			if(DialogUser.ShowDialog()==DialogResult.OK)
			{
				// Create Receive Connection Object
				try
				{
					// Only one incoming handshake runs at a time. An accepted request that arrives
					// while one is pending returns quietly, and no reply is sent.
					if(User.ReceiveConnectionObject==null)
					{
						// The object waits up to the user's chosen SecondsToWaitFor for each step.
						User.ReceiveConnectionObject=new ReceiveConnection(User.UserIPAddress,Packet.PacketHeader.SourceAddress,User.SecondsToWaitFor);

						// Create Terminal Profile at the sender, and add it to the user list
						CryptZip.Profiles.TerminalProfile USERNODE=new TerminalProfile(CryptZip.ManageConnection.EstablishConnection.EstablishConnectionState.NoConnection.ToString(),Packet.PacketHeader.SourceAddress);
						// The requester is registered with the NoConnection state name, before its
						// key is known.
						User.AddTerminalProfile(USERNODE);

						// Call When established
						User.ReceiveConnectionObject.ConnectionCompleted+=new ConnectionReceivedCallback(ReceiveConnectionCompleted);	
						// Errors reach ReceiveConnectionObject_ErrorOccured, which clears the
						// object and drops the address.
						User.ReceiveConnectionObject.ErrorOccured += new ErrorReceivingConnectionCallback(ReceiveConnectionObject_ErrorOccured);

						ReceiveConnectionThread = new Thread(new ThreadStart(User.ReceiveConnectionObject.StartRecievingConnection));
						// A background thread, so a pending incoming handshake does not keep the
						// process alive at exit.
						ReceiveConnectionThread.IsBackground=true;
						ReceiveConnectionThread.Start();
					}
					else
					{
						return;
					}
				}
				catch(Exception E)
				{
					ARTMessageBox MessageBox=new ARTMessageBox();
					MessageBox.WarningText.Text=E.Message;
					MessageBox.ShowDialog();
				}
			}
			else
			{
				// Declining sends an end-connection packet with a one-byte payload, encrypted with
				// whatever key is stored for the requester.
				ARTProtocol PacketToSend=new ARTProtocol(CryptZip.ArtProtocol.EndConnection,false,0,User.UserIPAddress,Packet.PacketHeader.SourceAddress,new byte[1]);
				PacketToSend.EncryptAndCompressData(User.GetTerminalSecretKey(Packet.PacketHeader.SourceAddress));
				PacketToSend.Send();
			}

		}

		//-----------------------------------------------------------------//
		// 			*Event Handler - Got A Public KEY Packet          *	   //
		//-----------------------------------------------------------------//
		private void GotPubKeyACK(ARTProtocol Packet)
		{
			// Only the pending outgoing handshake with the same address accepts a public key.
			if(User.EstablishConnectionObject==null || User.EstablishConnectionObject.DestIPAddress!=Packet.PacketHeader.SourceAddress)
				return;
			// Both the profile's state and the handshake object's state move to PubKeyArrived.
			User.SetConnectionState(Packet.PacketHeader.SourceAddress,CryptZip.ManageConnection.EstablishConnection.EstablishConnectionState.PubKeyArrived);
			// The public key arrives as UTF-8 XML text.
			User.EstablishConnectionObject.PubKeyXMLString=Encoding.UTF8.GetString(Packet.PacketNetData);
			// State is set last, so the object never sees PubKeyArrived before its key string is
			// in place.
			User.EstablishConnectionObject.State=CryptZip.ManageConnection.EstablishConnection.EstablishConnectionState.PubKeyArrived;
		}

		//-----------------------------------------------------------------//
		// 		*Event Handler - Got A SecretKey ACKPacket *               //
		//-----------------------------------------------------------------//
		private void GotSecretKeyACK(ARTProtocol Packet)
		{
			// The same pending-handshake filter as GotPubKeyACK.
			if(User.EstablishConnectionObject==null || User.EstablishConnectionObject.DestIPAddress!=Packet.PacketHeader.SourceAddress)
				return;
			// Records on both the profile and the handshake object that the peer confirmed the
			// secret key.
			User.SetConnectionState(Packet.PacketHeader.SourceAddress,CryptZip.ManageConnection.EstablishConnection.EstablishConnectionState.SecretKeyACKArrived);
			User.EstablishConnectionObject.State=CryptZip.ManageConnection.EstablishConnection.EstablishConnectionState.SecretKeyACKArrived;
		}


		//-----------------------------------------------------------------//
		// 		*Event Handler - Got A New SecretKey From A Terminal *     //
		//-----------------------------------------------------------------//
		private void GotSecretKeyUpdate(ARTProtocol Packet)
		{
			// Key updates are taken only from known peers.
			if(User.Contains(Packet.PacketHeader.SourceAddress))
			{
				// The new key comes encrypted with the key in use, and one that does not open with it is not taken
				try
				{
					// The new key comes encrypted with the key in use. An update that does not
					// decrypt is dropped, and no acknowledgement is sent.
					Packet.DecryptAndDecompressData(User.GetTerminalSecretKey(Packet.PacketHeader.SourceAddress));
				}
				catch(Exception)
				{
					return;
				}
				// From here on, this peer's messages and files are decrypted with the new key, and
				// sends to it are encrypted with it.
				User.SetTerminalSecretKey(Packet.PacketHeader.SourceAddress,Encoding.UTF8.GetString(Packet.PacketNetData));
				// The acknowledgement carries the text "Thanks". It is sent without calling
				// EncryptAndCompressData.
				ARTProtocol PacketToSend=new ARTProtocol(CryptZip.ArtProtocol.SecretKeyUpdateACK,false,0,User.UserIPAddress,Packet.PacketHeader.SourceAddress,Encoding.UTF8.GetBytes("Thanks"));
				PacketToSend.Send();
			}
		}

		//-----------------------------------------------------------------//
		// 		*Event Handler - Got A SecretKeyUpdate ACK Packet *        //
		//-----------------------------------------------------------------//
		private void GotSecretKeyUpdateACK(ARTProtocol Packet)
		{
			// Pending updates are keyed by peer address. The Hashtable indexer returns null for an
			// absent key, so acknowledgements with no pending update are ignored.
			UpdateSecretKey Update=(UpdateSecretKey)User.SecretKeyUpdates[Packet.PacketHeader.SourceAddress];
			if(Update!=null)
				Update.UpdateSecretKeyState="Response";
		}

		//-----------------------------------------------------------------//
		// 		*Event Handler - Connection Established *                  //
		//-----------------------------------------------------------------//
		private void EstablishConnectionCompletedEventHandler(EstablishConnection ObjectToKill)
		{
			// The message is shown before the state changes, so the state is set only after the
			// user closes it.
			ARTMessageBox MessageBox=new ARTMessageBox();
			MessageBox.WarningText.Text="Connection Established ... ";
			MessageBox.ShowDialog();
			// DestIPAddress is read here, before the object is cleared on the next line.
			User.SetConnectionState(User.EstablishConnectionObject.DestIPAddress,CryptZip.ManageConnection.EstablishConnection.EstablishConnectionState.ConnectionEstablished);
			// Clearing the object lets the menu start a new outgoing connection.
			User.EstablishConnectionObject=null;
		}
		//-----------------------------------------------------------------//
		// 		*Event Handler - Error Occured While Establishing Connection *		   //
		//-----------------------------------------------------------------//
		private void ErrorEstablishingOccured(string ConnectionIPAddress)
		{
			// Also reached from GotEndConnection when a peer leaves, not only on handshake errors.
			Warning DialogUser=new Warning();
			DialogUser.WarningLabel.Text="\n\nError In Establishing Connection To" + ConnectionIPAddress;
			DialogUser.WarningLabel.Text+="\n\nDo You want to Retry Connection ....?";

			// OK retries and Cancel gives up. Both drop the address and clear the outgoing object.
			if(DialogUser.ShowDialog()==DialogResult.OK)
			{
				// Remove and Retry connection
			    User.ConnectionList.Remove(ConnectionIPAddress);
				// The object must be null first, because EstablishConnection returns at once while
				// one exists.
				User.EstablishConnectionObject=null;
				// Reopens the connection dialog with the failed address prefilled.
				EstablishConnection(ConnectionIPAddress);
				return;
			}

			// Remove And Abort Operation
			User.ConnectionList.Remove(ConnectionIPAddress);
			// Drops the outgoing object so a new connection can be started from the menu.
			User.EstablishConnectionObject=null;
		}


		//-----------------------------------------------------------------//
		// 		*Event Handler - Error Occured While Receiveing Connection *  //
		//-----------------------------------------------------------------//
		private void ReceiveConnectionObject_ErrorOccured(string ConnectionIPAddress)
		{
			// Shows the failure first, then frees the incoming slot and drops the address.
			ARTMessageBox MessageBox = new ARTMessageBox();
			MessageBox.WarningText.Text="Can not Receive Connection From " + ConnectionIPAddress;
			MessageBox.ShowDialog();

			// Remove The Waiting Thread 
			User.ReceiveConnectionObject=null;
			// With the address gone, chat text is no longer sent to it.
			User.ConnectionList.Remove(ConnectionIPAddress);
		}


		// Event Handler - To Establish Connection From Te Connection Menu
		private void On_Establish_Connection(object sender, System.EventArgs e)
		{
			// The address box is prefilled with a single space.
			EstablishConnection(" ");
		}

		//-------------------------------------------------------------//
		// Event Handler - CallBack Send Button / Clicked On Send / Key
		//-------------------------------------------------------------//
		private void Send_Button_Click(object sender, System.EventArgs e)
		{
			// Keeps the last packet built in the loop, so its encrypted form can be shown once.
			ARTProtocol Packet=null;	

			try
			{
		
				// Strips trailing CR and LF, for example "<ann>hi\r\n" becomes "<ann>hi". The box
				// already starts with the user's "<name>" prefix, so the text sent carries it.
				Message_RichText.Text=Message_RichText.Text.TrimEnd(new char[]{'\r','\n'});
				// The user's own line is shown in the plain dialog even when no one is connected.
				Dialog_RichText.Text=Dialog_RichText.Text + "\n" + Message_RichText.Text;

				// Loop to send for each Destination IP In Connection List
				foreach(DictionaryEntry MyEntry in User.ConnectionList)
				{
					// One packet is sent to each connected address, each encrypted with that
					// address's own key. With no connections, Packet stays null.
					Packet=new ARTProtocol(CryptZip.ArtProtocol.Message,false,0,User.UserIPAddress,MyEntry.Key.ToString(),Encoding.UTF8.GetBytes(Message_RichText.Text));
					Packet.EncryptAndCompressData(User.GetTerminalSecretKey((string)MyEntry.Key));
					Packet.Send();
				}

				// Print On Secured Dialog 
				if(Packet!=null)
				{
					// Only the last packet's ciphertext is shown. Earlier recipients' ciphertexts
					// differ when their keys differ.
					Encrypted_Dialog_RichText.AppendText("\n<" + User.UserName + ">{Encrypted}" + Encoding.UTF8.GetString(Packet.PacketNetData));
					Encrypted_Dialog_RichText.Text=Encrypted_Dialog_RichText.Text + "\n<" + User.UserName + ">" + Message_RichText.Text;
					// The input box is cleared and reseeded with the name prefix only after
					// something was sent. With no connections, the typed text stays in the box.
					Message_RichText.Text="";
					Message_RichText.AppendText("<" + User.UserName + ">");
				}
			}
			catch(Exception E)
			{
				ARTMessageBox MessageBox=new ARTMessageBox();
				MessageBox.WarningText.Text=E.Message;
				MessageBox.ShowDialog();
			}
		}

		//------------------------------------------------------//
		// Event Handler - CallBack Exit From File Menu 
		//------------------------------------------------------//
		private bool Exiting=false;
		/// <summary>
		/// Reached from the Exit menu, from the tray icon, and from the form's Closing event.
		/// </summary>
		private void On_Exit(object sender, System.EventArgs e)
		{
			// Application.Exit closes this form, whose Closing calls On_Exit again
			if(Exiting)
				return;
			// The flag is set before anything else, so the re-entry from Closing during
			// Application.Exit returns at once.
			Exiting=true;

			//++++++++++++++++++ TELL OTHERS THAT WE QUIT ++++++++++++++++++++++++++++
			// Before leaving tell others that we have quit
			//+++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
			ARTProtocol Packet=null;
			// Each connected peer is told with an end-connection packet carrying "Bye", encrypted
			// with that peer's key.
			foreach(DictionaryEntry MyEntry in User.ConnectionList)
			{
				Packet=new ARTProtocol(CryptZip.ArtProtocol.EndConnection,false,0,User.UserIPAddress,(string)MyEntry.Key,Encoding.UTF8.GetBytes("Bye"));
				Packet.EncryptAndCompressData(User.GetTerminalSecretKey((string)MyEntry.Key));
				Packet.Send();
			}

			// A command-line sniffer started from the menu is killed, so it does not outlive the
			// window.
			if(DosSniff!=null)
				On_CloseDosSniffer(sender,e);

			// The icon leaves the tray first, else a tray can keep the program running
			MyNotifyIcon.Visible=false;
			Application.Exit();
		}

		//-----------------------------------------------------------------//
		// Event Handler - CallBack Save Encrypted Dialog From The File Menu
		//-----------------------------------------------------------------//
		private void On_Save_EncDialog(object sender, System.EventArgs e)
		{
			// Saves the encrypted tab as rich text or plain text, chosen by the file's extension.
			SaveFileDialog SaveFile=new SaveFileDialog();
			SaveFile.Filter= "Text Files (*.txt)|*.txt|Rich Text Document (*.rtf)|*.rtf";
			SaveFile.Title="Save Encrypted Dialog To File ...";
			SaveFile.FileName="EncryptedDialog";
			if(SaveFile.ShowDialog()==DialogResult.OK)
			{
				// The text is switched to black for the save and the old color is restored
				// afterwards, so the saved copy is not in the light display color.
				Color OldColor=Encrypted_Dialog_RichText.ForeColor;
				Encrypted_Dialog_RichText.ForeColor=Color.Black;
				// FileMode.Create empties an existing file of that name before writing.
				FileStream WrStream=new FileStream(SaveFile.FileName,FileMode.Create);
				// Strips the dot, so "chat.rtf" gives "rtf". CompareTo is case-sensitive, so an
				// extension such as "RTF" matches neither branch, and the created file stays
				// empty.
				string FileExtension=Path.GetExtension(SaveFile.FileName).TrimStart('.');

				if(FileExtension.CompareTo("rtf")==0)
				{
					Encrypted_Dialog_RichText.SaveFile(WrStream,RichTextBoxStreamType.RichText);
					// The status lines are appended after the save, so they are not in the file.
					Encrypted_Dialog_RichText.Text+="\nSaving Dialog To " + SaveFile.FileName;
					Encrypted_Dialog_RichText.Text+="\nSaved AS Rich Text";
				}
				if(FileExtension.CompareTo("txt")==0)
				{
					// This tab is saved as Unicode plain text, while the plain dialog is saved as
					// PlainText.
					Encrypted_Dialog_RichText.SaveFile(WrStream,RichTextBoxStreamType.UnicodePlainText);
					Encrypted_Dialog_RichText.Text+="\nSaving Dialog To " + SaveFile.FileName;
					Encrypted_Dialog_RichText.Text+="\nSaved AS Plain Text";
				}
				WrStream.Close();
				// Restores the display color once the stream is closed.
				Encrypted_Dialog_RichText.ForeColor=OldColor;
			}
		}

		//-----------------------------------------------------------------//
		// Event Handler - CallBack Save Dialog From The File Menu 
		//-----------------------------------------------------------------//
		private void On_Save_Dialog(object sender, System.EventArgs e)
		{
			// Same steps as On_Save_EncDialog, applied to the plain dialog.
			SaveFileDialog SaveFile=new SaveFileDialog();
			SaveFile.Filter= "Text Files (*.txt)|*.txt|Rich Text Format (*.rtf)|*.rtf";
			SaveFile.Title="Save Dialog To File ...";
			SaveFile.FileName="SavedDialog";
			if(SaveFile.ShowDialog()==DialogResult.OK)
			{
				Color OldColor=Dialog_RichText.ForeColor;
				Dialog_RichText.ForeColor=Color.Black;
				// FileMode.Create empties an existing file of that name. Only lowercase "rtf" or
				// "txt" extensions write anything.
				FileStream WrStream=new FileStream(SaveFile.FileName,FileMode.Create);
				string FileExtension=Path.GetExtension(SaveFile.FileName).TrimStart('.');

				if(FileExtension.CompareTo("rtf")==0)
				{
					Dialog_RichText.SaveFile(WrStream,RichTextBoxStreamType.RichText);
					Dialog_RichText.Text+="\nSaving Dialog To " + SaveFile.FileName;
					Dialog_RichText.Text+="\nSaved AS Rich Text";
				}
				if(FileExtension.CompareTo("txt")==0)
				{
					Dialog_RichText.SaveFile(WrStream,RichTextBoxStreamType.PlainText);
					Dialog_RichText.Text+="\nSaving Dialog To " + SaveFile.FileName;
					Dialog_RichText.Text+="\nSaved AS Plain Text";
				}
				WrStream.Close();
				Dialog_RichText.ForeColor=OldColor;
			}
		}

		//-----------------------------------------------------------------//
		// Event Handler - Form Load 
		//-----------------------------------------------------------------//
		private void ChatClient_Load(object sender, System.EventArgs e)
		{
			// Seeds the input box with the name prefix that every sent line carries.
			Message_RichText.AppendText("<" + User.UserName + ">");
		}

		//-----------------------------------------------------------------------------//
		// Event Handler - CallBack ENTER Key Press On Message_Richtext To Send Message
		//-----------------------------------------------------------------------------//
		private void On_Enter(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// '\r' is the Enter key's character. The args are passed as null, which
			// Send_Button_Click never reads.
			if(e.KeyChar=='\r')
			{
				Send_Button_Click(sender,null);
			}
		}

		//-----------------------------------------------------------------------------//
		// Event Handler - End Connection
		//-----------------------------------------------------------------------------//
		private void On_End_Connection(object sender, System.EventArgs e)
		{
			// Any failure, including when no address is selected, is reported in a message box.
			try
			{
				EndConnectionForm End_Connection_Form=new EndConnectionForm();
				if(End_Connection_Form.ShowDialog()==DialogResult.OK)
				{
					// The address chosen in the end-connection dialog.
					string DestIPAddress=(string)End_Connection_Form.AddressList.SelectedItem;
					// The peer is notified first, while its key is still stored, so the notice is
					// encrypted with the key it expects.
					ARTProtocol Packet=new ARTProtocol(CryptZip.ArtProtocol.EndConnection,false,0,User.UserIPAddress,DestIPAddress,new byte[1]);
					Packet.EncryptAndCompressData(User.GetTerminalSecretKey(DestIPAddress));
					Packet.Send();

					//++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
					//Abort Threads That Were Waiting For Such messages...
					if(User.EstablishConnectionObject!=null)
					{
						// Any handshake still running with this peer is dropped and its thread
						// aborted, as in GotEndConnection.
						if(User.EstablishConnectionObject.DestIPAddress==DestIPAddress)
						{
							User.EstablishConnectionObject=null;
							EstablishConnectionThread.Abort();
						}
					}

					if(User.ReceiveConnectionObject!=null)
					{
						if(User.ReceiveConnectionObject.DestIPAddress==DestIPAddress)
						{
							User.ReceiveConnectionObject=null;
							ReceiveConnectionThread.Abort();
						}
					}
					//++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
					User.ConnectionList.Remove(DestIPAddress);
				}
			}
			catch(Exception E)
			{
				ARTMessageBox MessageBox=new ARTMessageBox();
				MessageBox.WarningText.Text=E.Message;
				MessageBox.ShowDialog();
			}
		}

		//-----------------------------------------------------------------------------//
		// Event Handler - Send Private Message
		//-----------------------------------------------------------------------------//
		private void On_Private_Message(object sender, System.EventArgs e)
		{
			// Sends to one chosen peer only. The text is not echoed in the user's own dialog.
			try
			{
				PrivateMessageForm PrivateForm=new PrivateMessageForm();
				string DestinationIPAddress=null;
				string PrivateString=null;

				if(PrivateForm.ShowDialog()==DialogResult.OK)
				{
					// The address chosen in the private-message dialog.
					DestinationIPAddress=(string)PrivateForm.AddressList.SelectedItem;
					// The "{Private}" mark follows the sender's name. The receiver's GotMessage
					// then adds the sender's address before it.
					PrivateString="<" + User.UserName +  ">{Private}" + PrivateForm.PrivateMesTextBox.Text;
					ARTProtocol PacketToSend=new ARTProtocol(CryptZip.ArtProtocol.Message,false,0,User.UserIPAddress,DestinationIPAddress,Encoding.UTF8.GetBytes(PrivateString));
					// Encrypted with that one peer's key, like any chat message.
					PacketToSend.EncryptAndCompressData(User.GetTerminalSecretKey(DestinationIPAddress));
					PacketToSend.Send();
				}
			}
			catch(Exception E)
			{
				ARTMessageBox MessageBox=new ARTMessageBox();
				MessageBox.WarningText.Text=E.Message;
				MessageBox.ShowDialog();
			}
		}
	

		//-----------------------------------------------------------------------------//
		// Event Handler - Send File
		//-----------------------------------------------------------------------------//
		private void On_Private_File(object sender, System.EventArgs e)
		{
			try
			{
				SendFileDialog FileDialog=new SendFileDialog();
				if(FileDialog.ShowDialog()==DialogResult.OK)
				{
					// The file is read whole into memory, wrapped with its name, then serialized
					// into one payload.
					FileRead FileToSend=new FileRead(FileDialog.FilePath.Text);
					FileToSend.ReadFile();
					ARTFile ArtFile=new ARTFile(FileToSend.FileName,FileToSend.FileData);
					byte[] FileBytes=CryptZip.Serialization.Serialize(ArtFile);

					ARTProtocol PacketToSend=new ARTProtocol(CryptZip.ArtProtocol.FileSegment,false,0,User.UserIPAddress,(string)FileDialog.AddressList.SelectedItem,FileBytes);
					PacketToSend.EncryptAndCompressData(User.GetTerminalSecretKey((string)FileDialog.AddressList.SelectedItem));
					// The size check comes after encryption and compression, so it applies to the
					// bytes actually sent. A result of 70000 bytes, for example, is refused with a
					// message.
					if(PacketToSend.PacketNetData.Length<65456)
						PacketToSend.Send();
					else
					{
						ARTMessageBox MessageBox=new ARTMessageBox();
						MessageBox.WarningText.Text="You can send this file [Size too big] : " + PacketToSend.PacketNetData.Length;
						MessageBox.ShowDialog();
					}
					// The stream is closed whether the file was sent or refused.
					FileToSend.CloseStream();
				}
			}
			catch(Exception E)
			{
				ARTMessageBox MessageBox=new ARTMessageBox();
				MessageBox.WarningText.Text=E.Message;
				MessageBox.ShowDialog();
			}
		}


		//-----------------------------------------------------------------------------//
		// Event Handler - Show User List
		//-----------------------------------------------------------------------------//
		private void On_Terminal_List(object sender, System.EventArgs e)
		{
			// Modal list of terminals. Nothing is read back from it.
			TerminalList TList=new TerminalList();
			TList.ShowDialog();
		}

		//-----------------------------------------------------------------------------//
		// Event Handler - Show Options
		//-----------------------------------------------------------------------------//
		private void On_Options(object sender, System.EventArgs e)
		{
			//***********************************
			// Some Variables and Declarations
			//***********************************
			Options OptionsForm=new Options();
			
			// For The Seconds To Wait For Option
			Hashtable SecondsList=new Hashtable();
			// Maps each display text to seconds. SelectedItem is matched by exact string, spaces
			// included, so these keys must equal the form's list items. When nothing matches,
			// SecondsToWaitFor is left unchanged.
			SecondsList.Add("5  Seconds",5);
			SecondsList.Add("10 Seconds",10);
			SecondsList.Add("20 Seconds",20);
			SecondsList.Add("30 Seconds",30);
			SecondsList.Add("1  Minute ",60);

			// For The Update Frequency
			Hashtable UpdateFreqList=new Hashtable();
			// Maps each display text to minutes, matched by exact string in the same way.
			UpdateFreqList.Add("1  Minute",1);
			UpdateFreqList.Add("5  Minutes",5);
			UpdateFreqList.Add("10 Minutes",10);
			UpdateFreqList.Add("30 Minutes",30);

			//***********************************
			// Show The Options Panel
			//***********************************
			if(OptionsForm.ShowDialog()==DialogResult.OK)
			{
				// User MAY Have Updated Name And Secret Key
				User.UserName=OptionsForm.UserName.Text;
				// A name change affects only lines sent after it. Earlier lines keep the old
				// prefix.
				User.UserSecretKey=OptionsForm.UserSecretKey.Text;

				// Stored inverted: a checked box sets GenerateSecretKey to false, so
				// EstablishConnection uses the typed key.
				User.GenerateSecretKey=!OptionsForm.GenerateSecretKey_CB.Checked;
				User.UpdateSecretKey=OptionsForm.UpdateSecretKey_CB.Checked;

				// User MAY Have Selected To Wait More or Less Than 5 Seconds For Response From Destination
				foreach(DictionaryEntry SecsEntry in SecondsList)
				{
					if((string)SecsEntry.Key==(string)OptionsForm.SecondsToWaitFor.SelectedItem)
					{
						User.SecondsToWaitFor=(int)SecsEntry.Value;
						break;
					}
				}

				//
				// User MAY Have Selected To Automate Secret Key Update
				//
				if(OptionsForm.UpdateSecretKey_CB.Checked==true)
				{
					// The frequency is taken from the chosen item. An unmatched selection keeps
					// the previous value.
					foreach(DictionaryEntry FreqEntry in UpdateFreqList)
					{
						if((string)FreqEntry.Key==(string)OptionsForm.UpdateFrequency.SelectedItem)
						{
							User.UpdateFrequency=(int)FreqEntry.Value;
							break;
						}
					}
		
					// start the updater the first time it is asked for
					if(User.UpdaterThread.ThreadState==System.Threading.ThreadState.Unstarted)
					{
						// A Thread cannot be started twice, so the updater is started only while
						// still unstarted. Later changes only adjust UpdateFrequency, and
						// unchecking the box does not stop it.
						User.UpdaterThread.IsBackground=true;
						User.UpdaterThread.Start();
					}
				}
				else
				{
					// With updates off, the frequency is still stored for later use.
					foreach(DictionaryEntry FreqEntry in UpdateFreqList)
					{
						if((string)FreqEntry.Key==(string)OptionsForm.UpdateFrequency.SelectedItem)
						{
							User.UpdateFrequency=(int)FreqEntry.Value;
							break;
						}
					}
				}
			}
		}


		//-----------------------------------------------------------------------------//
		// Event Handler - Show About Box
		//-----------------------------------------------------------------------------//
		private void On_About(object sender, System.EventArgs e)
		{
			// Modal about box.
			About AboutForm=new About();
			AboutForm.ShowDialog();
		}

		
		//-----------------------------------------------------------------------------//
		// Event Handler - Start Sniffer
		//-----------------------------------------------------------------------------//
		private void On_Start_Sniffer(object sender, System.EventArgs e)
		{
			// The sniffer runs all the time. Visibility only decides whether GotIPv4Packet adds
			// rows.
			SnifferListView.Visible=true;
		}

		
		//-----------------------------------------------------------------------------//
		// Event Handler - End Sniffer
		//-----------------------------------------------------------------------------//
		private void On_End_Sniffer(object sender, System.EventArgs e)
		{
			// Hiding stops new rows, and clearing drops the rows collected so far.
			SnifferListView.Visible=false;
			SnifferListView.Items.Clear();
		}

		//-----------------------------------------------------------------------------//
		// Event Handler - Update Sniffer ListView		
		//-----------------------------------------------------------------------------//
		private void GotIPv4Packet(IPv4Packet Packet)
		{
			// The sniffer's thread hands the packet to the window's own thread, which alone may draw
			if(InvokeRequired)
			{
				// Marshals to the window thread, which alone may change the list. The sniffing
				// thread waits until the row is added.
				Invoke(new IPv4PacketCallback(GotIPv4Packet),new object[]{Packet});
				return;
			}
			// Packets seen while the list is hidden are dropped, not queued. While visible, rows
			// pile up until Stop Sniffer clears them.
			if(SnifferListView.Visible==true)
			{				
				ListViewItem ListItem;
				// Redraw is suspended while the row and its four sub-items are added.
				SnifferListView.BeginUpdate();
				// Columns follow the header order: source, destination, protocol, identification,
				// total length.
				ListItem=SnifferListView.Items.Add(Packet.PacketHeader.SourceAddress);
				ListItem.SubItems.Add(Packet.PacketHeader.DestAddress);
				ListItem.SubItems.Add(Packet.PacketHeader.Protocol.ToString());
				ListItem.SubItems.Add(Packet.PacketHeader.Identification.ToString());
				ListItem.SubItems.Add(Packet.PacketHeader.TotalLength.ToString());
				SnifferListView.EndUpdate();
			}
		}


		//--------------------------------------------------------//
		// Event Handler - Ask To Quit From The Notify Icon
		//--------------------------------------------------------//
		private void On_MyNotifyIcon(object sender, System.EventArgs e)
		{
			// Modal question shown before quitting.
			Warning QUIT=new Warning();
			QUIT.WarningLabel.Text="Do you Want To Quit The Program ?";
			if(QUIT.ShowDialog()==DialogResult.OK)
			{
				// Goes through the same shutdown as the Exit menu, so peers are notified.
				On_Exit(this,e);
			}
		}

		/// <summary>
		/// Kept so that On_Exit and the close menu can kill the process started here.
		/// </summary>
		public Process DosSniff=null;
		private void On_DosSniffer(object sender, System.EventArgs e)
		{
			// Starts an external program with the user's address as its argument. Each click
			// replaces the handle, so only the latest process can be closed from here.
			DosSniff=Process.Start("Sniffer.exe",User.UserIPAddress);
		}
		private void On_CloseDosSniffer(object sender, System.EventArgs e)
		{
			// Kills the process only if it is still running.
			if(DosSniff!=null && !DosSniff.HasExited)
				DosSniff.Kill();
		}

		private void SenderPage_GotFocus(object sender, System.EventArgs e)
		{
			// Giving the sender page focus hides and clears the packet list, as Stop Sniffer does.
			On_End_Sniffer(sender,e);
		}

		private void ChatClient_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Closing the window runs the full exit, so peers are told before the form goes away.
			// The Exiting flag stops the second pass that Application.Exit causes.
			On_Exit(sender,null);
		}

		/// <summary>
		/// The document name is relative, so it is resolved against the working directory of the
		/// process.
		/// </summary>
		private void Help_MenuComman_Click(object sender, System.EventArgs e)
		{
			// Mono's shell execute does not open a document, so the desktop's opener does
			Process.Start("xdg-open","ChatClient.pdf");
		}

		/// <summary>
		/// Attached in InitializeComponent, but it takes no action.
		/// </summary>
		private void tabControl1_SelectionChanged(object sender, System.EventArgs e)
		{
		
		}
	}
}
