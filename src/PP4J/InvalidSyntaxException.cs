using System;

namespace com.ZensaRo.PP4J
{
	/// <summary>
	/// A directive that cannot be processed. The message ends with " : Line N" where the line is known.
	/// </summary>
	public class InvalidSyntaxException:Exception
	{
		public InvalidSyntaxException(string message):base(message)
		{
		}
	}
}
