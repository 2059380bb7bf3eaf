/*
 * Builds a block's processed text by joining its children's output. Before each child is rendered,
 * its IsAcceptable is set so that within an if/elif/else chain only the first branch whose
 * condition holds is accepted.
 */
using System;
using System.Text;

namespace com.ZensaRo.PP4J
{
	internal class Source:LineBase
	{
		internal override string GetProcessedText()
		{
			StringBuilder stringBuffer = new StringBuilder();
			// Becomes true once a branch of the current chain is accepted. Each IfLine overwrites
			// it with its own result, which starts a new chain.
			bool preLineAcceptable = false;
			for(int i=childList.Count, j=0; j<i; j++)
			{
				if(this[j] is ElifLine)
				{
					ElifLine elifLine = (ElifLine) this[j];
					if(preLineAcceptable)
					{
						elifLine.IsAcceptable = false;
					} else {
						preLineAcceptable = elifLine.AcceptableCheck();
						elifLine.IsAcceptable = preLineAcceptable;
					}
					stringBuffer.Append(this[j].GetProcessedText());
				} else if(this[j] is ElseLine)
				{
					ElseLine el = (ElseLine) this[j];
					// If no earlier branch held, the ElseLine keeps the IsAcceptable it already
					// has.
					if(preLineAcceptable) el.IsAcceptable = false;
					stringBuffer.Append(this[j].GetProcessedText());
				} else if(this[j] is IfLine)
				{
					IfLine ifLine = (IfLine) this[j];
					preLineAcceptable = ifLine.AcceptableCheck();
					ifLine.IsAcceptable = preLineAcceptable;
					stringBuffer.Append(this[j].GetProcessedText());
				} else {
					// Lines that are not conditionals inherit this block's own acceptance.
					this[j].IsAcceptable = isAcceptable;
					stringBuffer.Append(this[j].GetProcessedText());
				}
			}
			return stringBuffer.ToString();
		}

		internal override void  SyntaxCheck(int lineNo)
		{
		}
	}
}
