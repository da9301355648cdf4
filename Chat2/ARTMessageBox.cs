/*
 * A fixed-size, screen-centered dialog that shows a bold message in WarningText and closes with
 * DialogResult.OK when OK or Enter is pressed. It sets no message text itself.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Chat2
{
	/// <summary>
	/// Tells the user something (WarningText) and waits for OK.
	/// </summary>
	public class ARTMessageBox : System.Windows.Forms.Form
	{
		public System.Windows.Forms.Label WarningText;
		public System.Windows.Forms.Button OK;

		public ARTMessageBox()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.WarningText = new System.Windows.Forms.Label();
			this.OK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// WarningText
			// 
			this.WarningText.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.World);
			this.WarningText.ForeColor = System.Drawing.Color.Lavender;
			this.WarningText.Location = new System.Drawing.Point(8, 8);
			this.WarningText.Name = "WarningText";
			this.WarningText.Size = new System.Drawing.Size(336, 96);
			this.WarningText.TabIndex = 0;
			this.WarningText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// OK
			// 
			this.OK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.OK.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.World);
			this.OK.ForeColor = System.Drawing.Color.LightSteelBlue;
			this.OK.Location = new System.Drawing.Point(136, 112);
			this.OK.Name = "OK";
			this.OK.Size = new System.Drawing.Size(80, 28);
			this.OK.TabIndex = 1;
			this.OK.Text = "OK";
			// 
			// ARTMessageBox
			// 
			this.AcceptButton = this.OK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.SteelBlue;
			this.ClientSize = new System.Drawing.Size(352, 152);
			this.Controls.Add(this.OK);
			this.Controls.Add(this.WarningText);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ARTMessageBox";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Chat Client";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
