/*
 * Drives the title screen. On wake a black curtain fades out, hover handlers swap button sprites,
 * and the credits panel opens and closes by tweening its fill. The start button plays a click and
 * shows the shared transition, whose callback loads ScenarioRunner.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class RePresentTitleScene : MonoBehaviour {

	public Image startImage;
	public Sprite startSprite;
	public Sprite startSpriteHover;

	public Image creditsImage;
	public Sprite creditsSprite;
	public Sprite creditsSpriteHover;

	public Image curtain;
	public Image creditsPanelImage;

	public void Awake() {
		StartCoroutine(RaiseCurtainRoutine());
	}

	public void Start() {
		GameControl.instance.sound.PlayThemeSong();
	}

	private void OnTransitionShowing()
	{
		// Cleared here, whereas the project screen's play path sets it before loading the same
		// scene.
		SceneSaveLoad.setScriptorName = false;
		SceneManager.LoadScene("Scenes/ScenarioRunner");
	}


	private IEnumerator RaiseCurtainRoutine() {

		float clock = 0.0f;
		Color curtainColor = new Color(0.0f,0.0f,0.0f,1.0f);
		while(curtain.color.a > 0.0f) {
			// Doubling the clock fades alpha from 1 to 0 in half a second. Lerp clamps, so alpha
			// reaches exactly 0 and the loop ends.
			curtainColor = new Color(0.0f,0.0f,0.0f,Mathf.Lerp(1.0f,0.0f, clock*2.0f) );
			curtain.color = curtainColor;
			clock += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
	}

	public void OnStartPlayingRePresent() {
		GameControl.instance.sound.PlayClick();
		GameControl.instance.transition.Show(OnTransitionShowing);
	}


	public void OnStartHover() {
		startImage.sprite = startSpriteHover;
	}

	public void OnStartHoverEnd() {
		startImage.sprite = startSprite;
	}


	public void OnCreditsHover() {
		creditsImage.sprite = creditsSpriteHover;
	}
	
	public void OnCreditsHoverEnd() {
		creditsImage.sprite = creditsSprite;
	}

	public void OnCreditsOpen() {
		StartCoroutine (ShowCreditsRoutine ());
	}
	public void OnCreditsClose() {
		StartCoroutine (HideCreditsRoutine ());
	}

	private IEnumerator ShowCreditsRoutine() {
		GameControl.instance.sound.PlayClick();
		float clock = 0.0f;
		// The panel catches clicks as soon as opening starts, and hiding releases them at once.
		// Each routine restarts its fill from the fully closed or open value and takes 0.2
		// seconds.
		creditsPanelImage.raycastTarget = true;
		while(creditsPanelImage.fillAmount < 1.0f) {
			creditsPanelImage.fillAmount = Mathf.Lerp(0.0f,1.0f, clock*5.0f);
			clock += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
	}

	private IEnumerator HideCreditsRoutine() {
		GameControl.instance.sound.PlayClick();
		float clock = 0.0f;
		creditsPanelImage.raycastTarget = false;
		while(creditsPanelImage.fillAmount > 0.0f) {
			creditsPanelImage.fillAmount = Mathf.Lerp(1.0f,0.0f, clock*5.0f);
			clock += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
	}
}
