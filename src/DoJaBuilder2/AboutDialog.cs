/*
 * Fills three labels with the application's product name, "Version " plus its product version, and
 * MainForm.APPLICATION_URL. Its one button closes the dialog with DialogResult.OK and is both
 * AcceptButton and CancelButton, so Enter and Escape close it as well.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace com.ZensaRo.DoJaBuilder2
{
	/// <summary>
	/// ヘルプ > バージョン情報
	/// </summary>
	public class AboutDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label productLabel;
		private System.Windows.Forms.Label versionLabel;
		private System.Windows.Forms.Label urlLabel;
		private System.Windows.Forms.Button okButton;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;


		public AboutDialog()
		{
			InitializeComponent();

			// Runs after InitializeComponent, since the labels do not exist until it creates them.
			this.productLabel.Text = Application.ProductName;
			this.versionLabel.Text = "Version " + Application.ProductVersion;
			// The URL is shown as plain label text, not as a clickable link.
			this.urlLabel.Text = MainForm.APPLICATION_URL;
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing){
				if(components != null){
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.productLabel = new System.Windows.Forms.Label();
			this.versionLabel = new System.Windows.Forms.Label();
			this.urlLabel = new System.Windows.Forms.Label();
			this.okButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// productLabel
			// 
			this.productLabel.Location = new System.Drawing.Point(8, 8);
			this.productLabel.Name = "productLabel";
			this.productLabel.Size = new System.Drawing.Size(360, 16);
			this.productLabel.TabIndex = 1;
			// 
			// versionLabel
			// 
			this.versionLabel.Location = new System.Drawing.Point(8, 28);
			this.versionLabel.Name = "versionLabel";
			this.versionLabel.Size = new System.Drawing.Size(360, 16);
			this.versionLabel.TabIndex = 2;
			// 
			// urlLabel
			// 
			this.urlLabel.Location = new System.Drawing.Point(8, 48);
			this.urlLabel.Name = "urlLabel";
			this.urlLabel.Size = new System.Drawing.Size(360, 16);
			this.urlLabel.TabIndex = 3;
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(280, 72);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(88, 24);
			this.okButton.TabIndex = 0;
			this.okButton.Text = "確認(&O)";
			// 
			// AboutDialog
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this.okButton;
			this.ClientSize = new System.Drawing.Size(376, 104);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.okButton,
				this.urlLabel,
				this.versionLabel,
				this.productLabel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "バージョン情報";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
