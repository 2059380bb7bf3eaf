/*
 * Lists the name of each subfolder of MainForm.appsDirInfo, sorted by the list box, and on OK
 * returns the chosen one through SelectedProjectName with IsOKButtonClicked set. OK with no row
 * selected only warns; Cancel or Escape close the dialog with the flag false.
 */
using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace com.ZensaRo.DoJaBuilder2
{
	/// <summary>
	/// Lists the projects in the apps folder for Open.
	/// </summary>
	public class ProjectOpenDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ListBox projectListBox;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private bool isOKButtonClicked = false;


		public bool IsOKButtonClicked
		{
			get{return isOKButtonClicked;}
		}

		public string SelectedProjectName
		{
			// The bare folder name, not a path; null while no row is selected.
			get{return (string)projectListBox.SelectedItem;}
		}


		public ProjectOpenDialog()
		{
			InitializeComponent();

			// Each folder in the apps folder is a project.
			DirectoryInfo[] projDirs = MainForm.appsDirInfo.GetDirectories();
			// Read once here, so folders created while the dialog is open are not listed, and
			// plain files in the apps folder never are.
			for(int i = 0; i < projDirs.Length; i++){
				projectListBox.Items.Add(projDirs[i].Name);
			}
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
			this.label1 = new System.Windows.Forms.Label();
			this.projectListBox = new System.Windows.Forms.ListBox();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(184, 16);
			this.label1.TabIndex = 3;
			this.label1.Text = "プロジェクト:";
			// 
			// projectListBox
			// 
			this.projectListBox.ItemHeight = 12;
			this.projectListBox.Location = new System.Drawing.Point(8, 28);
			this.projectListBox.Name = "projectListBox";
			this.projectListBox.Size = new System.Drawing.Size(280, 160);
			this.projectListBox.Sorted = true;
			this.projectListBox.TabIndex = 0;
			// 
			// okButton
			// 
			this.okButton.Location = new System.Drawing.Point(104, 196);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(88, 24);
			this.okButton.TabIndex = 1;
			this.okButton.Text = "確認(&O)";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(200, 196);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(88, 24);
			this.cancelButton.TabIndex = 2;
			this.cancelButton.Text = "キャンセル(&C)";
			// 
			// ProjectOpenDialog
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(296, 228);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.cancelButton,
				this.okButton,
				this.projectListBox,
				this.label1});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ProjectOpenDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "プロジェクトを開く";
			this.ResumeLayout(false);

		}
		#endregion


		private void okButton_Click(object sender, System.EventArgs e)
		{
			if(projectListBox.SelectedItem == null){
				MessageBox.Show(this, "プロジェクトを選択して下さい。", "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			// okButton sets no DialogResult; callers check this flag instead.
			isOKButtonClicked = true;
			this.Close();
		}
	}
}
