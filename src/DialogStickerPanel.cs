/*
 * Declares an empty component with no fields or logic.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogStickerPanel : MonoBehaviour {
}
