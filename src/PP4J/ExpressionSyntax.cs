using System;
using System.Collections;

namespace com.ZensaRo.PP4J
{
	/// <summary>
	/// A condition or a parenthesized group: operands and operators in the order they were read.
	/// </summary>
	internal class ExpressionSyntax:SyntaxBase
	{
		private ArrayList childList = new ArrayList();

		private ExpressionSyntax parent = null;

		// Index of the next child to evaluate.
		private int pos = 0;


		internal ExpressionSyntax Parent
		{
			get{return parent;}
			set{parent = value;}
		}

		internal SyntaxBase this[int index]
		{
			get{return (SyntaxBase)childList[index];}
		}

		internal int ChildCount
		{
			get{return childList.Count;}
		}

		internal override ArrayList DefineList
		{
			set{
				defineList = value;

				for(int i = 0; i < childList.Count; i++){
					this[i].DefineList = value;
				}
			}
		}


		internal void Add(SyntaxBase child)
		{
			childList.Add(child);
		}


		/// <summary>
		/// Java's precedence: "!" first, then "==" and "!=", then "&&", then "||".
		/// </summary>
		internal override bool DoEstimate()
		{
			pos = 0;
			bool result = EstimateOr();
			if(pos < childList.Count){
				throw new InvalidSyntaxException("構文が不正です");
			}
			return result;
		}

		private bool EstimateOr()
		{
			bool result = EstimateAnd();
			while(IsOperator("||")){
				pos++;
				// Both sides are evaluated, so a malformed right side is reported either way.
				bool right = EstimateAnd();
				result = result || right;
			}
			return result;
		}

		private bool EstimateAnd()
		{
			bool result = EstimateEquality();
			while(IsOperator("&&")){
				pos++;
				bool right = EstimateEquality();
				result = result && right;
			}
			return result;
		}

		private bool EstimateEquality()
		{
			bool result = EstimateOperand();
			while(IsOperator("==") || IsOperator("!=")){
				bool isEqual = IsOperator("==");
				pos++;
				result = ((result == EstimateOperand()) == isEqual);
			}
			return result;
		}

		private bool EstimateOperand()
		{
			if(pos >= childList.Count){
				throw new InvalidSyntaxException("構文が終了していません");
			}
			SyntaxBase cur = this[pos++];
			if(IsNot(cur)){
				return !EstimateOperand();
			}
			return cur.DoEstimate();
		}

		private bool IsOperator(string op)
		{
			return (pos < childList.Count && this[pos] is OperatorSyntax && op.Equals(this[pos].Text));
		}

		/// <summary>
		/// "!" negates the operand after it: a symbol in the same expression ("!A"), or the group
		/// that follows the "!" expression, since the parser closes that expression at "!(".
		/// </summary>
		private static bool IsNot(SyntaxBase syntax)
		{
			ExpressionSyntax exp = syntax as ExpressionSyntax;
			if(exp != null){
				return (exp.ChildCount == 1 && exp[0] is OperatorSyntax && "!".Equals(exp[0].Text));
			}
			return (syntax is OperatorSyntax && "!".Equals(syntax.Text));
		}
	}
}
