/*
 * One row of the variable list, or the add-variable button when isNewButton is set. setIt fills
 * the row's labels from an atom's initial value, and clickToEdit passes clicks to the owning
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class VariablePanelAtoms : MonoBehaviour {


    public VariablePanelControl vpc;
    public VariableAtom myVA;
    public Text nameText;
    public Text valText;
    public Text typeText;

    public InputField nameField;

    public bool isNewButton;

    public void setIt(VariableAtom theVA, VariablePanelControl theVPC)
    {
        isNewButton = false;
        myVA = theVA;
        vpc = theVPC;
        // When the row has no name label, this returns after storing the atom and panel, leaving
        // the other labels untouched.
        if (nameText==null)
        {
            return;
        }
        nameText.text = myVA.name;
        nameField.text = '{' + myVA.name + '}';

        typeText.text = myVA.type.ToString();

        if (myVA.type == VarType.String)
        {
            valText.text = "\"" + myVA.writeValueInitial() + "\"";
        } else if (myVA.type == VarType.Float)
        {
            // A float with no decimal point gets one appended, so an initial 3 shows as "3." and
            // reads differently from an Int.
            if (!myVA.writeValueInitial().Contains("."))
            {
                valText.text = myVA.writeValueInitial() + ".";
            } else
            {
                valText.text = myVA.writeValueInitial();
            }
        } else
        {
            valText.text = myVA.writeValueInitial();
        }
    }

    public void clickToEdit()
    {
        if (vpc==null)
        {
            return;
        }

        if (isNewButton)
        {
            vpc.addVariable();
        } else
        {
            vpc.showEditPanel(this);
        }

    }

}
