/*
 * Turns expression strings into float, int, string or bool results by handing them to
 * EquationNode, and provides the character-scanning helpers that EquationNode's splitting relies
 * on. Number parsing strips all whitespace first; string parsing keeps it. Boolean parsing finds
 * one comparison operator and splits there. It compares both sides as floats, or, for equality
 * tests with non-numeric sides, as substituted text.
 */
using UnityEngine;
using System;

/// <summary>
/// The comparison found by evaluateInequality: Greater_OR is &gt;=, Less_OR is &lt;=, and None
/// means no operator was found.
/// </summary>
enum EvalType
{
	Equals,
	Greater,
	Less,
	Greater_OR,
	Less_OR,
	NotEqual,
	None
}

public class VariableParser : MonoBehaviour {
	
	public static void parseTest()
	{
	}
	
	/// <summary>
	/// Removes every whitespace character first, so "1 + 2" and "1+2" build the same tree and give
	/// 3. getFloatValue is called twice, once for the log and once for the result.
	/// </summary>
	public static float parseToFloat(string variableString)
	{
		variableString = StripWhiteSpace(variableString);


		EquationNode equationN =  new EquationNode();
		
		equationN.setFromString(variableString);

		Debug.Log (equationN.getFloatValue());
		return equationN.getFloatValue();
	}
	
	public static int parseToInt(string variableString)
	{
		// Mathf.RoundToInt sends halves to the even neighbour: 2.5 gives 2 and 3.5 gives 4.
		return Mathf.RoundToInt(parseToFloat(variableString));
	}

	public static string parseToString(string variableString)
	{
		// Whitespace is kept, so the text comes back as written apart from substituted {name}
		// references.
		EquationNode equationN =  new EquationNode();
		return equationN.getStringValue(variableString);
	}

	public static bool parseToBool(string variableString)
	{
		return(evaluateInequality(variableString));
	}
	
	/// <summary>
	/// Tries the operators in a fixed order so that two-character ones win: "&gt;=" before "&gt;",
	/// and "==" before "=". Otherwise "a&gt;=b" would split at '&gt;' and leave "=b" on the right.
	/// An operator appearing more than once returns false at once, as with "1&lt;2&lt;3".
	/// </summary>
	public static bool evaluateInequality(string variableString)
	{
		EvalType evalType = EvalType.None;

		// None of the split patterns holds a regex metacharacter, so each matches literally.
		string[] stringArray = System.Text.RegularExpressions.Regex.Split(variableString, ">=");
		if (stringArray.Length > 2)
		{
			return false;
		}
		if (stringArray.Length == 2)
		{
			evalType = EvalType.Greater_OR;
		}
		
		if (evalType == EvalType.None)
		{
			stringArray = System.Text.RegularExpressions.Regex.Split(variableString, "<=");
			if (stringArray.Length > 2)
			{
				return false;
			}
			if (stringArray.Length == 2)
			{
				evalType = EvalType.Less_OR;
			}
		}
		
		if (evalType == EvalType.None)
		{
			stringArray = System.Text.RegularExpressions.Regex.Split(variableString, "!=");
			if (stringArray.Length > 2)
			{
				return false;
			}
			if (stringArray.Length == 2)
			{
				evalType = EvalType.NotEqual;
			}
		}
		
		if (evalType == EvalType.None)
		{
			stringArray = System.Text.RegularExpressions.Regex.Split(variableString, ">");
			if (stringArray.Length > 2)
			{
				return false;
			}
			if (stringArray.Length == 2)
			{
				evalType = EvalType.Greater;
			}
		}
		
		if (evalType == EvalType.None)
		{
			stringArray = System.Text.RegularExpressions.Regex.Split(variableString, "<");
			if (stringArray.Length > 2)
			{
				return false;
			}
			if (stringArray.Length == 2)
			{
				evalType = EvalType.Less;
			}
		}

		if (evalType == EvalType.None)
		{
			stringArray = System.Text.RegularExpressions.Regex.Split(variableString, "==");
			if (stringArray.Length > 2)
			{
				return false;
			}
			if (stringArray.Length == 2)
			{
				evalType = EvalType.Equals;
			}
		}
		
		if (evalType == EvalType.None)
		{
			stringArray = System.Text.RegularExpressions.Regex.Split(variableString, "=");
			if (stringArray.Length > 2)
			{
				return false;
			}
			if (stringArray.Length == 2)
			{
				evalType = EvalType.Equals;
			}
		}
		
		// With no comparison operator, the whole whitespace-stripped text is substituted and must
		// read "true", in any case, to give true.
		if (stringArray.Length != 2 || evalType ==EvalType.None)
		{
			EquationNode equationNode = new EquationNode();
			return equationNode.getBoolValue(StripWhiteSpace(variableString));
		}


		// Both sides are evaluated as floats, even for equality tests. A non-numeric side
		// evaluates to 0, so ordering tests against text compare with 0.
		EquationNode equationNode1 = new EquationNode();
		equationNode1.setFromString(StripWhiteSpace(stringArray[0]));
		
		EquationNode equationNode2 = new EquationNode();
		equationNode2.setFromString(StripWhiteSpace(stringArray[1]));

		float val1 = equationNode1.getFloatValue() ;

		float val2 = equationNode2.getFloatValue();

		EquationNode t_node1 = new EquationNode();
		// Validity decides below whether == and != compare numbers or text; ordering tests ignore
		// it.
		bool isValid1 = t_node1.checkIfValidFloat(StripWhiteSpace(stringArray[0]));

		Debug.Log(""+val1+": "+StripWhiteSpace(stringArray[0]));

		Debug.Log(""+val2+": "+StripWhiteSpace(stringArray[1]));

		EquationNode t_node2 = new EquationNode();
		bool isValid2 = t_node2.checkIfValidFloat(StripWhiteSpace(stringArray[1]));
		
		if (evalType == EvalType.Greater)
		{
			return (val1>val2);
		}

		if (evalType == EvalType.Less)
		{
			return (val1<val2);
		}

		if (evalType == EvalType.Greater_OR)
		{
			return (val1>=val2);
		}
		
		if (evalType == EvalType.Less_OR)
		{
			return (val1<=val2);
		}


		// Text comparison uses the sides after {name} substitution, with inner spaces kept and
		// only outer spaces trimmed.
		string string1 = StripWhiteSpace_outer(equationNode1.getStringValue(stringArray[0]));
		string string2 = StripWhiteSpace_outer(equationNode2.getStringValue(stringArray[1]));
		
		// Lowercasing only the words true and false makes "True = true" equal, while other text
		// stays case-sensitive.
		if(isABoolString(string1)) string1 = string1.ToLower();
		if(isABoolString(string2)) string2 = string2.ToLower();

		if (evalType == EvalType.Equals)
		{
			// When both sides are numeric, "3 = 3.0" is true here even though the texts differ.
			if(isValid1 && isValid2)
			{
				return (val1==val2);
			}
			return(string1==string2);
		}

		if (evalType == EvalType.NotEqual)
		{
			if(isValid1 && isValid2)
			{
				return (!(val1==val2));
			}
			return(string1!=string2);
		}
		
		return false;
	}

