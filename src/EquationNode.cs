/*
 * Parses an arithmetic expression string into a binary tree of EquationNode objects, evaluates
 * that tree as a float, and separately expands {name} variable references inside text.
 * setFromString looks for +, then -, *, / and ^ in that order, and splits at the rightmost
 * occurrence outside parentheses, recursing into both halves; a braced leaf becomes a variable and
 * outer parentheses become a grouping node. getFloatValue then walks the finished tree and reads
 * variables through VariableControl. checkIfValidFloat repeats the same splits but also rejects
 * missing operands. getStringValue and getBoolValue never use the tree; they rewrite the string
 * itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tells getFloatValue how to treat a node. Value and Variable are leaves. Parenthesis uses only
/// node1. The four arithmetic kinds and Power combine node1 (left) with node2 (right). Value is the
/// first member, so a fresh node counts as a number leaf.
/// </summary>
enum OperatorType
{
	Value,
	Variable,
	Add,
	Subtract,
	Multiply,
	Divide,
	Power,
	Parenthesis,
}
class EquationNode 
{
	public OperatorType operatorType;
	/// <summary>
	/// The exact text this node was built from; for a Variable it keeps its braces, which
	/// getFloatValue strips.
	/// </summary>
	public string myString;
	/// <summary>
	/// Left operand, or the inner expression for Parenthesis; null on leaves.
	/// </summary>
	public EquationNode node1;
	/// <summary>
	/// Right operand; set only by binary splits.
	/// </summary>
	public EquationNode node2;

	public EquationNode()
	{
	}

	/// <summary>
	/// Because each search takes the rightmost top-level match, chains associate to the left.
	/// "5-2-1" splits at index 3 into "5-2" and "1", giving (5-2)-1 = 2. Likewise "2^3^2" gives
	/// (2^3)^2 = 64.
	/// </summary>
	public void setFromString(string incoming)
	{
		myString = incoming;

		// With unbalanced parentheses the whole text becomes one Value leaf, and getFloatValue
		// then fails to parse it and yields 0.
		if(!VariableParser.parensMatch(myString))
		{
			operatorType = OperatorType.Value;
			return;
		}

		// The true argument skips a sign that directly follows another operator. In "2*-3" the '-'
		// is left for the right operand. The '-' at index 0 of "-3" is then a split with an empty
		// left side worth 0, giving 0-3.
		int s_ind = VariableParser.lastLocationOfChar('+',incoming,true,true);

		if(s_ind!=-1)
		{
			doSplitAt(s_ind,OperatorType.Add);
			return;
		}

		s_ind = VariableParser.lastLocationOfChar('-',incoming,true,true);

		if(s_ind!=-1)
		{
			doSplitAt(s_ind,OperatorType.Subtract);
			return;
		}

		// '*', '/' and '^' pass false, so any top-level occurrence splits, even one right after
		// another operator.
		s_ind = VariableParser.lastLocationOfChar('*',incoming,false,true);

		if(s_ind!=-1)
		{
			doSplitAt(s_ind,OperatorType.Multiply);
			return;
		}

		s_ind = VariableParser.lastLocationOfChar('/',incoming,false,true);

		if(s_ind!=-1)
		{
			doSplitAt(s_ind,OperatorType.Divide);
			return;
		}

		s_ind = VariableParser.lastLocationOfChar('^',incoming,false,true);

		if(s_ind!=-1)
		{
			doSplitAt(s_ind,OperatorType.Power);
			return;
		}
		
		// The operator searches do not treat braces as grouping, so a name holding an operator
		// character would already have been split above. The length test needs at least one
		// character between the braces.
		if(myString.Length>2 && myString[0]=='{' && myString[myString.Length-1]=='}')
		{
			operatorType= OperatorType.Variable;
			return;
		}
		
		// Reached only when every operator is nested inside parentheses. For example, "(1+2)"
		// becomes a Parenthesis node whose node1 holds "1+2".
		if(myString.Length>2 && myString[0]=='(' && myString[myString.Length-1]==')')
		{
			operatorType = OperatorType.Parenthesis;
			node1 = new EquationNode();
			node1.setFromString(myString.Substring(1,myString.Length-2));
			return;
		}
		
		// Anything else, the empty string included, is a number leaf left for getFloatValue to
		// parse.
		operatorType = OperatorType.Value;
	}

	/// <summary>
	/// Follows the same splits as setFromString and reports whether every leaf is a number or a
	/// Float or Int variable.
	/// </summary>
	public bool checkIfValidFloat(string incoming)
	{
		myString = incoming;
		
		if(!VariableParser.parensMatch(myString))
		{
			return false;
		}
		
		int s_ind = VariableParser.lastLocationOfChar('+',incoming,true);
		if(s_ind!=-1)
		{
			return doSplitCheck(s_ind,OperatorType.Add);
		}
		
		s_ind = VariableParser.lastLocationOfChar('-',incoming,true);
		if(s_ind!=-1)
		{
			return doSplitCheck(s_ind,OperatorType.Subtract);
		}
		
		s_ind = VariableParser.lastLocationOfChar('*',incoming);
		if(s_ind!=-1)
		{
			return doSplitCheck(s_ind,OperatorType.Multiply);
		}
		
		s_ind = VariableParser.lastLocationOfChar('/',incoming);
		if(s_ind!=-1)
		{
			return doSplitCheck(s_ind,OperatorType.Divide);
		}
		
		s_ind = VariableParser.lastLocationOfChar('^',incoming);
		if(s_ind!=-1)
		{
			return doSplitCheck(s_ind,OperatorType.Power);
		}
		
		if(myString.Length>2 && myString[0]=='{' && myString[myString.Length-1]=='}')
		{
			operatorType = OperatorType.Variable;
			if(VariableControl.getVariableAtom(myString).type ==VarType.Float || VariableControl.getVariableAtom(myString).type ==VarType.Int)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		
		if(myString.Length>2 && myString[0]=='(' && myString[myString.Length-1]==')')
		{
			operatorType = OperatorType.Parenthesis;
			node1 = new EquationNode();
			// A bracketed group is valid only if its inside is.
			return(node1.checkIfValidFloat(myString.Substring(1,myString.Length-2)));
		}
		
		operatorType = OperatorType.Value;

		// A Value leaf is valid only if float.TryParse accepts the whole text, so "" and "abc"
		// fail.
		float t_result = 0f;

		return float.TryParse(myString,out t_result);
	}

	/// <summary>
	/// Builds both children from the text on either side of splitSpot, dropping the operator
	/// character. When the operator is the last character, the right operand is "", a Value leaf
	/// worth 0. A split at index 0 likewise leaves an empty left side.
	/// </summary>
	void doSplitAt(int splitSpot, OperatorType oType)
	{
		operatorType = oType;
		
		string left_string = myString.Substring(0,splitSpot);
		string right_string;

		if(splitSpot<myString.Length-1) 
		{
			right_string= myString.Substring(splitSpot+1);
		}
		else
		{
			right_string = string.Empty;
		}

		node1 = new EquationNode();
		node1.setFromString(left_string);
		node2 = new EquationNode();
		node2.setFromString(right_string);
	}

	/// <summary>
	/// Checking counterpart of doSplitAt. It returns false at the first failing side and builds no
	/// further children.
	/// </summary>
	bool doSplitCheck(int splitSpot, OperatorType oType)
	{
		operatorType = oType;
		
		string left_string = myString.Substring(0,splitSpot);
		string right_string;
		
		if(splitSpot<myString.Length-1) 
		{
			right_string= myString.Substring(splitSpot+1);
		}
		else
		{
			right_string = string.Empty;
		}

		// A leading + or - acts as a sign: "-3" checks as "0" minus "3" and passes, while "*3"
		// fails for lack of a left operand.
		if(oType==OperatorType.Subtract || oType ==OperatorType.Add)
		{
			if(left_string ==string.Empty)
			{
				left_string = "0";
			}
		}
		else
		{
			if(left_string ==string.Empty)
			{
				return false;
			}
		}
		
		// A trailing operator, as in "3+", is never valid.
		if(right_string ==string.Empty )
		{
			return false;
		}

		node1 = new EquationNode();
		if(!node1.checkIfValidFloat(left_string))
		{
			return false;		
		}

		node2 = new EquationNode();
		if(!node2.checkIfValidFloat(right_string))
		{
			return false;		
		}

		return true;
	}

	/// <summary>
	/// Children must already exist for operator nodes, so setFromString or checkIfValidFloat has to
	/// run first. Unparsable or non-numeric input gives 0 rather than an exception.
	/// </summary>
	public float getFloatValue()
	{
		if(operatorType == OperatorType.Value)
		{
			float temp_result= 0f;
			// TryParse sets the result to 0 on failure, so unparsable text counts as 0.
			float.TryParse(myString,out temp_result);
			return temp_result;
		}

		if(operatorType == OperatorType.Variable)
		{
			// The braces are removed before lookup. A String or Boolean variable matches none of
			// the cases below and falls through to the final return of 0.
			VariableAtom t_atom = VariableControl.getVariableAtom(myString.Substring(1,myString.Length-2));
			if(t_atom.type== VarType.None)
			{
				return 0f;
			}
			
			if(t_atom.type == VarType.Float)
			{
				return t_atom.floatVal;
			}
			
			if(t_atom.type == VarType.Int)
			{
				return t_atom.intVal;
			}
		}

		if(operatorType == OperatorType.Add)
		{
			return node1.getFloatValue()+node2.getFloatValue();
		}

		if(operatorType == OperatorType.Subtract)
		{
			return node1.getFloatValue()-node2.getFloatValue();
		}

		if(operatorType == OperatorType.Divide)
		{
			float div_check = node2.getFloatValue();
			// Division by exactly zero returns 0 instead of infinity or NaN; the divisor is
			// evaluated first for this test.
			if(div_check ==0f)
			{
				return 0f;
			}
			return (node1.getFloatValue()/div_check);
		}

		if(operatorType == OperatorType.Multiply)
		{
			return node1.getFloatValue()*node2.getFloatValue();
		}

		if(operatorType == OperatorType.Power)
		{
			// Mathf.Pow of a negative base with a fractional exponent gives NaN.
			return Mathf.Pow(node1.getFloatValue(),node2.getFloatValue());
		}

		if(operatorType == OperatorType.Parenthesis)
		{
			return node1.getFloatValue();
		}

		return 0f;
	}

	/// <summary>
	/// Replaces each {name} whose variable exists with that variable's writeValue text, scanning
	/// left to right from a cursor. Parentheses are ignored because mindParens is false, and
	/// unknown names are left as written. In "{a} and {b}" with a undefined, the cursor moves to 1
	/// and the next '{' is found at 8.
	/// </summary>
	public string getStringValue(string incoming)
	{
		bool keepGoing = true;
		int countinOn = 0;

		while(keepGoing)
		{
			int firstOpenBracket= VariableParser.firstLocationOfChar('{',incoming,false,false,countinOn);
			// The '}' search starts at the '{', so the name is the text up to the first '}' after
			// it.
			int firstClosedBracket= VariableParser.firstLocationOfChar('}',incoming,false,false,Mathf.Max(firstOpenBracket,countinOn));

			// Stops when no '{' is found from the cursor on, or when no '}' follows that '{'.
			if(firstOpenBracket<countinOn || firstClosedBracket<firstOpenBracket)
			{
				keepGoing = false;
			}
			else
			{
				// Moving the cursor past this '{' before a possible continue stops an unknown name
				// from being found again, which would loop forever.
				countinOn = firstOpenBracket+1;
				string toNodify = incoming.Substring(firstOpenBracket+1,firstClosedBracket-(firstOpenBracket+1));

				VariableAtom t_atom = VariableControl.getVariableAtom(toNodify);
				if(t_atom.type== VarType.None)
				{
					continue;
				}

				toNodify = t_atom.writeValue();

				// Removes the whole {name}, both braces included, then inserts the value at the
				// same index.
				incoming = incoming.Remove(firstOpenBracket,firstClosedBracket-firstOpenBracket+1);
				incoming = incoming.Insert(firstOpenBracket,toNodify);
				// The cursor moves past the value, which may be empty.
				countinOn = firstOpenBracket+toNodify.Length;
			}
		}

		return incoming;

	}

	/// <summary>
	/// Performs the same {name} substitution as getStringValue. It returns true only when the
	/// result is "true" in any letter case; everything else, including "1", is false.
	/// </summary>
	public bool getBoolValue(string incoming)
	{
		bool keepGoing = true;
		int countinOn = 0;
		
		while(keepGoing)
		{
			int firstOpenBracket= VariableParser.firstLocationOfChar('{',incoming,false,false,countinOn);
			int firstClosedBracket= VariableParser.firstLocationOfChar('}',incoming,false,false,Mathf.Max(firstOpenBracket,countinOn));
			
			if(firstOpenBracket<countinOn || firstClosedBracket<firstOpenBracket)
			{
				keepGoing = false;
			}
			else
			{
				countinOn = firstOpenBracket+1;
				string toNodify = incoming.Substring(firstOpenBracket+1,firstClosedBracket-(firstOpenBracket+1));
				
				VariableAtom t_atom = VariableControl.getVariableAtom(toNodify);
				if(t_atom.type== VarType.None)
				{
					continue;
				}
				
				toNodify = t_atom.writeValue();
				
				incoming = incoming.Remove(firstOpenBracket,firstClosedBracket-firstOpenBracket+1);
				incoming = incoming.Insert(firstOpenBracket,toNodify);
				countinOn = firstOpenBracket+toNodify.Length;
			}
		}
		
		return (incoming.ToLower()=="true");
	}
}
