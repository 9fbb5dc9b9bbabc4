using UnityEngine;

/// <summary>
/// Marks a character object (added to images tagged Characters).
/// </summary>
public class CharacterControlScript : MonoBehaviour {
}
