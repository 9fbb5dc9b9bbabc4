/*
 * Declares enums and delegate types that other files refer to; VarType is the tag EquationNode
 * reads from variable atoms.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Utilities;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Schema;
using Newtonsoft.Json.Serialization;

public enum StickerType
	{
		Action, Dialogue, Choice, If, End, Start, Variable, None
	}

#region VariableParser!

public enum VarKind
{	
	Independent,
	Dependent,
	None,
	Null
}

/// <summary>
/// EquationNode treats Float and Int as numeric and None as a missing variable. String and Boolean
/// evaluate to 0 as numbers.
/// </summary>
public enum VarType
{
	Float,
	Int,
	String,
	Boolean,
	None
}

public enum VariableType
{
	Number,
	String,
	Boolean,
	None
}

#endregion
public delegate void ValueChangedMethod(ListBox aListBox);

#region Utility
public delegate void ReachTargetCallback();

#endregion


#region Serialization




namespace B83.ExpressionParser
{
	public interface IValue
	{
		double Value{ get; }
	}

	public delegate double ExpressionDelegate(params double[] aParams);

	public delegate double[] MultiResultDelegate(params double[] aParams);
}



#endregion
