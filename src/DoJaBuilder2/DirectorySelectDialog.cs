using System;
using System.IO;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace com.ZensaRo.DoJaBuilder2
{
	/// <summary>
	/// Summary description for DirectorySelectDialog.
	/// </summary>
	public class DirectorySelectDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TreeView dirTreeView;
		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.TextBox dirTextBox;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label pathLabel;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private string selectedPath = "";


		/// <summary>
		/// The setter seeds the initial selection on load. The getter returns the path of the node
		/// selected last, which stays after the dialog has closed: under Mono the tree lets go of
		/// its selection when its window is destroyed.
		/// </summary>
		public string SelectedPath
		{
			set{this.selectedPath = value;}
			get{return this.selectedPath;}
		}


		public DirectorySelectDialog()
		{
			InitializeComponent();

			// FullPath joins the nodes with the system's separator, so that it is a real path on
			// Linux too, where the one drive "/" then shows as an empty root.
			this.dirTreeView.PathSeparator = Path.DirectorySeparatorChar.ToString();
			this.CreateTreeNodes();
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
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DirectorySelectDialog));
			this.dirTreeView = new System.Windows.Forms.TreeView();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.dirTextBox = new System.Windows.Forms.TextBox();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.pathLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// dirTreeView
			// 
			this.dirTreeView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.dirTreeView.ImageIndex = 1;
			this.dirTreeView.ImageList = this.imageList;
			this.dirTreeView.Name = "dirTreeView";
			this.dirTreeView.SelectedImageIndex = 2;
			this.dirTreeView.Size = new System.Drawing.Size(352, 256);
			this.dirTreeView.TabIndex = 0;
			this.dirTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.TreeAfterSelect);
			this.dirTreeView.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.TreeBeforeExpand);
			// 
			// imageList
			// 
			this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.imageList.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// dirTextBox
			// 
			this.dirTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.dirTextBox.Location = new System.Drawing.Point(72, 294);
			this.dirTextBox.Name = "dirTextBox";
			this.dirTextBox.Size = new System.Drawing.Size(272, 19);
			this.dirTextBox.TabIndex = 1;
			this.dirTextBox.Text = "";
			// 
			// okButton
			// 
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(160, 328);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(88, 24);
			this.okButton.TabIndex = 3;
			this.okButton.Text = "確認(&O)";
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(256, 328);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(88, 24);
			this.cancelButton.TabIndex = 4;
			this.cancelButton.Text = "キャンセル(&C)";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 296);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(64, 16);
			this.label1.TabIndex = 5;
			this.label1.Text = "ディレクトリ:";
			// 
			// label2
			// 
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label2.Location = new System.Drawing.Point(8, 264);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(56, 16);
			this.label2.TabIndex = 6;
			this.label2.Text = "パス:";
			// 
			// pathLabel
			// 
			this.pathLabel.Location = new System.Drawing.Point(72, 264);
			this.pathLabel.Name = "pathLabel";
			this.pathLabel.Size = new System.Drawing.Size(272, 24);
			this.pathLabel.TabIndex = 7;
			// 
			// DirectorySelectDialog
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(352, 357);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.pathLabel,
				this.label2,
				this.label1,
				this.cancelButton,
				this.okButton,
				this.dirTextBox,
				this.dirTreeView});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DirectorySelectDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ディレクトリ選択";
			this.Load += new System.EventHandler(this.DirectorySelectDialog_Load);
			this.ResumeLayout(false);

		}
		#endregion



		/// <summary>
		/// Drive roots lose their separator, so "C:\" is shown as "C:" and FullPath then joins
		/// children as "C:\Work". A drive that is not ready throws IOException and is skipped.
		/// </summary>
		private void CreateTreeNodes()
		{
			// Get a local drive list.
			string[] drives = Directory.GetLogicalDrives();

			for(int i = 0; i < drives.Length; i++){
				DirectoryInfo dirInfo = new DirectoryInfo(drives[i]);

				try{
					// Reading the attributes of a drive that is not ready throws as well.
					if(dirInfo.Attributes != FileAttributes.ReadOnly){
						DirectoryNode driveNode = 
							new DirectoryNode(drives[i].Replace(dirTreeView.PathSeparator, ""));
						driveNode.ImageIndex = 0;
						driveNode.SelectedImageIndex = 0;

						this.AddSubDirectoryNodes(driveNode, drives[i]);
						dirTreeView.Nodes.Add(driveNode);
					}
				}
				catch(IOException){
					// If the drive is not ready to read...
				}
			}
		}

		/// <summary>
		/// Only folders whose attributes are exactly Directory, or Directory plus ReadOnly, are
		/// added. Any other flag, such as Hidden or System, excludes a folder. A folder that the
		/// user may not read gets no sub-directories.
		/// </summary>
		private void AddSubDirectoryNodes(DirectoryNode rootNode, string path)
		{
			DirectoryInfo dirInfo = new DirectoryInfo(path);
			
			// Gets a sub-directory list.
			DirectoryInfo[] subDir;
			try{
				subDir = dirInfo.GetDirectories();
			}
			catch(UnauthorizedAccessException){
				return;
			}

			int arrayLength = subDir.Length;
			for(int i = 0; i < arrayLength; i++){
				if(subDir[i].Attributes == FileAttributes.Directory || 
					subDir[i].Attributes == (FileAttributes.Directory | FileAttributes.ReadOnly)){
					DirectoryNode node = new DirectoryNode(subDir[i].Name);
					rootNode.Nodes.Add(node);
				}
			}
		}

		/// <summary>
		/// Subfolders are loaded one level ahead of what is visible, so collapsed nodes still show
		/// an expand mark.
		/// </summary>
		private void TreeBeforeExpand(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			DirectoryNode node = (DirectoryNode)e.Node;

			// Check if node's sub-directories were added.
			if(node.IsSubDirectoriesAdded == false){
				// If not...

				// Add sub-directories to the childnodes (one more level deep).
				foreach(DirectoryNode subNode in node.Nodes){
					this.AddSubDirectoryNodes(subNode, subNode.FullPath);
				}

				// Set node to having sub-directories added.
				node.IsSubDirectoriesAdded = true;
			}
		}

		private void TreeAfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			if(e.Node.Parent != null){
				this.pathLabel.Text = e.Node.Parent.FullPath;
			}
			else{
				this.pathLabel.Text = "";
			}
			this.dirTextBox.Text = e.Node.Text;
			this.selectedPath = e.Node.FullPath;

		}

		private void DirectorySelectDialog_Load(object sender, System.EventArgs e)
		{
			if(this.selectedPath.Length > 0){
				// "C:\Work\Src" splits into "C:", "Work" and "Src", matching node texts that have
				// no separator.
				string[] paths = this.selectedPath.Split(dirTreeView.PathSeparator.ToCharArray());

				IEnumerator ienum = dirTreeView.Nodes.GetEnumerator();
				// Each component is searched only among the children of the previous match. Once a
				// component has no match, the enumerator is exhausted and later components select
				// nothing.
				for(int i = 0;i < paths.Length; i++){
					while(ienum.MoveNext()){
						DirectoryNode curDirNode = (DirectoryNode)ienum.Current;
						// If path is current...
						if(curDirNode.Text.Equals(paths[i])){
							// Select current node.
							dirTreeView.SelectedNode = curDirNode;
							// Check current node's sub directories.
							ienum = curDirNode.Nodes.GetEnumerator();

							// Expanding raises BeforeExpand, which loads the level needed for the
							// next component's children.
							curDirNode.Expand();
							break;
						}
					}
				}
			}
		}
	}

}
