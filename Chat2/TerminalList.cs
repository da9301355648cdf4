using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using CryptZip.Profiles;

namespace Chat2
{
	/// <summary>
	/// Lists the terminals of the user's connection list with their connection state.
	/// </summary>
	public class TerminalList : System.Windows.Forms.Form
	{
		public System.Windows.Forms.ListView TerminalListView;
		private System.Windows.Forms.ColumnHeader IPAddress;
		private System.Windows.Forms.ColumnHeader ConnectionState;
		public System.Windows.Forms.Button OK;

		public TerminalList()
		{
			InitializeComponent();

			foreach(DictionaryEntry Terminal in ChatClient.User.ConnectionList)
			{
				ListViewItem ListItem=TerminalListView.Items.Add(((TerminalProfile)Terminal.Value).DestIPAddress);
				ListItem.SubItems.Add(((TerminalProfile)Terminal.Value).ConnectionState);
			}
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.TerminalListView = new System.Windows.Forms.ListView();
			this.IPAddress = new System.Windows.Forms.ColumnHeader();
			this.ConnectionState = new System.Windows.Forms.ColumnHeader();
			this.OK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// TerminalListView
			// 
			this.TerminalListView.BackColor = System.Drawing.Color.SteelBlue;
			this.TerminalListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							   this.IPAddress,
																							   this.ConnectionState});
			this.TerminalListView.ForeColor = System.Drawing.Color.AliceBlue;
			this.TerminalListView.GridLines = true;
			this.TerminalListView.Location = new System.Drawing.Point(8, 8);
			this.TerminalListView.Name = "TerminalListView";
			this.TerminalListView.Size = new System.Drawing.Size(336, 200);
			this.TerminalListView.TabIndex = 0;
			this.TerminalListView.View = System.Windows.Forms.View.Details;
			// 
			// IPAddress
			// 
			this.IPAddress.Text = "IP Address";
			this.IPAddress.Width = 130;
			// 
			// ConnectionState
			// 
			this.ConnectionState.Text = "Connection State";
			this.ConnectionState.Width = 200;
			// 
			// OK
			// 
			this.OK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.OK.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.World);
			this.OK.ForeColor = System.Drawing.Color.LightSteelBlue;
			this.OK.Location = new System.Drawing.Point(136, 216);
			this.OK.Name = "OK";
			this.OK.Size = new System.Drawing.Size(80, 28);
			this.OK.TabIndex = 1;
			this.OK.Text = "OK";
			// 
			// TerminalList
			// 
			this.AcceptButton = this.OK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.SteelBlue;
			this.ClientSize = new System.Drawing.Size(352, 256);
			this.Controls.Add(this.OK);
			this.Controls.Add(this.TerminalListView);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TerminalList";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Connected Terminals";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
