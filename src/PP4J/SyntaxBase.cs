using System;
using System.Collections;

namespace com.ZensaRo.PP4J
{
	/// <summary>
	/// A node of an #if or #elif condition: a symbol, an operator or a group.
	/// </summary>
	abstract internal class SyntaxBase
	{
		protected string text = null;

		protected ArrayList defineList = null;


		internal string Text
		{
			get{return text;}
			set{text = value;}
		}

		internal virtual ArrayList DefineList
		{
			set{defineList = value;}
		}


		internal abstract bool DoEstimate();
	}
}
