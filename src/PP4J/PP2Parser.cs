using System;
using System.Text;
using System.Collections;
using System.Text.RegularExpressions;

namespace com.ZensaRo.PP4J
{
	/// <summary>
	/// A node in the directive tree. The DefineList, DefineReplaceHash and IsAcceptable setters
	/// push their value to every descendant, so set them after all children are added.
	/// </summary>
	abstract internal class LineBase
	{
		protected ArrayList childList = new ArrayList();

		protected LineBase parent = null;
		protected string text = null;

		protected ArrayList defineList = null;

		protected bool isAcceptable = true;

		protected Hashtable defineReplaceHash = null;


		internal LineBase ParentLine
		{
			get{return parent;}
			set{parent = value;}
		}

		internal ArrayList DefineList
		{
			set{
				defineList = value;

				int listSize = childList.Count;
				for(int i = 0; i < listSize; i++){
					this[i].DefineList = value;
				}
			}
		}

		internal Hashtable DefineReplaceHash
		{
			set{
				defineReplaceHash = value;

				int listSize = childList.Count;
				for(int i = 0; i < listSize; i++){
					this[i].DefineReplaceHash = value;
				}
			}
		}

		internal string Text
		{
			set{text = value;}
		}

		internal LineBase this[int index]
		{
			get{return (LineBase)childList[index];}
		}

		internal int ChildCount
		{
			get{return childList.Count;}
		}

		internal bool IsAcceptable
		{
			get{return isAcceptable;}
			set{
				isAcceptable = value;

				for(int i = 0; i < childList.Count; i++){
					this[i].IsAcceptable = value;
				}
			}
		}


		internal void AddChildLine(LineBase child)
		{
			childList.Add(child);
		}


		internal abstract string GetProcessedText();
		internal abstract void SyntaxCheck(int lineNo);

		/// <summary>
		/// Replaces symbol in text only where it stands as a whole Java name, not inside a longer one.
		/// </summary>
		protected static string ReplaceSymbol(string text, string symbol, string val)
		{
			return Regex.Replace(text, @"(?<![\w$])" + Regex.Escape(symbol) + @"(?![\w$])", val.Replace("$", "$$"));
		}

	}

	internal class IfLine : LineBase
	{
		protected static readonly string KEYWORD = "#if";

		private ExpressionSyntax rootExpression;


		internal override string GetProcessedText()
		{
			// The directive line itself is always kept, but turned into a comment.
			StringBuilder result = 
				new StringBuilder(PP4J.COMMENT_ST + this.text + PP4J.NEW_LINE_ST);

			int size = childList.Count;
			// If parent line is acceptable...
			if(isAcceptable){
				// Child line acceptable flag.
				bool childIsAcceptable = false;

				for(int i = 0; i < size; i++){
					// If ChildLine class is ElifLine...
					if(childList[i] is ElifLine){
						ElifLine curLine = (ElifLine)childList[i];

						// If #elif statement is not come off.
						if(!childIsAcceptable){
							// check acceptable where Line class is ElifLine.
							childIsAcceptable = curLine.AcceptableCheck();
							curLine.IsAcceptable = childIsAcceptable;
						}
						else{
							// Once an earlier branch was accepted, later elif branches are off.
							curLine.IsAcceptable = false;
						}

						result.Append(this[i].GetProcessedText());
					}
					// If ChildLine class is ElseLine...
					else if(childList[i] is ElseLine){
						ElseLine curLine = (ElseLine)childList[i];

						// If #else statement is not come off.
						if(childIsAcceptable){
							// #else is disabled once an earlier branch was accepted. Otherwise it
							// keeps the flag it already has.
							curLine.IsAcceptable = false;
						}

						result.Append(this[i].GetProcessedText());
					}
					// If ChildLine class is IfLine...
					else if(childList[i] is IfLine){
						// check acceptable where Line class is IfLine.
						IfLine curLine = (IfLine)childList[i];
						childIsAcceptable = curLine.AcceptableCheck();
						curLine.IsAcceptable = childIsAcceptable;

						result.Append(this[i].GetProcessedText());
					}
					else{
						// Ordinary lines inside the block take this block's flag.
						this[i].IsAcceptable = isAcceptable;
						result.Append(this[i].GetProcessedText());
					}
				}
			}
			// If parent line is not acceptable...
			else{
				// When this block is rejected, every descendant is disabled without evaluating any
				// condition.
				for(int i = 0; i < size; i++){
					this[i].IsAcceptable = isAcceptable;
					result.Append(this[i].GetProcessedText());
				}
			}

			return result.ToString();
		}


