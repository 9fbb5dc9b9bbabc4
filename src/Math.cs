using UnityEngine;

/// <summary>
/// Marks the math helper object of a variable panel (VariableAssigner.math). Being global, it hides
/// System.Math from code in the global namespace: write System.Math there.
/// </summary>
public class Math : MonoBehaviour {
}
