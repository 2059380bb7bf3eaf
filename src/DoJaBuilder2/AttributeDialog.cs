/*
 * Shows the four attribute lists of an AttributeManager in one ListView and edits them through the
 * name and value boxes. Selecting a row copies it into the boxes; add, edit and remove each call
 * the manager and then rebuild the view with ShowAttributes. Every change lands in the manager at
 * once, and OK closes only after DoMustAttributeCheck passes.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace com.ZensaRo.DoJaBuilder2
{
	/// <summary>
	/// Edits the .jam attributes held by an AttributeManager. Every value can be changed; user
	/// attributes can also be added, renamed and removed.
	/// </summary>
	public class AttributeDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListView attributeListView;
		private System.Windows.Forms.ColumnHeader kindColumnHeader;
		private System.Windows.Forms.ColumnHeader nameColumnHeader;
		private System.Windows.Forms.ColumnHeader valueColumnHeader;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox nameTextBox;
		private System.Windows.Forms.TextBox valueTextBox;
		private System.Windows.Forms.Button addButton;
		private System.Windows.Forms.Button editButton;
		private System.Windows.Forms.Button removeButton;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Changed in place by each add, edit and remove; nothing here undoes those changes when
		/// the dialog is cancelled.
		/// </summary>
		private AttributeManager attManager;
		/// <summary>
		/// Set only in okButton_Click after the required check; Cancel, Escape or the title bar
		/// leave it false.
		/// </summary>
		private bool isOKButtonClicked = false;


		/// <summary>
		/// Tells MainForm to write the .jam.
		/// </summary>
		public bool IsOKButtonClicked
		{
			get{return isOKButtonClicked;}
		}


		public AttributeDialog(AttributeManager attManager)
		{
			InitializeComponent();

			this.attManager = attManager;
			this.ShowAttributes();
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
			this.attributeListView = new System.Windows.Forms.ListView();
			this.kindColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.nameColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.valueColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.nameTextBox = new System.Windows.Forms.TextBox();
			this.valueTextBox = new System.Windows.Forms.TextBox();
			this.addButton = new System.Windows.Forms.Button();
			this.editButton = new System.Windows.Forms.Button();
			this.removeButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// attributeListView
			// 
			this.attributeListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.kindColumnHeader,
				this.nameColumnHeader,
				this.valueColumnHeader});
			this.attributeListView.FullRowSelect = true;
			this.attributeListView.HideSelection = false;
			this.attributeListView.Location = new System.Drawing.Point(8, 8);
			this.attributeListView.MultiSelect = false;
			this.attributeListView.Name = "attributeListView";
			this.attributeListView.Size = new System.Drawing.Size(432, 256);
			this.attributeListView.TabIndex = 0;
			this.attributeListView.View = System.Windows.Forms.View.Details;
			this.attributeListView.SelectedIndexChanged += new System.EventHandler(this.attributeListView_SelectedIndexChanged);
			// 
			// kindColumnHeader
			// 
			this.kindColumnHeader.Text = "区分";
			this.kindColumnHeader.Width = 96;
			// 
			// nameColumnHeader
			// 
			this.nameColumnHeader.Text = "属性名";
			this.nameColumnHeader.Width = 120;
			// 
			// valueColumnHeader
			// 
			this.valueColumnHeader.Text = "値";
			this.valueColumnHeader.Width = 192;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 276);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(56, 16);
			this.label1.TabIndex = 8;
			this.label1.Text = "属性名:";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 300);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(56, 16);
			this.label2.TabIndex = 9;
			this.label2.Text = "値:";
			// 
			// nameTextBox
			// 
			this.nameTextBox.Location = new System.Drawing.Point(64, 272);
			this.nameTextBox.Name = "nameTextBox";
			this.nameTextBox.Size = new System.Drawing.Size(184, 19);
			this.nameTextBox.TabIndex = 1;
			this.nameTextBox.Text = "";
			// 
			// valueTextBox
			// 
			this.valueTextBox.Location = new System.Drawing.Point(64, 296);
			this.valueTextBox.Name = "valueTextBox";
			this.valueTextBox.Size = new System.Drawing.Size(376, 19);
			this.valueTextBox.TabIndex = 2;
			this.valueTextBox.Text = "";
			// 
			// addButton
			// 
			this.addButton.Location = new System.Drawing.Point(256, 268);
			this.addButton.Name = "addButton";
			this.addButton.Size = new System.Drawing.Size(56, 24);
			this.addButton.TabIndex = 3;
			this.addButton.Text = "追加(&A)";
			this.addButton.Click += new System.EventHandler(this.addButton_Click);
			// 
			// editButton
			// 
			this.editButton.Location = new System.Drawing.Point(320, 268);
			this.editButton.Name = "editButton";
			this.editButton.Size = new System.Drawing.Size(56, 24);
			this.editButton.TabIndex = 4;
			this.editButton.Text = "変更(&E)";
			this.editButton.Click += new System.EventHandler(this.editButton_Click);
			// 
			// removeButton
			// 
			this.removeButton.Location = new System.Drawing.Point(384, 268);
			this.removeButton.Name = "removeButton";
			this.removeButton.Size = new System.Drawing.Size(56, 24);
			this.removeButton.TabIndex = 5;
			this.removeButton.Text = "削除(&D)";
			this.removeButton.Click += new System.EventHandler(this.removeButton_Click);
			// 
			// okButton
			// 
			this.okButton.Location = new System.Drawing.Point(256, 328);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(88, 24);
			this.okButton.TabIndex = 6;
			this.okButton.Text = "確認(&O)";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(352, 328);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(88, 24);
			this.cancelButton.TabIndex = 7;
			this.cancelButton.Text = "キャンセル(&C)";
			// 
			// AttributeDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(448, 360);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.cancelButton,
				this.okButton,
				this.removeButton,
				this.editButton,
				this.addButton,
				this.valueTextBox,
				this.nameTextBox,
				this.label2,
				this.label1,
				this.attributeListView});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AttributeDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "属性設定";
			this.ResumeLayout(false);

		}
		#endregion


		/// <summary>
		/// Lists the four attribute lists. Each item's Tag is the list that holds it.
		/// </summary>
		private void ShowAttributes()
		{
			// Clearing drops the selection, while the text boxes keep what they last held.
			attributeListView.Items.Clear();
			AddItems("必須", attManager.MustAttributeList);
			AddItems("任意", attManager.MayAttributeList);
			AddItems("任意(DoJa2.0)", attManager.DoJa2MayAttributeList);
			AddItems("ユーザー", attManager.UserAttributeList);
		}

		private void AddItems(string kind, SortedList attList)
		{
			// A SortedList's index order is its key order, so each group appears sorted by name.
			for(int i = 0; i < attList.Count; i++){
				ListViewItem item = new ListViewItem(
					new string[]{kind, (string)attList.GetKey(i), (string)attList.GetByIndex(i)});
				// The list object itself is the tag; editButton_Click and removeButton_Click
				// compare it by reference to find the row's group.
				item.Tag = attList;
				attributeListView.Items.Add(item);
			}
		}

		private void ShowWarningDialog(string message)
		{
			MessageBox.Show(this, message, "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		private void attributeListView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(attributeListView.SelectedItems.Count > 0){
				ListViewItem item = attributeListView.SelectedItems[0];
				nameTextBox.Text = item.SubItems[1].Text;
				valueTextBox.Text = item.SubItems[2].Text;
			}
		}

		/// <summary>
		/// A name already used in any list, other than exceptiveSt, is refused with a warning.
		/// </summary>
		private bool RefuseDuplication(string exceptiveSt)
		{
			if(attManager.DuplicationCheck(nameTextBox.Text, exceptiveSt)){
				ShowWarningDialog("属性名 \"" + nameTextBox.Text + "\" は既に使われています。");
				return true;
			}
			return false;
		}

		private void addButton_Click(object sender, System.EventArgs e)
		{
			// Adding passes no name as exempt, so any name already in use is refused.
			if(RefuseDuplication(null)){
				return;
			}
			attManager.AddUserAttribute(nameTextBox.Text, valueTextBox.Text);
			ShowAttributes();
		}

		/// <summary>
		/// Sets the selected attribute's value. Only a user attribute takes a new name.
		/// </summary>
		private void editButton_Click(object sender, System.EventArgs e)
		{
			if(attributeListView.SelectedItems.Count < 1){
				return;
			}
			ListViewItem item = attributeListView.SelectedItems[0];
			// The old name comes from the row, not from the name box, which may already hold a new
			// one; the fixed groups ignore the name box.
			string key = item.SubItems[1].Text;
			// Reference comparison against the manager's lists; a row matching none of the three
			// fixed lists is handled as a user attribute.
			if(item.Tag == attManager.MustAttributeList){
				attManager.EditMustAttribute(key, valueTextBox.Text);
			}
			else if(item.Tag == attManager.MayAttributeList){
				attManager.EditMayAttribute(key, valueTextBox.Text);
			}
			else if(item.Tag == attManager.DoJa2MayAttributeList){
				attManager.EditDoJa2MayAttribute(key, valueTextBox.Text);
			}
			else{
				// Exempting the old key lets a user attribute be saved under its unchanged name.
				if(RefuseDuplication(key)){
					return;
				}
				attManager.EditUserAttribute(key, nameTextBox.Text, valueTextBox.Text);
			}
			ShowAttributes();
		}

		private void removeButton_Click(object sender, System.EventArgs e)
		{
			// Rows of the three fixed groups cannot be removed, and without a selection the click
			// does nothing.
			if(attributeListView.SelectedItems.Count > 0 && 
				attributeListView.SelectedItems[0].Tag == attManager.UserAttributeList){
				attManager.RemoveUserAttribute(attributeListView.SelectedItems[0].SubItems[1].Text);
				ShowAttributes();
			}
		}

		private void okButton_Click(object sender, System.EventArgs e)
		{
			if(!attManager.DoMustAttributeCheck()){
				ShowWarningDialog("必須属性の値を入力して下さい。");
				return;
			}
			// okButton sets no DialogResult, so the caller learns of an OK close from this flag.
			isOKButtonClicked = true;
			this.Close();
		}
	}
}