		internal bool AcceptableCheck()
		{
			rootExpression.DefineList = defineList;
			// The result is also stored as this line's own flag.
			isAcceptable = rootExpression.DoEstimate();

			return isAcceptable;
		}


		internal override void SyntaxCheck(int lineNo)
		{
			try{
				SyntaxCheck(KEYWORD, lineNo);
			}
			catch(Exception ex){
				throw ex;
			}
		}

		/// <summary>
		/// The keyword parameter lets ElifLine reuse this check with "#elif". defineList and
		/// defineReplaceHash must be set before calling.
		/// </summary>
		internal void SyntaxCheck(string keyword, int lineNo)
		{
			int i;
			string symbol;
			for(i = 0; i < defineList.Count; i++){
				symbol = defineList[i].ToString();
				if(defineReplaceHash.ContainsKey(symbol)){
					string val = defineReplaceHash[symbol].ToString();
					// The line starts with its keyword, which stays as it is even where a symbol
					// has the same name, such as "elif".
					text = keyword + ReplaceSymbol(text.Substring(keyword.Length), symbol, val);
				}
			}

			int keywordNum = text.IndexOf(keyword);
			string content = text.Substring(
				(keywordNum + keyword.Length), 
				text.Length - (keywordNum + keyword.Length)).Trim();

			// Operators must be separated by whitespace. For example, "A&&B" stays one token and
			// fails the character check on '&'.
			string[] splitSt = content.Split(new Char[]{' ', '\t'});
			bool operatorOverlap = false;
			rootExpression = new ExpressionSyntax();
			ExpressionSyntax curExp = rootExpression;
			bool hasNotFlag = false;

			// Symbol name syntax check.
			for(i = 0; i < splitSt.Length; i++){
				switch(splitSt[i]){
					case "==":
						if(operatorOverlap){
							throw new InvalidSyntaxException(
								"演算子が重なっています : Line " + lineNo);
						}
						else{
							// Two operators in a row throw. The flag is cleared by the next
							// operand token.
							operatorOverlap = true;
							OperatorSyntax opExp = new OperatorSyntax();
							opExp.Text = "==";
							curExp.Add(opExp);
							break;
						}
					case "!=":
						if(operatorOverlap){
							throw new InvalidSyntaxException(
								"演算子が重なっています : Line " + lineNo);
						}
						else{
							operatorOverlap = true;
							OperatorSyntax opExp = new OperatorSyntax();
							opExp.Text = "!=";
							curExp.Add(opExp);
							break;
						}
					case "&&":
						if(operatorOverlap){
							throw new InvalidSyntaxException(
								"演算子が重なっています : Line " + lineNo);
						}
						else{
							operatorOverlap = true;
							OperatorSyntax opExp = new OperatorSyntax();
							opExp.Text = "&&";
							curExp.Add(opExp);
							break;
						}
					case "||":
						if(operatorOverlap){
							throw new InvalidSyntaxException(
								"演算子が重なっています : Line " + lineNo);
						}
						else{
							operatorOverlap = true;
							OperatorSyntax opExp = new OperatorSyntax();
							opExp.Text = "||";
							curExp.Add(opExp);
							break;
						}
					default:
						try{
							Decimal.Parse(splitSt[i]);
							throw new InvalidSyntaxException("構文が不正です : Line " + lineNo);
						}
						catch{}

						operatorOverlap = false;
						int symbolStartIndex = -1;
						bool isFirstChar = true;
						char[] cArray = splitSt[i].ToCharArray();
						for(int j = 0; j < splitSt[i].Length; j++){
							// If character for a symbol does not start from '!' or parenthesis :
							if((cArray[j] >= '0' && cArray[j] <= '9')||
								(cArray[j] >= 'A' && cArray[j] <= 'Z')||
								(cArray[j] >= 'a' && cArray[j] <= 'z')||
								cArray[j] == '!' || 
								cArray[j] == '_' || 
								cArray[j] == '(' || 
								cArray[j] == ')'){
							}
								// If not :
							else{
								throw new InvalidSyntaxException(
									"シンボルに使用できない文字が含まれています : Line " + lineNo);
							}

							// '!' opens a nested expression that holds the "!" operator.
							// hasNotFlag makes the next symbol or group close that expression back
							// to its parent.
							switch(splitSt[i].Substring(j, 1)){
								case "!":
									// If previous character isn't parenthesis...
									if(!isFirstChar){
										throw new InvalidSyntaxException(
											"構文が不正です : Line " + lineNo);
									}

									ExpressionSyntax notExp = new ExpressionSyntax();
									notExp.Parent = curExp;
									curExp.Add(notExp);
									curExp = notExp;

									OperatorSyntax opExp = new OperatorSyntax();
									opExp.Text = "!";
									curExp.Add(opExp);

									symbolStartIndex = -1;
									isFirstChar = false;
									hasNotFlag = true;

									break;
								case "(":
									// If previous character is not parenthesis...
									if(symbolStartIndex > -1){
										throw new InvalidSyntaxException(
											"構文が不正です : Line " + lineNo);
									}

									// If !() syntax...
									if(hasNotFlag){
										// For "!(", the not-expression is closed before the group
										// opens, so the group becomes its sibling.
										curExp = curExp.Parent;
										hasNotFlag = false;
									}

									ExpressionSyntax newExp = new ExpressionSyntax();
									newExp.Parent = curExp;
									curExp.Add(newExp);
									curExp = newExp;

									symbolStartIndex = -1;
									isFirstChar = true;

									break;
								case ")":
									// If previous character is not parenthesis...
									if(curExp.Parent == null){
										throw new InvalidSyntaxException(
											"かっこが閉じていません : Line " + lineNo);
									}

									// A symbol that directly precedes ')' in the same token is
									// added first, then the group is left.
									if(symbolStartIndex > -1){
										AddSymbol(curExp, splitSt[i].Substring(
											symbolStartIndex, (j - symbolStartIndex)));

										// If !() syntax...
										if(hasNotFlag){
											curExp = curExp.Parent;
											hasNotFlag = false;
										}
									}
									curExp = curExp.Parent;

									symbolStartIndex = -1;
									isFirstChar = false;

									break;
								default:
									// If character for symbol is not set yet : 
									if(symbolStartIndex < 0){
										// Current one can't be the first character because it's numerical.
										if(cArray[j] >= '0' && cArray[j] <= '9'){
											throw new InvalidSyntaxException(
												"シンボルの先頭に数字を使うことはできません : Line " + lineNo);
										}
										symbolStartIndex = j;
									}
									isFirstChar = false;
									break;
							}
						}

						// A token that ends in a symbol adds that symbol here.
						if(symbolStartIndex > -1){
							AddSymbol(curExp, splitSt[i].Substring(
								symbolStartIndex, (splitSt[i].Length - symbolStartIndex)));

							// If !() syntax...
							if(hasNotFlag){
								curExp = curExp.Parent;
								hasNotFlag = false;
							}
						}

						break;
				}
			}
			// Every opened group must be closed before the line ends.
			if(curExp != rootExpression){
				throw new InvalidSyntaxException("構文が終了していません : Line " + lineNo);
			}
			// An expression must not be empty or end with an operator, as in "A ==".
			if(rootExpression.ChildCount == 0 || rootExpression[(rootExpression.ChildCount - 1)] is OperatorSyntax){
				throw new InvalidSyntaxException("構文が終了していません : Line " + lineNo);
			}
		} 

