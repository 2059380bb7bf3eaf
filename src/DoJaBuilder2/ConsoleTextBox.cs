using System;
using System.Windows.Forms;

namespace com.ZensaRo.DoJaBuilder2
{
	/// <summary>
	/// MainForm's console. The build and emulator threads append to it; under Mono a RichTextBox
	/// that scrolls from another thread can wait forever on its window's thread, so AppendText is
	/// carried out on that thread. Under Mono SelectAll selects nothing once AppendText has added
	/// text that ends with a line break, so it selects the whole text by its length instead.
	/// </summary>
	public class ConsoleTextBox : System.Windows.Forms.RichTextBox
	{
		public new void AppendText(string text)
		{
			if(this.InvokeRequired){
				this.Invoke(new MethodInvoker(delegate{base.AppendText(text);}));
			}
			else{
				base.AppendText(text);
			}
		}

		public new void SelectAll()
		{
			this.Select(0, this.TextLength);
		}
	}
}
