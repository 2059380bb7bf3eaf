using System;
using System.Collections;
using System.IO;
using System.Text;

namespace com.ZensaRo.PP4J
{
	/// <summary>
	/// Preprocessor for Java sources: #define, #if, #elif, #else and #endif.
	/// </summary>
	public class PP4J
	{
		public static readonly string COMMENT_ST = "//";
		public static readonly string NEW_LINE_ST = Environment.NewLine;

		private bool isUseCommentSyntax = false;

		private Source source = new Source();


		/// <summary>
		/// When set, directives stand in the source as "//#if ..." so that the unprocessed source
		/// compiles too.
		/// </summary>
		public bool IsUseCommentSyntax
		{
			get{return isUseCommentSyntax;}
			set{isUseCommentSyntax = value;}
		}


		/// <summary>
		/// Reads the source into a tree under a Source root. An #if, #elif or #else line holds the
		/// lines up to the next directive of its chain; #elif, #else and #endif stand beside their
		/// #if. A line that fails its check is left out, so on a syntax error the tree keeps what
		/// was read before it and DoWrite can still write that.
		/// </summary>
		public void DoParse(string path)
		{
			source = new Source();
			// A #define counts whichever block it stands in.
			ArrayList defineList = new ArrayList();
			Hashtable defineReplaceHash = new Hashtable();
			LineBase curLine = source;
			StreamReader reader = null;
			try{
				reader = new StreamReader(File.OpenRead(path), Encoding.Default);

				string line;
				int lineNo = 0;
				while((line = reader.ReadLine()) != null){
					lineNo++;
					string directive = GetDirective(line);
					string[] words = (directive == null) ? new string[]{""} : 
						directive.Split(new Char[]{' ', '\t'}, StringSplitOptions.RemoveEmptyEntries);

					LineBase newLine;
					switch(words[0]){
						case "#if":
							newLine = new IfLine();
							break;
						case "#elif":
							newLine = new ElifLine();
							break;
						case "#else":
							newLine = new ElseLine();
							break;
						case "#endif":
							newLine = new EndifLine();
							break;
						case "#define":
							if(words.Length < 2){
								throw new InvalidSyntaxException("シンボルが指定されていません : Line " + lineNo);
							}
							newLine = new DefineLine();
							break;
						default:
							newLine = new TextLine();
							directive = line;
							break;
					}
					newLine.Text = directive;
					// Every line shares one list and one table, which hold every #define of the
					// file by the time the lines are written.
					newLine.DefineList = defineList;
					newLine.DefineReplaceHash = defineReplaceHash;
					newLine.SyntaxCheck(lineNo);
					// A condition that passes the check but cannot be evaluated, such as "A B", is
					// refused here with its line number.
					if(newLine is IfLine && !(newLine is ElseLine)){
						try{
							((IfLine)newLine).AcceptableCheck();
						}
						catch(InvalidSyntaxException ex){
							throw new InvalidSyntaxException(ex.Message + " : Line " + lineNo);
						}
					}

					// #elif, #else and #endif leave the block of the branch before them.
					if(newLine is ElifLine || newLine is ElseLine || newLine is EndifLine){
						if(curLine == source){
							throw new InvalidSyntaxException(
								words[0] + " に対応する #if がありません : Line " + lineNo);
						}
						curLine = curLine.ParentLine;
					}
					newLine.ParentLine = curLine;
					curLine.AddChildLine(newLine);
					if(newLine is IfLine){
						curLine = newLine;
					}

					if(newLine is DefineLine){
						string name = words[1];
						if(!defineList.Contains(name)){
							defineList.Add(name);
						}
						// "#define NAME VALUE": the rest of the line replaces NAME.
						string val = directive.Substring(
							directive.IndexOf(name, words[0].Length) + name.Length).Trim();
						if(val.Length > 0){
							defineReplaceHash[name] = val;
						}
					}
				}
				if(curLine != source){
					throw new InvalidSyntaxException("#endif がありません : Line " + lineNo);
				}
			}
			finally{
				if(reader != null){
					reader.Close();
				}
			}
		}

		/// <summary>
		/// Directive and #define lines come out as comments, and so do the lines of rejected
		/// branches.
		/// </summary>
		public void DoWrite(string path)
		{
			// GetBytes adds no byte order mark, which javac would refuse.
			File.WriteAllBytes(path, Encoding.Default.GetBytes(source.GetProcessedText()));
		}

		/// <summary>
		/// Returns the directive of a directive line, such as "#if A", or null for any other line.
		/// </summary>
		private string GetDirective(string line)
		{
			string st = line.Trim();
			if(isUseCommentSyntax){
				if(!st.StartsWith(COMMENT_ST + "#")){
					return null;
				}
				st = st.Substring(COMMENT_ST.Length);
			}
			return st.StartsWith("#") ? st : null;
		}
	}
}
