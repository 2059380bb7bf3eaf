/*
 * Asks for two names and closes on OK only when both boxes hold text, then sets IsOKButtonClicked.
 * ProjectName and ClassName read the boxes directly, so the caller takes them after ShowDialog
 * returns; Cancel, Escape or the title bar close the dialog with the flag still false.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace com.ZensaRo.DoJaBuilder2
{
	/// <summary>
	/// Asks for a new project's name and its main class.
	/// </summary>
	public class NewProjectDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox projectNameTextBox;
		private System.Windows.Forms.TextBox classNameTextBox;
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

		public string ProjectName
		{
			// Read from the box on each call, untrimmed.
			get{return projectNameTextBox.Text;}
		}

		public string ClassName
		{
			get{return classNameTextBox.Text;}
		}


		public NewProjectDialog()
		{
			InitializeComponent();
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
			this.label2 = new System.Windows.Forms.Label();
			this.projectNameTextBox = new System.Windows.Forms.TextBox();
			this.classNameTextBox = new System.Windows.Forms.TextBox();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 12);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(96, 16);
			this.label1.TabIndex = 4;
			this.label1.Text = "プロジェクト名:";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(96, 16);
			this.label2.TabIndex = 5;
			this.label2.Text = "メインクラス名:";
			// 
			// projectNameTextBox
			// 
			this.projectNameTextBox.Location = new System.Drawing.Point(104, 8);
			this.projectNameTextBox.Name = "projectNameTextBox";
			this.projectNameTextBox.Size = new System.Drawing.Size(184, 19);
			this.projectNameTextBox.TabIndex = 0;
			this.projectNameTextBox.Text = "";
			// 
			// classNameTextBox
			// 
			this.classNameTextBox.Location = new System.Drawing.Point(104, 36);
			this.classNameTextBox.Name = "classNameTextBox";
			this.classNameTextBox.Size = new System.Drawing.Size(184, 19);
			this.classNameTextBox.TabIndex = 1;
			this.classNameTextBox.Text = "";
			// 
			// okButton
			// 
			this.okButton.Location = new System.Drawing.Point(104, 68);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(88, 24);
			this.okButton.TabIndex = 2;
			this.okButton.Text = "確認(&O)";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(200, 68);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(88, 24);
			this.cancelButton.TabIndex = 3;
			this.cancelButton.Text = "キャンセル(&C)";
			// 
			// NewProjectDialog
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(296, 100);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.cancelButton,
				this.okButton,
				this.classNameTextBox,
				this.projectNameTextBox,
				this.label2,
				this.label1});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NewProjectDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "新規プロジェクト";
			this.ResumeLayout(false);

		}
		#endregion


		private void okButton_Click(object sender, System.EventArgs e)
		{
			// Only length is checked, so a single space passes as a name.
			if(projectNameTextBox.Text.Length < 1 || classNameTextBox.Text.Length < 1){
				MessageBox.Show(this, "プロジェクト名とメインクラス名を入力して下さい。", "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			// okButton sets no DialogResult; this flag is how the caller tells OK from Cancel.
			isOKButtonClicked = true;
			this.Close();
		}
	}
}
