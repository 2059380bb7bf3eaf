/*
 * Renders one output line after symbol replacement, with PP4J.COMMENT_ST in front when the line is
 * not accepted.
 */
using System;

namespace com.ZensaRo.PP4J
{
	internal class TextLine:LineBase
	{
		internal override string GetProcessedText()
		{
			if (defineReplaceHash != null)
			{
				// Symbols are substituted in defineList order when defineReplaceHash has an entry
				// for them. The result overwrites the stored text.
				for (int i = 0; i < defineList.Count; i++)
				{
					String target = defineList[i].ToString();
					if (defineReplaceHash.ContainsKey(target))
					{
						String replace = defineReplaceHash[target].ToString();
						text = ReplaceSymbol(text, target, replace);
					}
				}
			}
			
			if (isAcceptable)
				return text + PP4J.NEW_LINE_ST;
			else
				return PP4J.COMMENT_ST + text + PP4J.NEW_LINE_ST;
		}

		internal override void  SyntaxCheck(int lineNo)
		{
		}
	}
}
