using UnityEngine;

/// <summary>
/// Marks a character that can speak in dialogue.
/// </summary>
public class NPCPD : MonoBehaviour {
}
