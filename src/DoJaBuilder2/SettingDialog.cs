/*
 * Moves the build settings between a SortedList of strings and the controls: SetValues fills the
 * controls from a list, and getSortedList builds a new list from them under the same keys. Each
 * emulator grid row is stored as the triple ExecuteName-i, ExecuteApplication-i, ExecuteArg-i. The
 * JDK browse button opens a folder dialog, and the other three share fileButton_Click, which finds
 * its text box through the Tag set in the constructor.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace com.ZensaRo.DoJaBuilder2
{
	/// <summary>
	/// 編集 > 環境設定. getSortedList returns every setting that MainForm reads.
	/// </summary>
	public class SettingDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox j2SDKRootPathTextBox;
		private System.Windows.Forms.TextBox classPathTextBox;
		private System.Windows.Forms.TextBox preverifyToolPathTextBox;
		private System.Windows.Forms.TextBox javacOptionTextBox;
		private System.Windows.Forms.TextBox retroGuardJarPathTextBox;
		private System.Windows.Forms.Button j2SDKRootPathButton;
		private System.Windows.Forms.Button classPathButton;
		private System.Windows.Forms.Button preverifyToolPathButton;
		private System.Windows.Forms.Button retroGuardJarPathButton;
		private System.Windows.Forms.CheckBox usePreprocessorCheckBox;
		private System.Windows.Forms.CheckBox preprocessorUseCommentSyntaxCheckBox;
		private System.Windows.Forms.CheckBox useJavacOptionCheckBox;
		private System.Windows.Forms.CheckBox useRetroGuardCheckBox;
		private System.Windows.Forms.DataGridView executeDataGridView;
		private System.Windows.Forms.DataGridViewTextBoxColumn executeNameColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn executeApplicationColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn executeArgColumn;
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


		public SettingDialog()
		{
			InitializeComponent();

			// Each browse button fills the text box beside it.
			this.classPathButton.Tag = this.classPathTextBox;
			// fileButton_Click casts Tag to TextBox, so each button wired to it needs its Tag set
			// here.
			this.preverifyToolPathButton.Tag = this.preverifyToolPathTextBox;
			this.retroGuardJarPathButton.Tag = this.retroGuardJarPathTextBox;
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
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.j2SDKRootPathTextBox = new System.Windows.Forms.TextBox();
			this.classPathTextBox = new System.Windows.Forms.TextBox();
			this.preverifyToolPathTextBox = new System.Windows.Forms.TextBox();
			this.javacOptionTextBox = new System.Windows.Forms.TextBox();
			this.retroGuardJarPathTextBox = new System.Windows.Forms.TextBox();
			this.j2SDKRootPathButton = new System.Windows.Forms.Button();
			this.classPathButton = new System.Windows.Forms.Button();
			this.preverifyToolPathButton = new System.Windows.Forms.Button();
			this.retroGuardJarPathButton = new System.Windows.Forms.Button();
			this.usePreprocessorCheckBox = new System.Windows.Forms.CheckBox();
			this.preprocessorUseCommentSyntaxCheckBox = new System.Windows.Forms.CheckBox();
			this.useJavacOptionCheckBox = new System.Windows.Forms.CheckBox();
			this.useRetroGuardCheckBox = new System.Windows.Forms.CheckBox();
			this.executeDataGridView = new System.Windows.Forms.DataGridView();
			this.executeNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.executeApplicationColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.executeArgColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 12);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(128, 16);
			this.label1.Text = "J2SDK ディレクトリ:";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(128, 16);
			this.label2.Text = "クラスライブラリ:";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 68);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(128, 16);
			this.label3.Text = "preverify:";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 180);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(128, 16);
			this.label4.Text = "エミュレータ:";
			// 
			// j2SDKRootPathTextBox
			// 
			this.j2SDKRootPathTextBox.Location = new System.Drawing.Point(136, 8);
			this.j2SDKRootPathTextBox.Name = "j2SDKRootPathTextBox";
			this.j2SDKRootPathTextBox.Size = new System.Drawing.Size(304, 19);
			this.j2SDKRootPathTextBox.TabIndex = 0;
			this.j2SDKRootPathTextBox.Text = "";
			// 
			// j2SDKRootPathButton
			// 
			this.j2SDKRootPathButton.Location = new System.Drawing.Point(448, 6);
			this.j2SDKRootPathButton.Name = "j2SDKRootPathButton";
			this.j2SDKRootPathButton.Size = new System.Drawing.Size(64, 22);
			this.j2SDKRootPathButton.TabIndex = 1;
			this.j2SDKRootPathButton.Text = "参照...";
			this.j2SDKRootPathButton.Click += new System.EventHandler(this.j2SDKRootPathButton_Click);
			// 
			// classPathTextBox
			// 
			this.classPathTextBox.Location = new System.Drawing.Point(136, 36);
			this.classPathTextBox.Name = "classPathTextBox";
			this.classPathTextBox.Size = new System.Drawing.Size(304, 19);
			this.classPathTextBox.TabIndex = 2;
			this.classPathTextBox.Text = "";
			// 
			// classPathButton
			// 
			this.classPathButton.Location = new System.Drawing.Point(448, 34);
			this.classPathButton.Name = "classPathButton";
			this.classPathButton.Size = new System.Drawing.Size(64, 22);
			this.classPathButton.TabIndex = 3;
			this.classPathButton.Text = "参照...";
			this.classPathButton.Click += new System.EventHandler(this.fileButton_Click);
			// 
			// preverifyToolPathTextBox
			// 
			this.preverifyToolPathTextBox.Location = new System.Drawing.Point(136, 64);
			this.preverifyToolPathTextBox.Name = "preverifyToolPathTextBox";
			this.preverifyToolPathTextBox.Size = new System.Drawing.Size(304, 19);
			this.preverifyToolPathTextBox.TabIndex = 4;
			this.preverifyToolPathTextBox.Text = "";
			// 
			// preverifyToolPathButton
			// 
			this.preverifyToolPathButton.Location = new System.Drawing.Point(448, 62);
			this.preverifyToolPathButton.Name = "preverifyToolPathButton";
			this.preverifyToolPathButton.Size = new System.Drawing.Size(64, 22);
			this.preverifyToolPathButton.TabIndex = 5;
			this.preverifyToolPathButton.Text = "参照...";
			this.preverifyToolPathButton.Click += new System.EventHandler(this.fileButton_Click);
			// 
			// usePreprocessorCheckBox
			// 
			this.usePreprocessorCheckBox.Location = new System.Drawing.Point(8, 92);
			this.usePreprocessorCheckBox.Name = "usePreprocessorCheckBox";
			this.usePreprocessorCheckBox.Size = new System.Drawing.Size(200, 20);
			this.usePreprocessorCheckBox.TabIndex = 6;
			this.usePreprocessorCheckBox.Text = "プリプロセッサを使用する";
			// 
			// preprocessorUseCommentSyntaxCheckBox
			// 
			this.preprocessorUseCommentSyntaxCheckBox.Location = new System.Drawing.Point(216, 92);
			this.preprocessorUseCommentSyntaxCheckBox.Name = "preprocessorUseCommentSyntaxCheckBox";
			this.preprocessorUseCommentSyntaxCheckBox.Size = new System.Drawing.Size(296, 20);
			this.preprocessorUseCommentSyntaxCheckBox.TabIndex = 7;
			this.preprocessorUseCommentSyntaxCheckBox.Text = "コメント構文 (//#if) を使用する";
			// 
			// useJavacOptionCheckBox
			// 
			this.useJavacOptionCheckBox.Location = new System.Drawing.Point(8, 120);
			this.useJavacOptionCheckBox.Name = "useJavacOptionCheckBox";
			this.useJavacOptionCheckBox.Size = new System.Drawing.Size(128, 20);
			this.useJavacOptionCheckBox.TabIndex = 8;
			this.useJavacOptionCheckBox.Text = "javac オプション:";
			// 
			// javacOptionTextBox
			// 
			this.javacOptionTextBox.Location = new System.Drawing.Point(136, 120);
			this.javacOptionTextBox.Name = "javacOptionTextBox";
			this.javacOptionTextBox.Size = new System.Drawing.Size(304, 19);
			this.javacOptionTextBox.TabIndex = 9;
			this.javacOptionTextBox.Text = "";
			// 
			// useRetroGuardCheckBox
			// 
			this.useRetroGuardCheckBox.Location = new System.Drawing.Point(8, 148);
			this.useRetroGuardCheckBox.Name = "useRetroGuardCheckBox";
			this.useRetroGuardCheckBox.Size = new System.Drawing.Size(128, 20);
			this.useRetroGuardCheckBox.TabIndex = 10;
			this.useRetroGuardCheckBox.Text = "オブファスケータ:";
			// 
			// retroGuardJarPathTextBox
			// 
			this.retroGuardJarPathTextBox.Location = new System.Drawing.Point(136, 148);
			this.retroGuardJarPathTextBox.Name = "retroGuardJarPathTextBox";
			this.retroGuardJarPathTextBox.Size = new System.Drawing.Size(304, 19);
			this.retroGuardJarPathTextBox.TabIndex = 11;
			this.retroGuardJarPathTextBox.Text = "";
			// 
			// retroGuardJarPathButton
			// 
			this.retroGuardJarPathButton.Location = new System.Drawing.Point(448, 146);
			this.retroGuardJarPathButton.Name = "retroGuardJarPathButton";
			this.retroGuardJarPathButton.Size = new System.Drawing.Size(64, 22);
			this.retroGuardJarPathButton.TabIndex = 12;
			this.retroGuardJarPathButton.Text = "参照...";
			this.retroGuardJarPathButton.Click += new System.EventHandler(this.fileButton_Click);
			// 
			// executeDataGridView
			// 
			this.executeDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
				this.executeNameColumn,
				this.executeApplicationColumn,
				this.executeArgColumn});
			this.executeDataGridView.Location = new System.Drawing.Point(8, 200);
			this.executeDataGridView.Name = "executeDataGridView";
			this.executeDataGridView.Size = new System.Drawing.Size(504, 120);
			this.executeDataGridView.TabIndex = 13;
			// 
			// executeNameColumn
			// 
			this.executeNameColumn.HeaderText = "名前";
			this.executeNameColumn.Name = "executeNameColumn";
			// 
			// executeApplicationColumn
			// 
			this.executeApplicationColumn.HeaderText = "実行ファイル";
			this.executeApplicationColumn.Name = "executeApplicationColumn";
			this.executeApplicationColumn.Width = 180;
			// 
			// executeArgColumn
			// 
			this.executeArgColumn.HeaderText = "引数";
			this.executeArgColumn.Name = "executeArgColumn";
			this.executeArgColumn.Width = 180;
			// 
			// okButton
			// 
			this.okButton.Location = new System.Drawing.Point(328, 332);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(88, 24);
			this.okButton.TabIndex = 14;
			this.okButton.Text = "確認(&O)";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(424, 332);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(88, 24);
			this.cancelButton.TabIndex = 15;
			this.cancelButton.Text = "キャンセル(&C)";
			// 
			// SettingDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(520, 364);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.cancelButton,
				this.okButton,
				this.executeDataGridView,
				this.retroGuardJarPathButton,
				this.retroGuardJarPathTextBox,
				this.useRetroGuardCheckBox,
				this.javacOptionTextBox,
				this.useJavacOptionCheckBox,
				this.preprocessorUseCommentSyntaxCheckBox,
				this.usePreprocessorCheckBox,
				this.preverifyToolPathButton,
				this.preverifyToolPathTextBox,
				this.classPathButton,
				this.classPathTextBox,
				this.j2SDKRootPathButton,
				this.j2SDKRootPathTextBox,
				this.label4,
				this.label3,
				this.label2,
				this.label1});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SettingDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "環境設定";
			this.ResumeLayout(false);

		}
		#endregion


		/// <summary>
		/// A missing key shows as an empty field or an unchecked box.
		/// </summary>
		public void SetValues(SortedList settingList)
		{
			// Grid rows are appended, not replaced, so calling this twice lists the emulators
			// twice.
			j2SDKRootPathTextBox.Text = GetValue(settingList, "J2SDKRootPath");
			classPathTextBox.Text = GetValue(settingList, "ClassPath");
			preverifyToolPathTextBox.Text = GetValue(settingList, "PreverifyToolPath");
			// Only the exact string "True", as bool.ToString writes it in getSortedList, turns a
			// box on; "true" does not.
			usePreprocessorCheckBox.Checked = GetValue(settingList, "UsePreprocessor").Equals("True");
			preprocessorUseCommentSyntaxCheckBox.Checked = GetValue(settingList, "PreprocessorUseCommentSyntax").Equals("True");
			useJavacOptionCheckBox.Checked = GetValue(settingList, "UseJavacOption").Equals("True");
			javacOptionTextBox.Text = GetValue(settingList, "JavacOption");
			useRetroGuardCheckBox.Checked = GetValue(settingList, "UseRetroGuard").Equals("True");
			retroGuardJarPathTextBox.Text = GetValue(settingList, "RetroGuardJarPath");
			// Stops at the first missing name: with ExecuteName-0, -1 and -3 present, only rows 0
			// and 1 are shown.
			for(int i = 0; settingList.Contains("ExecuteName-" + i); i++){
				executeDataGridView.Rows.Add(GetValue(settingList, "ExecuteName-" + i), 
					GetValue(settingList, "ExecuteApplication-" + i), GetValue(settingList, "ExecuteArg-" + i));
			}
		}

		/// <summary>
		/// Flags are "True" or "False" and always written. Emulator rows without a name are left
		/// out, and the rest are numbered from 0 with no gap.
		/// </summary>
		public SortedList getSortedList()
		{
			// Only the keys added below are returned; any other key in the list given to SetValues
			// is not carried over.
			SortedList settingList = new SortedList();
			settingList.Add("J2SDKRootPath", j2SDKRootPathTextBox.Text);
			settingList.Add("ClassPath", classPathTextBox.Text);
			settingList.Add("PreverifyToolPath", preverifyToolPathTextBox.Text);
			settingList.Add("UsePreprocessor", usePreprocessorCheckBox.Checked.ToString());
			settingList.Add("PreprocessorUseCommentSyntax", preprocessorUseCommentSyntaxCheckBox.Checked.ToString());
			settingList.Add("UseJavacOption", useJavacOptionCheckBox.Checked.ToString());
			settingList.Add("JavacOption", javacOptionTextBox.Text);
			settingList.Add("UseRetroGuard", useRetroGuardCheckBox.Checked.ToString());
			settingList.Add("RetroGuardJarPath", retroGuardJarPathTextBox.Text);
			int n = 0;
			// Rows includes the grid's blank new row; its null cell becomes "" through
			// Convert.ToString and fails the length test.
			foreach(DataGridViewRow row in executeDataGridView.Rows){
				string name = Convert.ToString(row.Cells[0].Value);
				if(name.Length > 0){
					// With rows named A, empty, B, A is written as index 0 and B as index 1, the
					// gap-free run that SetValues reads.
					settingList.Add("ExecuteName-" + n, name);
					settingList.Add("ExecuteApplication-" + n, Convert.ToString(row.Cells[1].Value));
					settingList.Add("ExecuteArg-" + n, Convert.ToString(row.Cells[2].Value));
					n++;
				}
			}
			return settingList;
		}

		private string GetValue(SortedList settingList, string key)
		{
			// A missing key gives "", so callers need no Contains check; present values are cast
			// to string.
			return settingList.Contains(key) ? (string)settingList[key] : "";
		}

		private void j2SDKRootPathButton_Click(object sender, System.EventArgs e)
		{
			DirectorySelectDialog dirDialog = new DirectorySelectDialog();
			// The box changes only on DialogResult.OK, and the dialog is disposed either way.
			dirDialog.SelectedPath = j2SDKRootPathTextBox.Text;
			if(dirDialog.ShowDialog(this) == DialogResult.OK){
				j2SDKRootPathTextBox.Text = dirDialog.SelectedPath;
			}
			dirDialog.Dispose();
		}

		private void fileButton_Click(object sender, System.EventArgs e)
		{
			// Tag is the text box paired with the clicked button in the constructor.
			TextBox pathTextBox = (TextBox)((Button)sender).Tag;
			OpenFileDialog fileDialog = new OpenFileDialog();
			fileDialog.FileName = pathTextBox.Text;
			if(fileDialog.ShowDialog(this) == DialogResult.OK){
				pathTextBox.Text = fileDialog.FileName;
			}
			fileDialog.Dispose();
		}

		/// <summary>
		/// MainForm enables New and Open after OK, so the JDK folder is required.
		/// </summary>
		private void okButton_Click(object sender, System.EventArgs e)
		{
			if(j2SDKRootPathTextBox.Text.Length < 1){
				MessageBox.Show(this, "J2SDK のディレクトリを指定して下さい。", "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			// Commits a cell still being edited so that getSortedList reads the last value typed
			// into it.
			this.executeDataGridView.EndEdit();
			// okButton sets no DialogResult; this flag marks an OK close for the caller.
			isOKButtonClicked = true;
			this.Close();
		}
	}
}
