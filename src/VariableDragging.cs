/*
 * At Start, finds the VisualVariable on this object or its parent and caches the SlideOpenClosed
 * of its get and set parts. A double-click over this object toggles both.
 */
using UnityEngine;

public class VariableDragging : MonoBehaviour
{
    VisualVariable variable;

    public SlideOpenClosed get;
    public SlideOpenClosed set;

    // Use this for initialization
    void Start()
    {
        variable = transform.GetComponent<VisualVariable>();
        if (variable == null)
        {
            // If neither object has a VisualVariable, the checks below throw.
            variable = transform.parent.GetComponent<VisualVariable>();
        }
        if (variable.get != null)
        {
            get = variable.get.GetComponent<SlideOpenClosed>();
        }
        if (variable.set != null)
        {
            set = variable.set.GetComponent<SlideOpenClosed>();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnMouseDown()
    {
    }

    void OnMouseUp()
    {
    }

    void OnMouseOver()
    {
        if (InputExtensions.DoubleClicked())
        {
            DisplayGetSet();
        }
    }
    /// <summary>
    /// Each part toggles on its own, so they keep whatever states they had relative to each other.
    /// </summary>
    void DisplayGetSet()
    {
        if (get != null)
        {
            get.Toggle();
        }
        if (set != null)
        {
            set.Toggle();
        }
    }
}
