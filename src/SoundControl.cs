using UnityEngine;

/// <summary>
/// Plays the game's sounds. There is no audio device here: it records and logs what it plays.
/// </summary>
public class SoundControl : MonoBehaviour {
	public string themeSong = "Theme";
	public string clickSound = "Click";
	public bool themePlaying;
	public int clicks;
	public string lastPlayed;

	// The theme loops, so asking again while it plays changes nothing.
	public void PlayThemeSong() {
		if (themePlaying) {
			return;
		}
		themePlaying = true;
		play(themeSong);
	}

	public void PlayClick() {
		clicks++;
		play(clickSound);
	}

	void play(string sound) {
		lastPlayed = sound;
		Debug.Log("Sound: " + sound);
	}
}
