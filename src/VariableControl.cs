/*
 * Keeps the project's global variables in one static dictionary keyed by cleaned name.
 * VariableAtom holds each value as a current and an initial copy in four typed slots, and type
 * chooses the slot. The dictionary exists only after clearGlobalVariables, which setToProject
 * calls while also creating the float pseudo-variable for random0to1 and reloading the saved list
 * from its initial values. Setters go through getOrCreateVariableAtom, change the returned struct
 * copy and store it back under the name, because edits to a struct copy do not reach the
 * dictionary on their own.
 */
using System.Collections.Generic;
using UnityEngine;


public struct VariableAtom
{
    public string name;
    public VarType type;
    public float floatVal;
    public int intVal;
    public string stringVal;
    public bool boolVal;

    public float floatVal_initial;
    public int intVal_initial;
    public string stringVal_initial;
    public bool boolVal_initial;

    public VarKind kind;

    /// <summary>
    /// Produces an atom with an empty name, kind Null and type None.
    /// </summary>
    public VariableAtom(string well = "")
    {
        name = string.Empty;
        kind = VarKind.Null;

        floatVal = 0;
        intVal = 0;
        stringVal = string.Empty;
        boolVal = false;

        floatVal_initial = 0;
        intVal_initial = 0;
        stringVal_initial = string.Empty;
        boolVal_initial = false;
        type = VarType.None;
    }

    public VariableAtom(string nameIs, VarKind kindIs)
    {
        name = nameIs;
        kind = kindIs;

        floatVal = 0;
        intVal = 0;
        stringVal = string.Empty;
        boolVal = false;

        floatVal_initial = 0;
        intVal_initial = 0;
        stringVal_initial = string.Empty;
        boolVal_initial = false;

        type = VarType.None;
    }

    /// <summary>
    /// Formats the current value for the active type. Booleans format as True or False, and type
    /// None gives an empty string.
    /// </summary>
    public string writeValue()
    {
        if (type == VarType.Int)
        {
            return "" + intVal;
        } else if (type == VarType.Float)
        {
            return "" + floatVal;
        } else if (type== VarType.String)
        {
            return stringVal;
        }else if (type== VarType.Boolean)
        {
            Debug.Log(boolVal);
            return "" + boolVal;
        } else
        {
            return string.Empty;
        }
    }

    public string writeValueInitial()
    {
        if (type == VarType.Int)
        {
            return "" + intVal_initial;
        }
        else if (type == VarType.Float)
        {
            return "" + floatVal_initial;
        }
        else if (type == VarType.String)
        {
            return stringVal_initial;
        }
        else if (type == VarType.Boolean)
        {
            return "" + boolVal_initial;
        } else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Parses into the slot for the current type and sets both the current and the initial value,
    /// so type must be assigned first. A failed parse stores the default: "abc" gives 0 for Int and
    /// Float, and "yes" gives false for Boolean because TryParse overwrites the true. Type None
    /// leaves everything unchanged.
    /// </summary>
    public void setValueFromString (string incoming)
    {
        if (type == VarType.Int)
        {
            int var = 0;
            int.TryParse(incoming, out var);
            intVal = var;
            intVal_initial = var;
        } else if (type == VarType.Float)
        {
            float var = 0f;
            float.TryParse(incoming, out var);
            floatVal = var;
            floatVal_initial = var;
        } else if (type== VarType.Boolean)
        {
            bool var = true;
            bool.TryParse(incoming, out var);
            boolVal = var;
            boolVal_initial = var;
        } else if (type== VarType.String)
        {
            stringVal = incoming;
            stringVal_initial = incoming;
        }
    }

}

public class VariableControl : MonoBehaviour {

    /// <summary>
    /// Reserved name whose float value is redrawn on each lookup; getVariableAtom answers it before
    /// consulting the dictionary.
    /// </summary>
    public static string randString = "random0to1";
    public static VariableAtom randVA;

    public static Dictionary<string, VariableAtom> globalVariables;

    //this gets called from the panelControl which controls what shows in the UI
    public static void setToProject()
    {
        clearGlobalVariables();

        randVA = new VariableAtom(randString, VarKind.Null);
        randVA.type = VarType.Float;

        // Each saved variable is re-added from its initial value, so current values start equal to
        // the saved initial ones.
        List<VariableAtom> theList = SaveToPrefs.grabProjectByName(GameControl.instance.projectName).globalVariables;
        // A project with no saved list leaves the dictionary empty.
        if (theList == null) { return; }

        for (int i = 0; i < theList.Count; i++)
        {
            if (theList[i].name==randString) { continue;  }
            setGlobalVariable(theList[i].name, theList[i].writeValueInitial(), theList[i].type, theList[i].kind);
        }
    }

    public static void clearGlobalVariables()
    {
        if (globalVariables == null)
        {
            globalVariables = new Dictionary<string, VariableAtom>();
        } else
        {
            globalVariables.Clear();
        }
    }

    public static void deleteGlobalVariable(string theName)
    {
        globalVariables.Remove(theName);
    }

