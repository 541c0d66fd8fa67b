/*
 * Runs the intro scene as a fixed timeline: ambient audio starts, the stall layers pan left in
 * timed steps while two groups of people walk across, then the logo, stars and start prompt fade
 * in. A tap stops every tween and hands off to the loading scene, which leads to the tutorial on
 * first launch and to the main menu after that. IntroWalkAnim instances supply the walking bob,
 * and this class switches their step sounds on and off.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

using Holoville.HOTween;

public class IntroController : MonoBehaviour {

	public tk2dSprite shops;
	public Transform people0, people1;
	public Transform shopsCont;
	public tk2dSprite logo;
	public tk2dTextMesh startText;
	public tk2dSprite star0, star1;

	public IntroWalkAnim person0Walk;
	public IntroWalkAnim person1Walk;

	/// <summary>
	/// Guards OnFingerDown so that repeated taps start only one scene load.
	/// </summary>
	public bool skipped = false;

	// Use this for initialization
	void Start () {
		if (!AudioController.IsPlaying("MarketAmbient") && AudioController.GetCategoryVolume("Music") != 0) {
			AudioController.Play("MarketAmbient").FadeIn(1);
		}

		StartCoroutine(CoMusic());

		LoadManager.Instance.StartCoroutine(LoadManager.Instance.CoHideLoadOverlay(350));

		// Started by name; StopAllCoroutines in OnFingerDown stops it with the person and logo
		// coroutines it starts.
		StartCoroutine("CoIntro");
		
		// Logo and stars start fully transparent so that the colour tweens in CoFadeLogo reveal
		// them.
		logo.color = new Color(1, 1, 1, 0);
		star0.color = new Color(1, 1, 1, 0);
		star1.color = new Color(1, 1, 1, 0);
		
		startText.SetText(LanguageManager.GetText("intro.start"));
	}

	IEnumerator CoMusic() {
		yield return new WaitForSeconds(1f);
	}

	/// <summary>
	/// Timeline from the start of the scene: the shops slide for 20 s, the container moves at 3 s,
	/// 8 s and 12 s, person 1 and the logo sequence begin at 12 s, and the start text appears at 22
	/// s.
	/// </summary>
	IEnumerator CoIntro() {
		StartCoroutine(CoMovePerson0());
		HOTween.To(shops.transform, 20.0f, "localPosition", new Vector3(-500f, 0, 0), false, EaseType.Linear, 0f);

		yield return new WaitForSeconds(3f);
		HOTween.To(shopsCont, 4.0f, "localPosition", new Vector3(-2802f, 0, 0), false, EaseType.EaseInOutSine, 0f);

		yield return new WaitForSeconds(5f);
		HOTween.To(shopsCont, 3.0f, "localPosition", new Vector3(-3687f, 0, 0), false, EaseType.EaseInOutSine, 0f);

		yield return new WaitForSeconds(4f);
		StartCoroutine(CoMovePerson1());
		HOTween.To(shopsCont, 5.0f, "localPosition", new Vector3(-5616f, 0, 0), false, EaseType.EaseInOutSine, 0f);
		StartCoroutine(CoFadeLogo());

		yield return new WaitForSeconds(10f);
		HOTween.To(startText, 1f, "color", new Color(1, 1, 1, 1), false, EaseType.EaseOutSine, 0f);
		HOTween.To(startText.transform, 0.5f, "localPosition", new Vector3(startText.transform.localPosition.x, startText.transform.localPosition.y + 20, 0), false, EaseType.EaseOutBack, 0f);
	}

	/// <summary>
	/// People0 starts moving at 1 s and arrives at 9 s; its steps sound from 3 s until the tween
	/// ends at 9 s.
	/// </summary>
	IEnumerator CoMovePerson0() {
		yield return new WaitForSeconds(1f);
		HOTween.To(people0, 8.0f, "localPosition", new Vector3(2300, 0, 0), false, EaseType.EaseInOutSine, 0f);
		yield return new WaitForSeconds(2f);
		person0Walk.canPlay = true;
		yield return new WaitForSeconds(6f);
		person0Walk.canPlay = false;
	}

	IEnumerator CoMovePerson1() {
		HOTween.To(people1, 6.0f, "localPosition", new Vector3(-1500, 0, 0), false, EaseType.EaseInOutSine, 0f);
		yield return new WaitForSeconds(1f);
		person1Walk.canPlay = true;
		yield return new WaitForSeconds(3f);
		person1Walk.canPlay = false;
	}

	IEnumerator CoFadeLogo() {
		yield return new WaitForSeconds(6f);
		HOTween.To(logo, 3f, "color", new Color(1, 1, 1, 1), false, EaseType.EaseOutSine, 0f);
		AudioController.Play("introTitle");
		
		yield return new WaitForSeconds(1f);
		HOTween.To(star0, 1f, "color", new Color(1, 1, 1, 1), false, EaseType.EaseOutSine, 0f);

		yield return new WaitForSeconds(0.5f);
		HOTween.To(star1, 0.5f, "color", new Color(1, 1, 1, 1), false, EaseType.EaseOutSine, 0f);
	}
	
	void OnFingerDown(FingerDownEvent e) {
		if (skipped != true) {
			skipped = true;
			// Kill with no target stops every HOTween tween, the walk bobbing included, so nothing
			// keeps animating during the scene switch.
			HOTween.Kill();
			StopAllCoroutines();
			person0Walk.canPlay = false;
			person1Walk.canPlay = false;
			FinishIntro();
		}
	}
	
	void FinishIntro() {
		if (AudioController.IsPlaying("MarketAmbient")) {
			AudioController.Stop("MarketAmbient", 1f);
		}
		
		// On first launch the flag is set and saved before loading, so the tutorial branch runs
		// only once.
		if (!ObscuredPrefs.GetBool("tutorialDone")) {
			ObscuredPrefs.SetBool("tutorialDone", true);
			
			ObscuredPrefs.SetString("gameMode", "tutorial");
			ObscuredPrefs.Save();

			ObscuredPrefs.SetString("sceneToLoad", "GameScene");
			LoadManager.Instance.LoadScene("LoadScene", 250);
		}
		else {
			ObscuredPrefs.SetString("sceneToLoad", "MainScene");
			LoadManager.Instance.LoadScene("LoadScene", 250);
	    }
	}
}
