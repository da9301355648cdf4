using System;
using System.Drawing;
using System.Windows.Forms;

namespace Chat2
{
	/// <summary>
	/// The login: the user's name, password (it becomes the user's secret key) and the IP
	/// address to use, offered from the host's network cards or typed. OK starts ChatClient.
	/// </summary>
	public class UserInformation : System.Windows.Forms.Form
	{
		public static string UserName;
		public static string Password;
		public static string UserIPAddress;

		private System.Windows.Forms.Label UserName_Label;
		public System.Windows.Forms.TextBox UserName_TextBox;
		private System.Windows.Forms.Label Password_Label;
		public System.Windows.Forms.TextBox Password_TextBox;
		private System.Windows.Forms.Label IPAddress_Label;
		public System.Windows.Forms.ComboBox IPAddress_ComboBox;
		public System.Windows.Forms.Button OK;
		public System.Windows.Forms.Button Cancel;

		public UserInformation()
		{
			InitializeComponent();

			foreach(EthernetCard Card in new EthernetCardFinder().GetEthernetCards())
				IPAddress_ComboBox.Items.Add(Card.Address.ToString());
			if(IPAddress_ComboBox.Items.Count>0)
				IPAddress_ComboBox.SelectedIndex=0;
		}

		[STAThread]
		static void Main()
		{
			if(new UserInformation().ShowDialog()==DialogResult.OK)
				Application.Run(new ChatClient());
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.UserName_Label = new System.Windows.Forms.Label();
			this.UserName_TextBox = new System.Windows.Forms.TextBox();
			this.Password_Label = new System.Windows.Forms.Label();
			this.Password_TextBox = new System.Windows.Forms.TextBox();
			this.IPAddress_Label = new System.Windows.Forms.Label();
			this.IPAddress_ComboBox = new System.Windows.Forms.ComboBox();
			this.OK = new System.Windows.Forms.Button();
			this.Cancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// UserName_Label
			// 
			this.UserName_Label.Location = new System.Drawing.Point(8, 16);
			this.UserName_Label.Name = "UserName_Label";
			this.UserName_Label.Size = new System.Drawing.Size(104, 20);
			this.UserName_Label.TabIndex = 0;
			this.UserName_Label.Text = "User Name :";
			// 
			// UserName_TextBox
			// 
			this.UserName_TextBox.BackColor = System.Drawing.Color.LightSteelBlue;
			this.UserName_TextBox.ForeColor = System.Drawing.Color.MidnightBlue;
			this.UserName_TextBox.Location = new System.Drawing.Point(120, 16);
			this.UserName_TextBox.Name = "UserName_TextBox";
			this.UserName_TextBox.Size = new System.Drawing.Size(168, 20);
			this.UserName_TextBox.TabIndex = 1;
			this.UserName_TextBox.Text = "";
			// 
			// Password_Label
			// 
			this.Password_Label.Location = new System.Drawing.Point(8, 48);
			this.Password_Label.Name = "Password_Label";
			this.Password_Label.Size = new System.Drawing.Size(104, 20);
			this.Password_Label.TabIndex = 2;
			this.Password_Label.Text = "Password :";
			// 
			// Password_TextBox
			// 
			this.Password_TextBox.BackColor = System.Drawing.Color.LightSteelBlue;
			this.Password_TextBox.ForeColor = System.Drawing.Color.MidnightBlue;
			this.Password_TextBox.Location = new System.Drawing.Point(120, 48);
			this.Password_TextBox.Name = "Password_TextBox";
			this.Password_TextBox.PasswordChar = '*';
			this.Password_TextBox.Size = new System.Drawing.Size(168, 20);
			this.Password_TextBox.TabIndex = 3;
			this.Password_TextBox.Text = "";
			// 
			// IPAddress_Label
			// 
			this.IPAddress_Label.Location = new System.Drawing.Point(8, 80);
			this.IPAddress_Label.Name = "IPAddress_Label";
			this.IPAddress_Label.Size = new System.Drawing.Size(104, 20);
			this.IPAddress_Label.TabIndex = 4;
			this.IPAddress_Label.Text = "IP Address :";
			// 
			// IPAddress_ComboBox
			// 
			this.IPAddress_ComboBox.BackColor = System.Drawing.Color.LightSteelBlue;
			this.IPAddress_ComboBox.ForeColor = System.Drawing.Color.MidnightBlue;
			this.IPAddress_ComboBox.Location = new System.Drawing.Point(120, 80);
			this.IPAddress_ComboBox.Name = "IPAddress_ComboBox";
			this.IPAddress_ComboBox.Size = new System.Drawing.Size(168, 21);
			this.IPAddress_ComboBox.TabIndex = 5;
			// 
			// OK
			// 
			this.OK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.OK.ForeColor = System.Drawing.Color.LightSteelBlue;
			this.OK.Location = new System.Drawing.Point(64, 120);
			this.OK.Name = "OK";
			this.OK.Size = new System.Drawing.Size(80, 28);
			this.OK.TabIndex = 6;
			this.OK.Text = "Login";
			this.OK.Click += new System.EventHandler(this.OK_Click);
			// 
			// Cancel
			// 
			this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Cancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.Cancel.ForeColor = System.Drawing.Color.LightSteelBlue;
			this.Cancel.Location = new System.Drawing.Point(160, 120);
			this.Cancel.Name = "Cancel";
			this.Cancel.Size = new System.Drawing.Size(80, 28);
			this.Cancel.TabIndex = 7;
			this.Cancel.Text = "Cancel";
			// 
			// UserInformation
			// 
			this.AcceptButton = this.OK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.SteelBlue;
			this.CancelButton = this.Cancel;
			this.ClientSize = new System.Drawing.Size(304, 160);
			this.Controls.Add(this.Cancel);
			this.Controls.Add(this.OK);
			this.Controls.Add(this.IPAddress_ComboBox);
			this.Controls.Add(this.IPAddress_Label);
			this.Controls.Add(this.Password_TextBox);
			this.Controls.Add(this.Password_Label);
			this.Controls.Add(this.UserName_TextBox);
			this.Controls.Add(this.UserName_Label);
			this.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.World);
			this.ForeColor = System.Drawing.Color.Lavender;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UserInformation";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Chat Client Login";
			this.ResumeLayout(false);
		}
		#endregion

		private void OK_Click(object sender, System.EventArgs e)
		{
			UserName=UserName_TextBox.Text;
			Password=Password_TextBox.Text;
			UserIPAddress=IPAddress_ComboBox.Text;
		}
	}
}
