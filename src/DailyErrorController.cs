/*
 * Slides an error panel in with a message chosen by error type, then slides it out and destroys it
 * when closed.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class DailyErrorController : MonoBehaviour {

	public enum DailyErrorType {
		nointernet, servererror
	}

	public tk2dUIItem closeButton;
	public tk2dTextMesh errorText;

	public void Close() {
		StartCoroutine(CoToggleMenu(false));
	}

	public void Display(DailyErrorType error) {
		name = "DailyErrorMenu";
		closeButton.sendMessageTarget = gameObject;
		closeButton.SendMessageOnClickMethodName = "Close";

		// The text key is built from the enum name, e.g. "daily.error.nointernet".
		errorText.SetText(LanguageManager.GetText("daily.error." + error.ToString()));

		StartCoroutine(CoToggleMenu(true));
	}

	public IEnumerator CoToggleMenu(bool display) {
		if(display) {
			transform.DOLocalMove(new Vector3(0f, -(UIUtility.GetScreenHeight() / 2), 0f), 0.2f).SetEase(Ease.OutBack);
		}
		else {
			transform.DOLocalMove(new Vector3(0f, 2000f, 0f), 0.4f).SetEase(Ease.OutBack);

			// The 0.5 s wait outlasts the 0.4 s tween before the object is destroyed.
			yield return new WaitForSeconds(0.5f);

			Destroy(gameObject);
		}
	}
}
