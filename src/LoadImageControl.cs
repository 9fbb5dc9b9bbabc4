using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Loads catalogue images from the streaming assets. ResourceLibrary hands out a placeholder
/// sprite named after the image's path meanwhile; once the image is loaded, every placeholder on
/// screen is swapped for it.
/// </summary>
public class LoadImageControl : MonoBehaviour {
	List<ResourceLibrary.Image> loading = new List<ResourceLibrary.Image> ();
	List<ResourceLibrary.Image> loaded = new List<ResourceLibrary.Image> ();

	public void downloadTexture(ResourceLibrary.Image image) {
		if (!loading.Contains (image)) {
			loading.Add (image);
			StartCoroutine (load (image));
		}
	}

	IEnumerator load(ResourceLibrary.Image image) {
		yield return null; // the caller puts its placeholder in place first
		loading.Remove (image);
		string file = Path.Combine (Application.streamingAssetsPath, image.path);
		if (!File.Exists (file)) {
			Debug.LogError ("Missing image " + file);
			yield break;
		}
		Texture2D tex = new Texture2D (2, 2, TextureFormat.DXT1, false);
		tex.LoadImage (File.ReadAllBytes (file)); // takes the PNG's size
		Sprite sprite = Sprite.Create (tex, new Rect (0, 0, tex.width, tex.height), new Vector2 (0.5f, 0.5f));
		sprite.name = image.name;
		image.sprite = sprite;
		image.imageLoaded = true;
		if (!loaded.Contains (image)) {
			loaded.Add (image);
		}

		foreach (UnityEngine.UI.Image shown in FindObjectsOfType<UnityEngine.UI.Image> ()) {
			if (shown.sprite != null && shown.sprite.name == image.path) {
				shown.sprite = sprite;
			}
		}
		foreach (FurnitureButtonControl button in FindObjectsOfType<FurnitureButtonControl> ()) {
			if (button.foregroundImage.sprite == sprite) {
				button.resizeMe ();
			}
		}
		foreach (SpriteRenderer shown in FindObjectsOfType<SpriteRenderer> ()) {
			if (shown.sprite != null && shown.sprite.name == image.path) {
				shown.sprite = sprite;
				// A box added over the placeholder took the placeholder's size.
				BoxCollider2D box = shown.GetComponent<BoxCollider2D> ();
				if (box != null) {
					box.size = sprite.bounds.size;
				}
			}
		}
	}

	/// <summary>
	/// Drops the sprites of loaded images that no active Image or SpriteRenderer shows, so they
	/// load again when next needed.
	/// </summary>
	public void clearUnusedSprites() {
		HashSet<Sprite> used = new HashSet<Sprite> ();
		foreach (UnityEngine.UI.Image shown in FindObjectsOfType<UnityEngine.UI.Image> ()) {
			used.Add (shown.sprite);
		}
		foreach (SpriteRenderer shown in FindObjectsOfType<SpriteRenderer> ()) {
			used.Add (shown.sprite);
		}
		for (int i = loaded.Count - 1; i >= 0; i--) {
			if (!used.Contains (loaded [i].sprite)) {
				loaded [i].sprite = null;
				loaded [i].imageLoaded = false;
				loaded.RemoveAt (i);
			}
		}
	}
}
