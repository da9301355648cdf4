/*
 * Displays a received ARTFile in labels and two read-only rich text boxes, which this form never
 * fills itself. Save asks for a path and writes the file's bytes there, and Close or Enter ends
 * the dialog with OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using CryptZip;
using CryptZip.FileTransfer;

namespace Chat2
{
	/// <summary>
	/// Shows a received file (FileObject): who sent it, when, its name, size, content and
	/// encrypted form. Save writes the file to disk.
	/// </summary>
	public class FileViewerForm : System.Windows.Forms.Form
	{
		public System.Windows.Forms.Label Rec_From_Label;
		public System.Windows.Forms.Label Rec_In_Label;
		public System.Windows.Forms.Label FileName_Label;
		public System.Windows.Forms.Label FileSize_Label;
		public System.Windows.Forms.RichTextBox FileRichText;
		public System.Windows.Forms.RichTextBox EncryptedRichText;
		public System.Windows.Forms.Button Save;
		public System.Windows.Forms.Button OK;
		/// <summary>
		/// Must be set before Save is clicked, because Save_Click reads its FileName and FileData.
		/// </summary>
		public ARTFile FileObject;

		public FileViewerForm()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.Rec_From_Label = new System.Windows.Forms.Label();
			this.Rec_In_Label = new System.Windows.Forms.Label();
			this.FileName_Label = new System.Windows.Forms.Label();
			this.FileSize_Label = new System.Windows.Forms.Label();
			this.FileRichText = new System.Windows.Forms.RichTextBox();
			this.EncryptedRichText = new System.Windows.Forms.RichTextBox();
			this.Save = new System.Windows.Forms.Button();
			this.OK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// Rec_From_Label
			// 
			this.Rec_From_Label.ForeColor = System.Drawing.Color.Lavender;
			this.Rec_From_Label.Location = new System.Drawing.Point(8, 8);
			this.Rec_From_Label.Name = "Rec_From_Label";
			this.Rec_From_Label.Size = new System.Drawing.Size(432, 20);
			this.Rec_From_Label.TabIndex = 0;
			this.Rec_From_Label.Text = "Received From :";
			// 
			// Rec_In_Label
			// 
			this.Rec_In_Label.ForeColor = System.Drawing.Color.Lavender;
			this.Rec_In_Label.Location = new System.Drawing.Point(8, 28);
			this.Rec_In_Label.Name = "Rec_In_Label";
			this.Rec_In_Label.Size = new System.Drawing.Size(432, 20);
			this.Rec_In_Label.TabIndex = 1;
			this.Rec_In_Label.Text = "Received In :";
			// 
			// FileName_Label
			// 
			this.FileName_Label.ForeColor = System.Drawing.Color.Lavender;
			this.FileName_Label.Location = new System.Drawing.Point(8, 48);
			this.FileName_Label.Name = "FileName_Label";
			this.FileName_Label.Size = new System.Drawing.Size(432, 20);
			this.FileName_Label.TabIndex = 2;
			this.FileName_Label.Text = "File Name :";
			// 
			// FileSize_Label
			// 
			this.FileSize_Label.ForeColor = System.Drawing.Color.Lavender;
			this.FileSize_Label.Location = new System.Drawing.Point(8, 68);
			this.FileSize_Label.Name = "FileSize_Label";
			this.FileSize_Label.Size = new System.Drawing.Size(432, 20);
			this.FileSize_Label.TabIndex = 3;
			this.FileSize_Label.Text = "File Size :";
			// 
			// FileRichText
			// 
			this.FileRichText.BackColor = System.Drawing.Color.SteelBlue;
			this.FileRichText.ForeColor = System.Drawing.Color.AliceBlue;
			this.FileRichText.Location = new System.Drawing.Point(8, 96);
			this.FileRichText.Name = "FileRichText";
			this.FileRichText.ReadOnly = true;
			this.FileRichText.Size = new System.Drawing.Size(432, 152);
			this.FileRichText.TabIndex = 4;
			this.FileRichText.Text = "";
			// 
			// EncryptedRichText
			// 
			this.EncryptedRichText.BackColor = System.Drawing.Color.SteelBlue;
			this.EncryptedRichText.ForeColor = System.Drawing.Color.AliceBlue;
			this.EncryptedRichText.Location = new System.Drawing.Point(8, 256);
			this.EncryptedRichText.Name = "EncryptedRichText";
			this.EncryptedRichText.ReadOnly = true;
			this.EncryptedRichText.Size = new System.Drawing.Size(432, 96);
			this.EncryptedRichText.TabIndex = 5;
			this.EncryptedRichText.Text = "";
			// 
			// Save
			// 
			this.Save.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.Save.ForeColor = System.Drawing.Color.LightSteelBlue;
			this.Save.Location = new System.Drawing.Point(136, 360);
			this.Save.Name = "Save";
			this.Save.Size = new System.Drawing.Size(80, 28);
			this.Save.TabIndex = 6;
			this.Save.Text = "Save";
			this.Save.Click += new System.EventHandler(this.Save_Click);
			// 
			// OK
			// 
			this.OK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.OK.ForeColor = System.Drawing.Color.LightSteelBlue;
			this.OK.Location = new System.Drawing.Point(232, 360);
			this.OK.Name = "OK";
			this.OK.Size = new System.Drawing.Size(80, 28);
			this.OK.TabIndex = 7;
			this.OK.Text = "Close";
			// 
			// FileViewerForm
			// 
			this.AcceptButton = this.OK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.SteelBlue;
			this.ClientSize = new System.Drawing.Size(448, 400);
			this.Controls.Add(this.OK);
			this.Controls.Add(this.Save);
			this.Controls.Add(this.EncryptedRichText);
			this.Controls.Add(this.FileRichText);
			this.Controls.Add(this.FileSize_Label);
			this.Controls.Add(this.FileName_Label);
			this.Controls.Add(this.Rec_In_Label);
			this.Controls.Add(this.Rec_From_Label);
			this.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.World);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FileViewerForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Received File";
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Clicking Save does not close the form, because the button has no DialogResult, so the
		/// user can save more than once.
		/// </summary>
		private void Save_Click(object sender, System.EventArgs e)
		{
			SaveFileDialog SaveFile=new SaveFileDialog();
			SaveFile.Title="Save Received File To ...";
			// Suggests the received file's own name as the default save name.
			SaveFile.FileName=FileObject.FileName;
			// Only OK writes anything; on Cancel the method returns without touching disk.
			if(SaveFile.ShowDialog()==DialogResult.OK)
			{
				// FileWrite gets the chosen full path and the received bytes, and the stream is
				// closed after the write.
				FileWrite Writer=new FileWrite(SaveFile.FileName,FileObject.FileData);
				Writer.WriteFile();
				Writer.CloseStream();
			}
		}
	}
}
