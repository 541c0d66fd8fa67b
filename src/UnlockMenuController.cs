/*
 * Shows a slide-in unlock prompt with a close button and a watch-video button; its text depends on
 * UnlockType. Watching asks AdMediationManager for a rewarded video. Either button slides the menu
 * away, turns the UI buttons back on and destroys the menu.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;

public class UnlockMenuController : MonoBehaviour
{
	public enum UnlockType{
		potionBook,
		daily,		
		normal
	}

	public tk2dUIItem closeButton;
	public tk2dTextMesh descText;
	public tk2dUIItem watchButton;
	public tk2dTextMesh watchButtonText;

	public void Display(UnlockType type)
	{
		//Buttons
		closeButton.sendMessageTarget = gameObject;
		closeButton.SendMessageOnClickMethodName = "Close";
		watchButton.sendMessageTarget = gameObject;
		watchButton.SendMessageOnClickMethodName = "Watch";
		watchButtonText.SetText(LanguageManager.GetText("button.watch"));
		//Text
		descText.SetText(LanguageManager.GetText("unlock.desc." + type.ToString()));
		if(type == UnlockType.daily || type == UnlockType.potionBook)
		{
			watchButton.gameObject.SetActive(false);
			descText.transform.localPosition = Vector3.zero;
		}
		StartCoroutine(CoToggleMenu(true));
	}

	void Watch()
	{	
		AdMediationManager.Instance.ShowVideo();

		StartCoroutine(CoToggleMenu(false));
	}

	void Close()
	{
		StartCoroutine(CoToggleMenu(false));
	}

	public IEnumerator CoToggleMenu(bool display)
	{
		if(display)
		{
			this.transform.DOLocalMove(new Vector3(0, -(UIUtility.GetScreenHeight() / 2), 0), 1f, false).SetEase(Ease.OutBack);
		}
		else
		{			
			// The 0.5 s wait outlasts the 0.4 s slide, so the object is destroyed after it has
			// left the screen.
			this.transform.DOLocalMove(new Vector3(0, 2000, 0), 0.4f).SetEase(Ease.OutBack);
			UIUtility.ToggleButtons(true);
			yield return new WaitForSeconds(0.5f);
			
			Destroy(gameObject);
		}
	}
}
