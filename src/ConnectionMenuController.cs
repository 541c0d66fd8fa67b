/*
 * Shows a slide-in prompt asking whether to connect to an online service, records the answer on a
 * ResultMenuController, and then removes itself. Awake wires both buttons, fills in localized
 * texts, lifts the menu above everything drawn so far and slides it in while result buttons are
 * disabled. Confirm or Later then writes the flags, slides the menu out, re-enables the buttons
 * and destroys the object.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class ConnectionMenuController : MonoBehaviour {
	public tk2dUIItem okButton;
	public tk2dSprite okButtonSprite;
	public tk2dUIItem laterButton;
	public tk2dSprite laterButtonSprite;
	public tk2dTextMesh descText;
	public tk2dTextMesh okText;
	public tk2dTextMesh laterText;
	public tk2dSlicedSprite bg;
	public ResultMenuController rMC;

	/// <summary>
	/// The background sits one above the base layer, text and button sprites two above, and button
	/// labels three above so they draw over their buttons.
	/// </summary>
	private void MoveToLayer(int layer) {
		bg.SortingOrder = layer + 1;
		descText.SortingOrder = layer + 2;
		okButtonSprite.SortingOrder = layer + 2;
		okText.SortingOrder = layer + 3;
		laterButtonSprite.SortingOrder = layer + 2;
		laterText.SortingOrder = layer + 3;
	}

	// Use this for initialization
	void Awake () {
		okButton.sendMessageTarget = gameObject;
		okButton.SendMessageOnClickMethodName = "Confirm";
		laterButton.sendMessageTarget = gameObject;
		laterButton.SendMessageOnClickMethodName = "Later";
		descText.SetText(LanguageManager.GetText("connection.desc.google"));
		okText.SetText(LanguageManager.GetText("button.yes"));
		laterText.SetText(LanguageManager.GetText("button.later"));
		MoveToLayer(GameController.Instance.GetNextHighestSortLayer() + 1);
		StartCoroutine(CoToggleMenu(true));
	}

	void Confirm () {
		rMC.checkingCanConnectDone = true;
		rMC.canConnect = true;
		StartCoroutine(CoToggleMenu(false));
	}

	void Later () {
		rMC.checkingCanConnectDone = true;
		rMC.canConnect = false;
		// Only the later choice is persisted, so that refusal is kept in saved preferences.
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("autoConnectDisabled",true);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
		StartCoroutine(CoToggleMenu(false));
	}

	public void ToggleButtons(bool active) {
		// Every object tagged resultButton must carry a BoxCollider, or GetComponent returns null
		// and the loop throws.
		GameObject[] resultButtons = GameObject.FindGameObjectsWithTag("resultButton");
		foreach(GameObject go in resultButtons) {
			go.GetComponent<BoxCollider>().enabled = active;
		}
	}

	IEnumerator CoToggleMenu(bool display) {
		if(display) {
			ToggleButtons(false);
			transform.DOLocalMove(new Vector3(0,-(UIUtility.GetScreenHeight()/2),0),0.5f).SetEase(Ease.OutBack);
		} else {
			transform.DOLocalMove(new Vector3(0,3000,0),0.25f).SetEase(Ease.InSine);
			// Waits slightly longer than the 0.25 second exit tween, so buttons return and the
			// object is destroyed only after it has left the screen.
			yield return new WaitForSeconds(0.3f);
			ToggleButtons(true);
			Destroy(gameObject);
		}
	}
}
