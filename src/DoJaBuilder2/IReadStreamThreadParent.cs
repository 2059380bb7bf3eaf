/*
 * Callback contract for a receiver of text read from a stream.
 */
namespace com.ZensaRo.DoJaBuilder2
{
	public interface IReadStreamThreadParent
	{
		void Append4ReadString(string text);
	}
}
