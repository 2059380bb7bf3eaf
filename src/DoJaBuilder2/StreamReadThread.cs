/*
 * Passes each line of a StreamReader to an IReadStreamThreadParent, so both properties must be set
 * before DoStreamRead is called.
 */
using System;
using System.IO;

namespace com.ZensaRo.DoJaBuilder2
{
	public class StreamReadThread
	{
		public IReadStreamThreadParent ReadStreamThreadParent
		{
			get
			{
				return parent;
			}
			set
			{
				parent = value;
			}
		}
		public StreamReader Reader
		{
			get
			{
				return reader;
			}
			set
			{
				reader = value;
			}
		}
		
		private IReadStreamThreadParent parent;
		private StreamReader reader;
		
		public StreamReadThread()
		{
		}
		
		public void  DoStreamRead()
		{
			try
			{
				String inputLine;
				// ReadLine strips the line terminator, so Environment.NewLine is added back; null
				// means the stream has ended.
				while ((inputLine = reader.ReadLine()) != null)
				{
					parent.Append4ReadString(inputLine + Environment.NewLine);
				}
			}
			catch (Exception)
			{
				// Any exception from reading or from the callback ends the loop without reporting
				// it.
				return ;
			}
		}
	}
}
