using UnityEngine;

/// <summary>
/// The script editor's scene-wide references: the scene's object list and the sticker manager.
/// </summary>
public class ScriptorControl : MonoBehaviour {
	public static ScriptorControl instance;
	public ObjectListSimu objectList;
	public StickerManager stickerManager;

	void Awake() {
		instance = this;
	}
}
