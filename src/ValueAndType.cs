/*
 * Pairs a variable's value text with its VariableType; with no arguments it holds "none" and None.
 */
using UnityEngine;
using SimpleJSON;



public class ValueAndType
{
    public string value;
    public VariableType type;
    public ValueAndType(string value, VariableType type)
    {
        this.value = value;
        this.type = type;
    }
    public ValueAndType()
    {
        value = "none";
        type = VariableType.None;
    }
}
