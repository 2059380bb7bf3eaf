using System;

namespace com.ZensaRo.PP4J
{
	internal class OperatorSyntax:SyntaxBase
	{
		/// <summary>
		/// An operator has no value of its own. ExpressionSyntax applies it, so reaching it where
		/// an operand belongs means the condition is malformed.
		/// </summary>
		internal override bool DoEstimate()
		{
			throw new InvalidSyntaxException("構文が不正です");
		}
	}
}
