/*
 * A small dialog with one text box for an IP address. Connect or Enter returns DialogResult.OK,
 * and Cancel or Escape returns DialogResult.Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Chat2
{
	/// <summary>
	/// Asks for the IP address of the terminal to connect to.
	/// </summary>
	public class EstablishConnectionForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label IPAddress_Label;
		/// <summary>
		/// Holds the raw typed text; nothing in this form checks its format.
		/// </summary>
		public System.Windows.Forms.TextBox IPAddress;
		public System.Windows.Forms.Button OK;
		public System.Windows.Forms.Button Cancel;

		public EstablishConnectionForm()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.IPAddress_Label = new System.Windows.Forms.Label();
			this.IPAddress = new System.Windows.Forms.TextBox();
			this.OK = new System.Windows.Forms.Button();
			this.Cancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// IPAddress_Label
			// 
			this.IPAddress_Label.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.World);
			this.IPAddress_Label.ForeColor = System.Drawing.Color.Lavender;
			this.IPAddress_Label.Location = new System.Drawing.Point(8, 16);
			this.IPAddress_Label.Name = "IPAddress_Label";
			this.IPAddress_Label.Size = new System.Drawing.Size(96, 24);
			this.IPAddress_Label.TabIndex = 0;
			this.IPAddress_Label.Text = "IP Address :";
			// 
			// IPAddress
			// 
			this.IPAddress.BackColor = System.Drawing.Color.LightSteelBlue;
			this.IPAddress.ForeColor = System.Drawing.Color.MidnightBlue;
			this.IPAddress.Location = new System.Drawing.Point(112, 16);
			this.IPAddress.Name = "IPAddress";
			this.IPAddress.Size = new System.Drawing.Size(168, 20);
			this.IPAddress.TabIndex = 1;
			this.IPAddress.Text = "";
			// 
			// OK
			// 
			this.OK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.OK.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.World);
			this.OK.ForeColor = System.Drawing.Color.LightSteelBlue;
			this.OK.Location = new System.Drawing.Point(56, 56);
			this.OK.Name = "OK";
			this.OK.Size = new System.Drawing.Size(80, 28);
			this.OK.TabIndex = 2;
			this.OK.Text = "Connect";
			// 
			// Cancel
			// 
			this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Cancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.Cancel.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.World);
			this.Cancel.ForeColor = System.Drawing.Color.LightSteelBlue;
			this.Cancel.Location = new System.Drawing.Point(152, 56);
			this.Cancel.Name = "Cancel";
			this.Cancel.Size = new System.Drawing.Size(80, 28);
			this.Cancel.TabIndex = 3;
			this.Cancel.Text = "Cancel";
			// 
			// EstablishConnectionForm
			// 
			this.AcceptButton = this.OK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.SteelBlue;
			this.CancelButton = this.Cancel;
			this.ClientSize = new System.Drawing.Size(296, 96);
			this.Controls.Add(this.Cancel);
			this.Controls.Add(this.OK);
			this.Controls.Add(this.IPAddress);
			this.Controls.Add(this.IPAddress_Label);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EstablishConnectionForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Establish Connection";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
