using UnityEngine;

/// <summary>
/// A character the player speaks as; speakerHead is its portrait in the speaker list.
/// </summary>
public class PlayerPD : MonoBehaviour {
	public Sprite speakerHead;
}
