/*
 * When built, this dialog lists the key of each entry in ChatClient.User.ConnectionList and
 * preselects the first one. End returns OK and Cancel or Escape returns Cancel.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Chat2
{
	/// <summary>
	/// Lets the user pick the connected terminal whose connection to end.
	/// </summary>
	public class EndConnectionForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label AddressList_Label;
		public System.Windows.Forms.ListBox AddressList;
		public System.Windows.Forms.Button OK;
		public System.Windows.Forms.Button Cancel;

		public EndConnectionForm()
		{
			InitializeComponent();

			// Each key is cast to string for display, so a key of any other type would throw
			// InvalidCastException here.
			foreach(DictionaryEntry Terminal in ChatClient.User.ConnectionList)
				AddressList.Items.Add((string)Terminal.Key);
			// Guards the empty case, where setting SelectedIndex to 0 would throw.
			if(AddressList.Items.Count>0)
				AddressList.SelectedIndex=0;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.AddressList_Label = new System.Windows.Forms.Label();
			this.AddressList = new System.Windows.Forms.ListBox();
			this.OK = new System.Windows.Forms.Button();
			this.Cancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// AddressList_Label
			// 
			this.AddressList_Label.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.World);
			this.AddressList_Label.ForeColor = System.Drawing.Color.Lavender;
			this.AddressList_Label.Location = new System.Drawing.Point(8, 8);
			this.AddressList_Label.Name = "AddressList_Label";
			this.AddressList_Label.Size = new System.Drawing.Size(264, 24);
			this.AddressList_Label.TabIndex = 0;
			this.AddressList_Label.Text = "End Connection With :";
			// 
			// AddressList
			// 
			this.AddressList.BackColor = System.Drawing.Color.LightSteelBlue;
			this.AddressList.ForeColor = System.Drawing.Color.MidnightBlue;
			this.AddressList.Location = new System.Drawing.Point(8, 32);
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
			this.OK.Location = new System.Drawing.Point(48, 152);
			this.OK.Name = "OK";
			this.OK.Size = new System.Drawing.Size(80, 28);
			this.OK.TabIndex = 2;
			this.OK.Text = "End";
			// 
			// Cancel
			// 
			this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Cancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.Cancel.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.World);
			this.Cancel.ForeColor = System.Drawing.Color.LightSteelBlue;
			this.Cancel.Location = new System.Drawing.Point(152, 152);
			this.Cancel.Name = "Cancel";
			this.Cancel.Size = new System.Drawing.Size(80, 28);
			this.Cancel.TabIndex = 3;
			this.Cancel.Text = "Cancel";
			// 
			// EndConnectionForm
			// 
			this.AcceptButton = this.OK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.SteelBlue;
			this.CancelButton = this.Cancel;
			this.ClientSize = new System.Drawing.Size(280, 192);
			this.Controls.Add(this.Cancel);
			this.Controls.Add(this.OK);
			this.Controls.Add(this.AddressList);
			this.Controls.Add(this.AddressList_Label);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EndConnectionForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "End Connection";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
