/*
 * Keeps one persistent instance that moves between scenes behind the loading overlay. LoadScene
 * shows the overlay above the given sorting order, lets the flame flicker, and loads the scene once
 * the overlay has faded in; the next scene hides it again through CoHideLoadOverlay. Made once at
 * launch, it applies the saved sound, music and power-save choices (on, on and off for a new player).
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using Holoville.HOTween;
using CodeStage.AntiCheat.ObscuredTypes;

public class LoadManager : MonoBehaviour
{
	public static LoadManager Instance { get; private set; }

	public LoadOverlayController loadOverlay;

	private const float fadeTime = 0.5f;

	private void Awake()
	{
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}

		DontDestroyOnLoad(gameObject);
		Instance = this;
		loadOverlay.gameObject.SetActive(false);
		ApplySettings();
	}

	private void ApplySettings()
	{
		ObscuredPrefs.SetBool("sound", ObscuredPrefs.GetBool("sound", true));
		ObscuredPrefs.SetBool("music", ObscuredPrefs.GetBool("music", true));
		ObscuredPrefs.SetBool("powerSave", ObscuredPrefs.GetBool("powerSave", false));
		ObscuredPrefs.Save();

		AudioController.SetCategoryVolume("Sound", ObscuredPrefs.GetBool("sound") ? 1f : 0f);
		AudioController.SetCategoryVolume("Music", ObscuredPrefs.GetBool("music") ? 1f : 0f);
		Application.targetFrameRate = ObscuredPrefs.GetBool("powerSave") ? 30 : 60;
	}

	private void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	public string GetCurrentScene()
	{
		return SceneManager.GetActiveScene().name;
	}

	public void LoadScene(string scene, int sortingOrder)
	{
		StartCoroutine(CoLoadScene(scene, sortingOrder));
	}

	public void LoadSceneWithoutOverlay(string scene)
	{
		SceneManager.LoadScene(scene);
	}

	private IEnumerator CoLoadScene(string scene, int sortingOrder)
	{
		ShowLoadOverlay(sortingOrder);
		yield return new WaitForSeconds(fadeTime);
		SceneManager.LoadScene(scene);
	}

	private void ShowLoadOverlay(int sortingOrder)
	{
		loadOverlay.gameObject.SetActive(true);
		loadOverlay.overlay.SortingOrder = sortingOrder + 1;
		foreach (tk2dSprite sprite in loadOverlay.sprites)
		{
			sprite.SortingOrder = sortingOrder + 2;
		}
		loadOverlay.part.UpdateOrder(sortingOrder + 3);
		FadeLoadOverlay(1f);
		loadOverlay.flicker.Flicker();
		loadOverlay.partSys.Play();
	}

	public IEnumerator CoHideLoadOverlay(int sortingOrder)
	{
		if (!loadOverlay.gameObject.activeSelf)
			yield break;

		loadOverlay.overlay.SortingOrder = sortingOrder + 1;
		FadeLoadOverlay(0f);
		yield return new WaitForSeconds(fadeTime);

		loadOverlay.flicker.StopCoroutine(loadOverlay.flicker.flicker);
		loadOverlay.partSys.Stop();
		loadOverlay.gameObject.SetActive(false);
	}

	private void FadeLoadOverlay(float alpha)
	{
		HOTween.To(loadOverlay.overlay, fadeTime, "color", new Color(0f, 0f, 0f, alpha), false, EaseType.EaseInOutSine, 0f);
		foreach (tk2dSprite sprite in loadOverlay.sprites)
		{
			HOTween.To(sprite, fadeTime, "color", new Color(1f, 1f, 1f, alpha), false, EaseType.EaseInOutSine, 0f);
		}
	}
}
