/*
 * Builds an editing panel for the variables of the owner's DetectableAndPlayable and writes the
 * edits back. OnEnable clears the "Varis" container, then clones the start label and
 * inputFieldInstance for each variable. It places each pair in a row, fills the field with the
 * current value and records the pair in currentVaris. SaveValues reads those pairs back into the
 * target and then runs its setup action. inputFieldInstance is both the template for the cloned
 * fields and the field that holds the owner's refrenceName.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class VariableAssigner : MonoBehaviour {

    /// <summary>
    /// Maps each variable name to its value text, as returned by IgnoreTypes.
    /// </summary>
    private Dictionary<string, string> variables;
    public Math math;

    /// <summary>
    /// Horizontal offset and row spacing for the generated rows.
    /// </summary>
    public int xSpace;
    public int ySpace;

    public GameObject owner;
    public List<Text> vNames;
    public Text start;
    public Dictionary<Text, InputField> currentVaris;
    public List<InputField> currentInputs;
    public GameObject inputFieldInstance;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Clears the same container that OnEnable fills, but leaves currentVaris and vNames as they
    /// are.
    /// </summary>
    public void RemoveAll()
    {
        foreach (Transform child in start.transform.parent.Find("Varis"))
        {
            Object.Destroy(child.gameObject);
        }
    }

    void OnEnable()
    {
        //removing any previous slots
        Transform[] allChildren = transform.Find("Varis").GetComponentsInChildren<Transform>();

        foreach (Transform child in allChildren)
        {
            if (child.name != "Varis")
            {
                Object.Destroy(child.gameObject);
            }
        }

        currentVaris = new Dictionary<Text, InputField>();
        vNames = new List<Text>();
        if (owner != null)
        {
            DetectableAndPlayable target = owner.GetComponent<DetectableAndPlayable>();
            if (target != null)
            {
                if (target.variables == null)
                {
                    // Variables are fetched on demand when the target has none yet.
                    target.getVariables();
                }
                variables = target.variables.IgnoreTypes();
                float s = Screen.height / 4f;
                foreach (string v in variables.Keys)
                {
                    Text clone = Instantiate(start);
                    clone.transform.SetParent(start.transform.parent.Find("Varis"));
                    clone.name = v;
                    vNames.Add(clone);
                    // Rows step down by ySpace: with xSpace 400 and ySpace 50, the first label
                    // sits at (100, -150) and the second at (100, -200).
                    clone.transform.localPosition = new Vector3(xSpace - 300, -ySpace * (vNames.Count - 1) - 150, 0);
                    clone.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
                    // A dotted name shows only its second part: "Door.open" shows "open".
                    if (v.Contains("."))
                    {
                        string[] name = v.Split('.');
                        clone.text = name[1];
                    }
                    else
                    {
                        clone.text = v;
                    }
                    GameObject NewInputField = Instantiate(inputFieldInstance);

                    NewInputField.transform.parent = start.transform.parent.Find("Varis");
                    // The field sits 210 units to the right of its label, on the same row.
                    NewInputField.transform.localPosition = new Vector3(clone.transform.localPosition.x + 210, clone.transform.localPosition.y, 0);
                    NewInputField.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
                    InputField currentInput = NewInputField.GetComponent<InputField>();
                    currentInput.text = variables[v];
                    currentVaris.Add(clone, currentInput);
                }
            }
            // Runs even when the owner has no DetectableAndPlayable, and needs a
            // GenericObjectActions on the owner.
            inputFieldInstance.GetComponent<InputField>().text = owner.GetComponent<GenericObjectActions>().refrenceName;

        }
    }

    /// <summary>
    /// Relies on currentVaris being enumerated in insertion order, so that count matches the order
    /// of variableValues. The label's name, the full variable name, is the key, since its text may
    /// show a dotted name shortened.
    /// </summary>
    public void SaveValues()
    {
        DetectableAndPlayable target = owner.GetComponent<DetectableAndPlayable>();
        owner.GetComponent<GenericObjectActions>().refrenceName = inputFieldInstance.GetComponent<InputField>().text;
        int count = 0;
        foreach (Text k in currentVaris.Keys)
        {
            if (target != null)
            {
                target.variables[k.name].value = currentVaris[k].text;
                target.variableValues[count] = currentVaris[k].text;
                count++;
            }
        }
        if (target != null)
        {
            // Runs once, after every value has been written.
            target.runSetupAction();
        }
    }


}
