/*
 * Evaluates a symbol: the literals true and false stand for themselves, and any other symbol is
 * true only if defineList contains it.
 */
using System;

namespace com.ZensaRo.PP4J
{
	internal class SymbolSyntax:SyntaxBase
	{
		internal override bool DoEstimate()
		{
			if (text.Equals("true"))
				return true;
			else if (text.Equals("false"))
				return false;
			else
				return defineList.Contains(text);
		}
	}
}
