/*
 * When built, this dialog lists each connection key from ChatClient.User.ConnectionList and
 * selects the first. It takes a file path typed into FilePath or filled by Browse. Send returns OK
 * and Cancel returns Cancel, leaving FilePath and AddressList for the caller to read.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Chat2
{
	/// <summary>
	/// Lets the user pick a file (typed or browsed) and the connected terminal to send it to.
	/// </summary>
	public class SendFileDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label FilePath_Label;
		/// <summary>
		/// Holds the path whether typed or browsed; nothing here checks that the file exists.
		/// </summary>
		public System.Windows.Forms.TextBox FilePath;
		private System.Windows.Forms.Button Browse;
		private System.Windows.Forms.Label AddressList_Label;
		public System.Windows.Forms.ListBox AddressList;
		public System.Windows.Forms.Button OK;
		public System.Windows.Forms.Button Cancel;

		public SendFileDialog()
		{
			InitializeComponent();

			// Each key is cast to string, so a key of another type would throw.
			foreach(DictionaryEntry Terminal in ChatClient.User.ConnectionList)
				AddressList.Items.Add((string)Terminal.Key);
			// Skipped when there are no connections, where SelectedIndex 0 would throw.
			if(AddressList.Items.Count>0)
				AddressList.SelectedIndex=0;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.FilePath_Label = new System.Windows.Forms.Label();
			this.FilePath = new System.Windows.Forms.TextBox();
			this.Browse = new System.Windows.Forms.Button();
			this.AddressList_Label = new System.Windows.Forms.Label();
			this.AddressList = new System.Windows.Forms.ListBox();
			this.OK = new System.Windows.Forms.Button();
			this.Cancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// FilePath_Label
			// 
			this.FilePath_Label.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.World);
			this.FilePath_Label.ForeColor = System.Drawing.Color.Lavender;
			this.FilePath_Label.Location = new System.Drawing.Point(8, 8);
			this.FilePath_Label.Name = "FilePath_Label";
			this.FilePath_Label.Size = new System.Drawing.Size(264, 24);
			this.FilePath_Label.TabIndex = 4;
			this.FilePath_Label.Text = "File :";
			// 
			// FilePath
			// 
			this.FilePath.BackColor = System.Drawing.Color.LightSteelBlue;
			this.FilePath.ForeColor = System.Drawing.Color.MidnightBlue;
			this.FilePath.Location = new System.Drawing.Point(8, 32);
			this.FilePath.Name = "FilePath";
			this.FilePath.Size = new System.Drawing.Size(176, 20);
			this.FilePath.TabIndex = 5;
			this.FilePath.Text = "";
			// 
			// Browse
			// 
			this.Browse.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.Browse.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.World);
			this.Browse.ForeColor = System.Drawing.Color.LightSteelBlue;
			this.Browse.Location = new System.Drawing.Point(192, 28);
			this.Browse.Name = "Browse";
			this.Browse.Size = new System.Drawing.Size(80, 28);
			this.Browse.TabIndex = 6;
			this.Browse.Text = "Browse";
			this.Browse.Click += new System.EventHandler(this.Browse_Click);
			// 
			// AddressList_Label
			// 
			this.AddressList_Label.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.World);
			this.AddressList_Label.ForeColor = System.Drawing.Color.Lavender;
			this.AddressList_Label.Location = new System.Drawing.Point(8, 64);
			this.AddressList_Label.Name = "AddressList_Label";
			this.AddressList_Label.Size = new System.Drawing.Size(264, 24);
			this.AddressList_Label.TabIndex = 0;
			this.AddressList_Label.Text = "Send To :";
			// 
			// AddressList
			// 
			this.AddressList.BackColor = System.Drawing.Color.LightSteelBlue;
			this.AddressList.ForeColor = System.Drawing.Color.MidnightBlue;
			this.AddressList.Location = new System.Drawing.Point(8, 88);
			this.AddressList.Name = "AddressList";
			this.AddressList.Size = new System.Drawing.Size(264, 108);
			this.AddressList.TabIndex = 1;
			// 
			// OK
			// 
			this.OK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.OK.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.World);
			this.OK.ForeColor = System.Drawing.Color.LightSteelBlue;
			this.OK.Location = new System.Drawing.Point(48, 208);
			this.OK.Name = "OK";
			this.OK.Size = new System.Drawing.Size(80, 28);
			this.OK.TabIndex = 2;
			this.OK.Text = "Send";
			// 
			// Cancel
			// 
			this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Cancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.Cancel.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.World);
			this.Cancel.ForeColor = System.Drawing.Color.LightSteelBlue;
			this.Cancel.Location = new System.Drawing.Point(152, 208);
			this.Cancel.Name = "Cancel";
			this.Cancel.Size = new System.Drawing.Size(80, 28);
			this.Cancel.TabIndex = 3;
			this.Cancel.Text = "Cancel";
			// 
			// SendFileDialog
			// 
			this.AcceptButton = this.OK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.SteelBlue;
			this.CancelButton = this.Cancel;
			this.ClientSize = new System.Drawing.Size(280, 248);
			this.Controls.Add(this.Cancel);
			this.Controls.Add(this.OK);
			this.Controls.Add(this.AddressList);
			this.Controls.Add(this.AddressList_Label);
			this.Controls.Add(this.Browse);
			this.Controls.Add(this.FilePath);
			this.Controls.Add(this.FilePath_Label);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SendFileDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Send File";
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Browse has no DialogResult, so clicking it keeps this form open. A canceled picker
		/// leaves the typed path unchanged.
		/// </summary>
		private void Browse_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog OpenFile=new OpenFileDialog();
			OpenFile.Title="Choose The File To Send ...";
			if(OpenFile.ShowDialog()==DialogResult.OK)
				FilePath.Text=OpenFile.FileName;
		}
	}
}
