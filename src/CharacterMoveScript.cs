using UnityEngine;

/// <summary>
/// Marks a character object that can be moved (added to images tagged Characters).
/// </summary>
public class CharacterMoveScript : MonoBehaviour {
}
