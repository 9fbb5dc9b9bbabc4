/*
 * Drives the variable list and the editor panel. Rows are rebuilt from
 * VariableControl.globalVariables after every change, and each edit, add or delete is followed by
 * rechecking sticker dependencies and saving the project's variables. The type and kind dropdowns
 * are indexed by the enums' underlying values, so the option order built in setIt must match the
 * enum declarations.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VariablePanelControl : MonoBehaviour {

    //buttons
    public List<VariablePanelAtoms> panelAtomList;
    VariablePanelAtoms editingVPA;

    //UI for stats
    public Transform spotForButtons;
    public GameObject variableEditor;
    public InputField nameInput;
    public InputField valueInput;
    public Dropdown typeInput;
    public Dropdown kindInput;

    bool isSet = false;

    /// <summary>
    /// Runs once; the isSet guard stops repeated calls from rebuilding the dropdown options.
    /// </summary>
    public void setIt() {
        if (isSet) { return; }
        isSet = true;

        VariableParser.parseTest();

        List<string> typeOptions = new List<string>();
        typeOptions.Add(VarType.Float.ToString());
        typeOptions.Add(VarType.Int.ToString());
        typeOptions.Add(VarType.String.ToString());
        typeOptions.Add(VarType.Boolean.ToString());
        typeOptions.Add(VarType.None.ToString());

        typeInput.ClearOptions();
        typeInput.AddOptions(typeOptions);

        List<string> kindOptions = new List<string>();
        kindOptions.Add(VarKind.Independent.ToString());
        kindOptions.Add(VarKind.Dependent.ToString());
        kindOptions.Add(VarKind.None.ToString());
        kindOptions.Add(VarKind.Null.ToString());


        kindInput.ClearOptions();
        kindInput.AddOptions(kindOptions);

        variableEditor.SetActive(false);
    }

    public void setToProject(string projName)
    {
        VariableControl.setToProject();
        clearPanelAtoms();
        listAllGlobalVariables();

    }

    /// <summary>
    /// Destroys every row object, including the add button, since it is kept in the same list. A
    /// null list is created here, and listAllGlobalVariables relies on that.
    /// </summary>
    public void clearPanelAtoms()
    {
        if (panelAtomList==null)
        {
            panelAtomList = new List<VariablePanelAtoms>();
        } else
        {
            while (panelAtomList.Count > 0)
            {
                Destroy(panelAtomList[0].gameObject);
                panelAtomList.RemoveAt(0);
            }
        }
    }

    public void listAllGlobalVariables()
    {
        foreach (KeyValuePair<string, VariableAtom> kvp in VariableControl.globalVariables)
        {
            GameObject newVar = Instantiate(Resources.Load("UI/VariableLine")) as GameObject;
            RectTransform rt = newVar.GetComponent<RectTransform>();
            rt.SetParent(spotForButtons);
            rt.localScale = Vector3.one;

            // Rows stack 26 units apart starting at y -37, so the third row, with two already
            // listed, sits at -89.
            rt.anchoredPosition = new Vector2(0f, -37f - 26f * panelAtomList.Count);

            VariablePanelAtoms vpa = newVar.GetComponent<VariablePanelAtoms>();
            vpa.setIt(kvp.Value, this);

            panelAtomList.Add(vpa);
        }

        //add the new variable button
        GameObject newVarButton = Instantiate(Resources.Load("UI/AddVariableLine")) as GameObject;
        RectTransform rtButton = newVarButton.GetComponent<RectTransform>();
        rtButton.SetParent(spotForButtons);
        rtButton.localScale = Vector3.one;

        // The add button takes the slot after the last variable row.
        rtButton.anchoredPosition = new Vector2(0f, -37f - 26f * panelAtomList.Count);

        VariablePanelAtoms vpaButton = newVarButton.GetComponent<VariablePanelAtoms>();
        vpaButton.isNewButton = true;
        vpaButton.vpc = this;
    

    panelAtomList.Add(vpaButton);
    }

    /// <summary>
    /// The candidate suffix starts at the variable count and climbs until unused: with var0, var1
    /// and var3 present it tries var3, then settles on var4. The new variable is a float 0 with a
    /// matching initial value.
    /// </summary>
    public void addVariable()
    {
        string theName = "var";

        int i = VariableControl.globalVariables.Count;
        while(VariableControl.globalVariables.ContainsKey(theName + i))
        {
            i++;
        }
        string actualName = (theName + i);

        VariableControl.setGlobalVariable(0f, actualName, true, VarKind.Null);
        clearPanelAtoms();
        listAllGlobalVariables();
        if (StickerManager.instance!= null)
        {
            StickerManager.instance.recheckAllVariableStickers();
        }
        SaveToPrefs.changeProjectVariables(GameControl.instance.projectName, VariableControl.globalVariables);
    }

    public void showEditPanel(VariablePanelAtoms forAtom)
    {
        variableEditor.SetActive(true);
        nameInput.text = forAtom.myVA.name;
        // An enum's GetHashCode returns its underlying integer, which is used here as the dropdown
        // index.
        typeInput.value = forAtom.myVA.type.GetHashCode();
        valueInput.text = forAtom.myVA.writeValueInitial();
        kindInput.value = forAtom.myVA.kind.GetHashCode();

        editingVPA = forAtom;
    }

    public void deleteVariableFromEditPanel()
    {
        VariableControl.deleteGlobalVariable(editingVPA.myVA.name);
        clearPanelAtoms();
        listAllGlobalVariables();
        closeVariableEditor();

        if (StickerManager.instance != null)
        {
            StickerManager.instance.recheckAllVariableStickers();
        }

        SaveToPrefs.changeProjectVariables(GameControl.instance.projectName, VariableControl.globalVariables);
    }

    public void setVariableFromEditPanel()
    {

        bool changed = false;

        string nameN = VariableControl.cleanVariableName(nameInput.text);
        //clip out the dangerous potential
        if (editingVPA.myVA.name != nameN){
            // On rename, the old key and any other variable already using the new name are removed
            // before the copy is added under the new name.
            VariableControl.globalVariables.Remove(editingVPA.myVA.name);
            VariableControl.globalVariables.Remove(nameN);
            VariableControl.globalVariables.Add(nameN, editingVPA.myVA);

            editingVPA.myVA.name = nameN;
            changed = true;
        }

        // Dropdown indices are cast straight back to the enums. The value text is then parsed for
        // the new type and sets both the current and the initial value.
        editingVPA.myVA.type = (VarType)typeInput.value;
        editingVPA.myVA.kind = (VarKind)kindInput.value;
        editingVPA.myVA.setValueFromString(valueInput.text);
        editingVPA.setIt(editingVPA.myVA, this);

        // myVA is a struct, so the edited copy must be written back into the dictionary.
        VariableControl.globalVariables[editingVPA.myVA.name] = editingVPA.myVA;

        clearPanelAtoms();
        listAllGlobalVariables();

        if (StickerManager.instance != null)
        {
            StickerManager.instance.recheckAllVariableStickers();
        }

        SaveToPrefs.changeProjectVariables(GameControl.instance.projectName, VariableControl.globalVariables);
        closeVariableEditor();
    }



    public void closeVariableEditor()
    {
        variableEditor.SetActive(false);
    }

}
