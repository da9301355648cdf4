/*
 * A fixed-size, screen-centered dialog that shows the program name, its version and a one-line
 * description, and closes through OK or Enter.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Chat2
{
	/// <summary>
	/// Shows the program's name and version.
	/// </summary>
	public class About : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label About_Label;
		public System.Windows.Forms.Button OK;

		public About()
		{
			InitializeComponent();

			// Runs after InitializeComponent, which creates the label; the \n breaks stack name,
			// version and description on separate centered lines.
			About_Label.Text="Chat Client\nVersion " + Application.ProductVersion + "\n\nEncrypted and compressed chat over the ART protocol";
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.About_Label = new System.Windows.Forms.Label();
			this.OK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// About_Label
			// 
			this.About_Label.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.World);
			this.About_Label.ForeColor = System.Drawing.Color.Lavender;
			this.About_Label.Location = new System.Drawing.Point(8, 8);
			this.About_Label.Name = "About_Label";
			this.About_Label.Size = new System.Drawing.Size(336, 96);
			this.About_Label.TabIndex = 0;
			this.About_Label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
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
			// About
			// 
			this.AcceptButton = this.OK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.SteelBlue;
			this.ClientSize = new System.Drawing.Size(352, 152);
			this.Controls.Add(this.OK);
			this.Controls.Add(this.About_Label);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "About";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "About Chat Client";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