    /// <summary>
    /// Changes only the current value, parsed by VariableParser for the variable's existing type. A
    /// variable of type None keeps its values.
    /// </summary>
    public static void setExistingVarFromString(string theName, string theVal)
    {
        VariableAtom theVar = getOrCreateVariableAtom(theName);

        if (theVar.type == VarType.Float)
        {
            theVar.floatVal = VariableParser.parseToFloat(theVal);
        }

        if (theVar.type == VarType.Int)
        {
            theVar.intVal = VariableParser.parseToInt(theVal);
        }

        if (theVar.type == VarType.Boolean)
        {
            theVar.boolVal = VariableParser.parseToBool(theVal);
        }

        if (theVar.type == VarType.String)
        {
            theVar.stringVal = VariableParser.parseToString(theVal);
        }
        globalVariables[theName] = theVar;

    }

    /// <summary>
    /// Each typed overload forces the variable's type to match the value and always sets the
    /// current value. It sets the initial value only when initial is true, and a kind of Null keeps
    /// the stored kind.
    /// </summary>
    public static void setGlobalVariable(float theVal, string theName, bool initial = false, VarKind theKind = VarKind.Null)
    {
        theName = cleanVariableName(theName);
        VariableAtom atom = getOrCreateVariableAtom(theName, theKind);
        atom.type = VarType.Float;
        atom.floatVal = theVal;
        if (initial){
            atom.floatVal_initial = theVal;
        }
        globalVariables[theName] = atom;
    }

    public static void setGlobalVariable(int theVal, string theName, bool initial = false, VarKind theKind = VarKind.Null)
    {
        theName = cleanVariableName(theName);
        VariableAtom atom = getOrCreateVariableAtom(theName, theKind);
        atom.type = VarType.Int;
        atom.intVal = theVal;
        if (initial)
        {
            atom.intVal_initial = theVal;
        }
        globalVariables[theName] = atom;
    }
    public static void setGlobalVariable(string theVal, string theName, bool initial = false, VarKind theKind = VarKind.Null)
    {
        theName = cleanVariableName(theName);
        VariableAtom atom = getOrCreateVariableAtom(theName, theKind);
        atom.type = VarType.String;
        atom.stringVal = theVal;
        if (initial)
        {
            atom.stringVal_initial = theVal;
        }
        globalVariables[theName] = atom;
    }

    public static void setGlobalVariable(bool theVal, string theName, bool initial = false, VarKind theKind = VarKind.Null)
    {
        theName = cleanVariableName(theName);
        VariableAtom atom = getOrCreateVariableAtom(theName, theKind);
        atom.type = VarType.Boolean;
        atom.boolVal = theVal;
        if (initial)
        {
            atom.boolVal_initial = theVal;
        }
        globalVariables[theName] = atom;
    }

    /// <summary>
    /// Sets type and kind together, then parses theVal into both the current and the initial value.
    /// </summary>
    public static void setGlobalVariable(string theName, string theVal, VarType theType, VarKind theKind)
    {
        theName = cleanVariableName(theName);
        VariableAtom addingAtom = getOrCreateVariableAtom(theName, theKind);

        addingAtom.type = theType;
        addingAtom.setValueFromString(theVal);
        globalVariables[theName] = addingAtom;
    }

    /// <summary>
    /// Strips every character outside ASCII letters, digits and underscore, so "my var-2" becomes
    /// "myvar2", and null becomes empty. Lookups and setters pass names through this, so
    /// differently written names can share one key.
    /// </summary>
    public static string cleanVariableName(string incoming)
    {
        if (incoming==null) { return string.Empty; }
        System.Text.RegularExpressions.Regex rgx = new System.Text.RegularExpressions.Regex("[^a-zA-Z0-9_]");
        incoming = rgx.Replace(incoming, string.Empty);
        return incoming;
    }

    public static VarType getVariableType(string theName)
    {
        theName = cleanVariableName(theName);
        if (globalVariables.ContainsKey(theName))
        {
            return globalVariables[theName].type;
        } else
        {
            return VarType.None;
        }
    }

    public static VariableAtom getVariableAtom(string theName)
    {
        theName = cleanVariableName(theName);
        // random0to1 returns a fresh Random.value between 0 and 1 on each call.
        if (theName == randString)
        {
            randVA.floatVal = Random.value;
            return randVA;
        }
        else if (theName != null && globalVariables.ContainsKey(theName))
        {
            return globalVariables[theName];
        } else
        {
            // A missing name yields a blank atom with kind None rather than an error, and nothing
            // is added.
            return new VariableAtom(string.Empty, VarKind.None);
        }
    }

    /// <summary>
    /// Returns a copy. For an existing name, the kind override applies only to that copy until the
    /// caller stores it back. A missing name is inserted at once with kind theKind and type None.
    /// </summary>
    public static VariableAtom getOrCreateVariableAtom(string theName, VarKind theKind = VarKind.Null)
    {
        theName = cleanVariableName(theName);
        VariableAtom theReturn;
        if (globalVariables.ContainsKey(theName))
        {
            theReturn = globalVariables[theName];
            if (theKind != VarKind.Null)
            {
                theReturn.kind = theKind;
            }
        } else
        {
            theReturn = new VariableAtom(theName, theKind);
            globalVariables.Add(theName, theReturn);
        }
        return theReturn;
    }


}