	/// <summary>
	/// A case-insensitive test for the words true and false, without trimming, so " true" does not
	/// match.
	/// </summary>
	public static bool isABoolString(string inString)
	{
		if(inString.ToLower() =="true" || inString.ToLower()=="false")
		{
			return true;
		}

		return false;
	}
	
	
	/// <summary>
	/// Trims only the space character from both ends; tabs and inner spaces stay. An all-space
	/// string becomes empty.
	/// </summary>
	public static string StripWhiteSpace_outer(string incoming)
	{
		while(incoming.Length>0 && incoming[0] == ' ')
		{
			incoming = incoming.Remove(0,1);
		}
		
		
		while(incoming.Length>0 && incoming[incoming.Length-1] == ' ')
		{
			incoming = incoming.Remove(incoming.Length-1,1);
		}
		
		return incoming;
	}
	
	public static string StripWhiteSpace(string incoming)
	{
		// Removes every whitespace character, inner ones too, so "1 2" becomes "12".
		return System.Text.RegularExpressions.Regex.Replace(incoming, @"\s+", string.Empty);
	}

	/// <summary>
	/// Returns the index of the first theChar at or after startingAt that lies outside parentheses,
	/// or -1 if there is none. Scanning forward, '(' lowers the depth and ')' raises it, and each
	/// index is tested before its own parenthesis updates the depth. With notPrecededByOperator, a
	/// match right after ^ * / + or - is skipped.
	/// </summary>
	public static int firstLocationOfChar(char theChar, string theString, bool notPrecededByOperator = false, bool mindParens = true, int startingAt =0)
	{
		int parensVal = 0;
		
		for(int i = startingAt;i<theString.Length;i++)
		{
			if(theString[i]==theChar && parensVal ==0) 
			{
				if(i == 0 || !notPrecededByOperator)
				{
					return i;
				}
				else
				{
					char preChar = theString[i-1];
					if(preChar !='^' && preChar !='*' && preChar !='/' && preChar !='+' && preChar !='-' )
					{
						return i;
					}
				} 
			}

			if(mindParens)
			{
				if(theString[i]=='(') parensVal-=1;
				if(theString[i]==')') parensVal+=1;
			}
		}
		
		return -1;
	}
	
	/// <summary>
	/// Works like firstLocationOfChar but scans from the end, so the depth rises at ')' and falls
	/// at '('. With notPrecededByOperator, "3--2" skips the '-' at 2 and returns 1, so
	/// setFromString evaluates it as 3-(0-2) = 5. An empty string gives -1.
	/// </summary>
	public static int lastLocationOfChar(char theChar, string theString, bool notPrecededByOperator = false, bool mindParens = true)
	{
		int parensVal = 0;
		
		for(int i = theString.Length-1;i>=0;i--)
		{
			if(theString[i]==theChar && parensVal ==0) 
			{
				if(i == 0 || !notPrecededByOperator)
				{
					return i;
				}
				else
				{
					char preChar = theString[i-1];
					if(preChar !='^' && preChar !='*' && preChar !='/' && preChar !='+' && preChar !='-' )
					{
						return i;
					}
				} 
			}
			
			if(mindParens)
			{
				if(theString[i]=='(') parensVal-=1;
				if(theString[i]==')') parensVal+=1;
			}
	
		}

		return -1;
	}

	/// <summary>
	/// Compares the counts of '(' and ')' only, not their order. setFromString and
	/// checkIfValidFloat use it as a gate before splitting.
	/// </summary>
	public static bool parensMatch(string theString)
	{
		int parensVal = 0;
		
		for(int i = 0;i<theString.Length;i++)
		{

				if(theString[i]=='(') parensVal-=1;
				if(theString[i]==')') parensVal+=1;
	
		}
		
		return (parensVal==0);
	}


}
