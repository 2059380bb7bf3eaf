using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace com.ZensaRo.DoJaBuilder2
{
	/// <summary>
	/// The build's progress dialog. The build thread sets Message, ProcessValue and closes it;
	/// updateTimer shows them on the dialog's own thread.
	/// </summary>
	public class ProcessDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label messageLabel;
		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Timer updateTimer;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private string message = "";
		private int processValue = 0;
		private bool isCancel = false;
		private bool isCloseRequested = false;


		public string Message
		{
			get{return message;}
			set{message = value;}
		}

		/// <summary>
		/// 0 to 100.
		/// </summary>
		public int ProcessValue
		{
			get{return processValue;}
			set{processValue = value;}
		}

		/// <summary>
		/// Set by the cancel button. The build thread checks it between its steps.
		/// </summary>
		public bool IsCancel
		{
			get{return isCancel;}
			set{isCancel = value;}
		}


		public ProcessDialog()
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
			this.components = new System.ComponentModel.Container();
			this.messageLabel = new System.Windows.Forms.Label();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.cancelButton = new System.Windows.Forms.Button();
			this.updateTimer = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// messageLabel
			// 
			this.messageLabel.Location = new System.Drawing.Point(8, 8);
			this.messageLabel.Name = "messageLabel";
			this.messageLabel.Size = new System.Drawing.Size(280, 16);
			this.messageLabel.TabIndex = 0;
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(8, 32);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(280, 16);
			this.progressBar.TabIndex = 1;
			// 
			// cancelButton
			// 
			this.cancelButton.Location = new System.Drawing.Point(200, 56);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(88, 24);
			this.cancelButton.TabIndex = 2;
			this.cancelButton.Text = "キャンセル(&C)";
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// updateTimer
			// 
			this.updateTimer.Interval = 100;
			this.updateTimer.Tick += new System.EventHandler(this.updateTimer_Tick);
			// 
			// ProcessDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(296, 100);
			this.ControlBox = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.cancelButton,
				this.progressBar,
				this.messageLabel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "ProcessDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ビルド";
			this.VisibleChanged += new System.EventHandler(this.ProcessDialog_VisibleChanged);
			this.ResumeLayout(false);

		}
		#endregion


		/// <summary>
		/// Called from the build thread. The dialog closes on the next tick, also when the request
		/// comes before ShowDialog has shown it.
		/// </summary>
		public new void Close()
		{
			isCloseRequested = true;
		}

		private void ProcessDialog_VisibleChanged(object sender, System.EventArgs e)
		{
			this.cancelButton.Enabled = true;
			this.updateTimer.Enabled = this.Visible;
			if(!this.Visible){
				isCloseRequested = false;
			}
		}

		/// <summary>
		/// Closing is tried again on every tick until the dialog is hidden: while the build's error
		/// message is open over it, Close does nothing under Mono.
		/// </summary>
		private void updateTimer_Tick(object sender, System.EventArgs e)
		{
			this.messageLabel.Text = message;
			this.progressBar.Value = processValue;
			if(isCloseRequested){
				base.Close();
			}
		}

		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			isCancel = true;
			this.cancelButton.Enabled = false;
		}
	}
}