		private void AddSymbol(ExpressionSyntax curExp, string text)
		{
			SymbolSyntax sSyntax = new SymbolSyntax();
			sSyntax.Text = text;
			curExp.Add(sSyntax);	
		}

	}

	internal class ElifLine : IfLine
	{
		/// <summary>
		/// new hides the base keyword, so this class's SyntaxCheck passes "#elif".
		/// </summary>
		protected static new readonly string KEYWORD = "#elif";


		internal override void SyntaxCheck(int lineNo)
		{
			try{
				SyntaxCheck(KEYWORD, lineNo);
			}
			catch(Exception ex){
				throw ex;
			}
		}
	}

	/// <summary>
	/// #else has no condition, so there is nothing to check. Its flag is set by the parent IfLine.
	/// </summary>
	internal class ElseLine : IfLine
	{
		protected static new readonly string KEYWORD = "#else";


		internal override void SyntaxCheck(int lineNo)
		{
			// Do nothing.
		}
	}

	internal class EndifLine : LineBase
	{
		private static readonly string KEYWORD = "#endif";


		/// <summary>
		/// An #endif line is only echoed back as a comment.
		/// </summary>
		internal override string GetProcessedText()
		{
			return (PP4J.COMMENT_ST + text + PP4J.NEW_LINE_ST);
		}


		internal override void SyntaxCheck(int lineNo)
		{
			// Do nothing.
		}
	}

	/// <summary>
	/// A #define line is only echoed back as a comment. PP4J collects the symbol as it reads the
	/// line.
	/// </summary>
	internal class DefineLine : LineBase
	{
		internal override string GetProcessedText()
		{
			return (PP4J.COMMENT_ST + text + PP4J.NEW_LINE_ST);
		}


		internal override void SyntaxCheck(int lineNo)
		{
			// Do nothing.
		}
	}
}
