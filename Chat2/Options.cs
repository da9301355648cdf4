/*
 * The constructor loads the current ChatClient.User settings into the controls: name, secret key,
 * two checkboxes and two drop-down lists. Each drop-down position corresponds to the same position
 * in SecondsValues or FrequencyValues. Both lists use DropDownList style, so only listed values
 * can be chosen.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Chat2
{
	/// <summary>
	/// Shows the user's settings, which ChatClient copies back on OK.
	/// </summary>
	public class Options : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label UserName_Label;
		public System.Windows.Forms.TextBox UserName;
		private System.Windows.Forms.Label UserSecretKey_Label;
		public System.Windows.Forms.TextBox UserSecretKey;
		public System.Windows.Forms.CheckBox GenerateSecretKey_CB;
		private System.Windows.Forms.Label SecondsToWaitFor_Label;
		public System.Windows.Forms.ComboBox SecondsToWaitFor;
		public System.Windows.Forms.CheckBox UpdateSecretKey_CB;
		private System.Windows.Forms.Label UpdateFrequency_Label;
		public System.Windows.Forms.ComboBox UpdateFrequency;
		public System.Windows.Forms.Button OK;
		public System.Windows.Forms.Button Cancel;

		// The values ChatClient gives the items of the two lists, in their order
		private int[] SecondsValues=new int[]{5,10,20,30,60};
		private int[] FrequencyValues=new int[]{1,5,10,30};

		public Options()
		{
			// Must come first, because the controls read below are created there.
			InitializeComponent();

			UserName.Text=ChatClient.User.UserName;
			// The key is masked in the box with '*' characters.
			UserSecretKey.Text=ChatClient.User.UserSecretKey;
			// The checkbox means "send my own key", the opposite of GenerateSecretKey, so the
			// stored value is negated.
			GenerateSecretKey_CB.Checked=!ChatClient.User.GenerateSecretKey;
			UpdateSecretKey_CB.Checked=ChatClient.User.UpdateSecretKey;
			// Maps stored seconds to a list position: 30 gives index 3. A value not in the array
			// gives -1, which Math.Max raises to 0, so 45 shows as 5 Seconds.
			SecondsToWaitFor.SelectedIndex=Math.Max(0,Array.IndexOf(SecondsValues,ChatClient.User.SecondsToWaitFor));
			// The same mapping for minutes: 10 gives index 2, and an unlisted value falls back to
			// 1 Minute.
			UpdateFrequency.SelectedIndex=Math.Max(0,Array.IndexOf(FrequencyValues,ChatClient.User.UpdateFrequency));
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// The Items lists added here must keep the same count and order as SecondsValues and
		/// FrequencyValues, since positions are matched by index.
		/// </summary>
		private void InitializeComponent()
		{
			this.UserName_Label = new System.Windows.Forms.Label();
			this.UserName = new System.Windows.Forms.TextBox();
			this.UserSecretKey_Label = new System.Windows.Forms.Label();
			this.UserSecretKey = new System.Windows.Forms.TextBox();
			this.GenerateSecretKey_CB = new System.Windows.Forms.CheckBox();
			this.SecondsToWaitFor_Label = new System.Windows.Forms.Label();
			this.SecondsToWaitFor = new System.Windows.Forms.ComboBox();
			this.UpdateSecretKey_CB = new System.Windows.Forms.CheckBox();
			this.UpdateFrequency_Label = new System.Windows.Forms.Label();
			this.UpdateFrequency = new System.Windows.Forms.ComboBox();
			this.OK = new System.Windows.Forms.Button();
			this.Cancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// UserName_Label
			// 
			this.UserName_Label.Location = new System.Drawing.Point(8, 16);
			this.UserName_Label.Name = "UserName_Label";
			this.UserName_Label.Size = new System.Drawing.Size(128, 20);
			this.UserName_Label.TabIndex = 0;
			this.UserName_Label.Text = "User Name :";
			// 
			// UserName
			// 
			this.UserName.BackColor = System.Drawing.Color.LightSteelBlue;
			this.UserName.ForeColor = System.Drawing.Color.MidnightBlue;
			this.UserName.Location = new System.Drawing.Point(144, 16);
			this.UserName.Name = "UserName";
			this.UserName.Size = new System.Drawing.Size(184, 20);
			this.UserName.TabIndex = 1;
			this.UserName.Text = "";
			// 
			// UserSecretKey_Label
			// 
			this.UserSecretKey_Label.Location = new System.Drawing.Point(8, 48);
			this.UserSecretKey_Label.Name = "UserSecretKey_Label";
			this.UserSecretKey_Label.Size = new System.Drawing.Size(128, 20);
			this.UserSecretKey_Label.TabIndex = 2;
			this.UserSecretKey_Label.Text = "Secret Key :";
			// 
			// UserSecretKey
			// 
			this.UserSecretKey.BackColor = System.Drawing.Color.LightSteelBlue;
			this.UserSecretKey.ForeColor = System.Drawing.Color.MidnightBlue;
			this.UserSecretKey.Location = new System.Drawing.Point(144, 48);
			this.UserSecretKey.Name = "UserSecretKey";
			this.UserSecretKey.PasswordChar = '*';
			this.UserSecretKey.Size = new System.Drawing.Size(184, 20);
			this.UserSecretKey.TabIndex = 3;
			this.UserSecretKey.Text = "";
			// 
			// GenerateSecretKey_CB
			// 
			this.GenerateSecretKey_CB.Location = new System.Drawing.Point(8, 80);
			this.GenerateSecretKey_CB.Name = "GenerateSecretKey_CB";
			this.GenerateSecretKey_CB.Size = new System.Drawing.Size(320, 24);
			this.GenerateSecretKey_CB.TabIndex = 4;
			this.GenerateSecretKey_CB.Text = "Send My Own Secret Key (Do Not Generate One)";
			// 
			// SecondsToWaitFor_Label
			// 
			this.SecondsToWaitFor_Label.Location = new System.Drawing.Point(8, 116);
			this.SecondsToWaitFor_Label.Name = "SecondsToWaitFor_Label";
			this.SecondsToWaitFor_Label.Size = new System.Drawing.Size(128, 20);
			this.SecondsToWaitFor_Label.TabIndex = 5;
			this.SecondsToWaitFor_Label.Text = "Wait For Reply :";
			// 
			// SecondsToWaitFor
			// 
			this.SecondsToWaitFor.BackColor = System.Drawing.Color.LightSteelBlue;
			this.SecondsToWaitFor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.SecondsToWaitFor.ForeColor = System.Drawing.Color.MidnightBlue;
			this.SecondsToWaitFor.Items.AddRange(new object[] {
																  "5  Seconds",
																  "10 Seconds",
																  "20 Seconds",
																  "30 Seconds",
																  "1  Minute "});
			this.SecondsToWaitFor.Location = new System.Drawing.Point(144, 112);
			this.SecondsToWaitFor.Name = "SecondsToWaitFor";
			this.SecondsToWaitFor.Size = new System.Drawing.Size(184, 21);
			this.SecondsToWaitFor.TabIndex = 6;
			// 
			// UpdateSecretKey_CB
			// 
			this.UpdateSecretKey_CB.Location = new System.Drawing.Point(8, 144);
			this.UpdateSecretKey_CB.Name = "UpdateSecretKey_CB";
			this.UpdateSecretKey_CB.Size = new System.Drawing.Size(320, 24);
			this.UpdateSecretKey_CB.TabIndex = 7;
			this.UpdateSecretKey_CB.Text = "Update Secret Key";
			// 
			// UpdateFrequency_Label
			// 
			this.UpdateFrequency_Label.Location = new System.Drawing.Point(8, 180);
			this.UpdateFrequency_Label.Name = "UpdateFrequency_Label";
			this.UpdateFrequency_Label.Size = new System.Drawing.Size(128, 20);
			this.UpdateFrequency_Label.TabIndex = 8;
			this.UpdateFrequency_Label.Text = "Update Every :";
			// 
			// UpdateFrequency
			// 
			this.UpdateFrequency.BackColor = System.Drawing.Color.LightSteelBlue;
			this.UpdateFrequency.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.UpdateFrequency.ForeColor = System.Drawing.Color.MidnightBlue;
			this.UpdateFrequency.Items.AddRange(new object[] {
																 "1  Minute",
																 "5  Minutes",
																 "10 Minutes",
																 "30 Minutes"});
			this.UpdateFrequency.Location = new System.Drawing.Point(144, 176);
			this.UpdateFrequency.Name = "UpdateFrequency";
			this.UpdateFrequency.Size = new System.Drawing.Size(184, 21);
			this.UpdateFrequency.TabIndex = 9;
			// 
			// OK
			// 
			this.OK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.OK.ForeColor = System.Drawing.Color.LightSteelBlue;
			this.OK.Location = new System.Drawing.Point(80, 216);
			this.OK.Name = "OK";
			this.OK.Size = new System.Drawing.Size(80, 28);
			this.OK.TabIndex = 10;
			this.OK.Text = "OK";
			// 
			// Cancel
			// 
			this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Cancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.Cancel.ForeColor = System.Drawing.Color.LightSteelBlue;
			this.Cancel.Location = new System.Drawing.Point(176, 216);
			this.Cancel.Name = "Cancel";
			this.Cancel.Size = new System.Drawing.Size(80, 28);
			this.Cancel.TabIndex = 11;
			this.Cancel.Text = "Cancel";
			// 
			// Options
			// 
			this.AcceptButton = this.OK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.SteelBlue;
			this.CancelButton = this.Cancel;
			this.ClientSize = new System.Drawing.Size(336, 256);
			this.Controls.Add(this.Cancel);
			this.Controls.Add(this.OK);
			this.Controls.Add(this.UpdateFrequency);
			this.Controls.Add(this.UpdateFrequency_Label);
			this.Controls.Add(this.UpdateSecretKey_CB);
			this.Controls.Add(this.SecondsToWaitFor);
			this.Controls.Add(this.SecondsToWaitFor_Label);
			this.Controls.Add(this.GenerateSecretKey_CB);
			this.Controls.Add(this.UserSecretKey);
			this.Controls.Add(this.UserSecretKey_Label);
			this.Controls.Add(this.UserName);
			this.Controls.Add(this.UserName_Label);
			this.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.World);
			this.ForeColor = System.Drawing.Color.Lavender;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Options";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Options";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
