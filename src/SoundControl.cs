using UnityEngine;

/// <summary>
/// Plays the game's sounds. There is no audio device here: it logs what it plays.
/// </summary>
public class SoundControl : MonoBehaviour {
	public string themeSong = "Theme";
	public string clickSound = "Click";
	public bool themePlaying;

	// The theme loops, so asking again while it plays changes nothing.
	public void PlayThemeSong() {
		if (themePlaying) {
			return;
		}
		themePlaying = true;
		play(themeSong);
	}

	public void PlayClick() {
		play(clickSound);
	}

	void play(string sound) {
		Debug.Log("Sound: " + sound);
	}
}
