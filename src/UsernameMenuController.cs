/*
 * Runs the name-entry popup. Setup slides it onto the screen, and each text change copies the
 * field's text into usernameInput. The OK button strips the entry down to ASCII letters and
 * digits and, when any are left, saves it as "username", sets usernameInputDone, then slides the
 * popup away and destroys it.
 */
using DG.Tweening;
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Text.RegularExpressions;
using System.Collections;

public class UsernameMenuController : MonoBehaviour 
{

	private string usernameInput;

	public tk2dUITextInput textInput;

	public tk2dUIItem okButton;

	public tk2dTextMesh descText;

	/// <summary>
	/// Becomes true only after a non-empty entry is saved; nothing here resets it.
	/// </summary>
	public bool usernameInputDone;

	private void Start()
	{
		textInput.SendMessageTarget = this.gameObject;
		textInput.SendMessageOnTextChangeMethodName = "UpdateInputText";
		okButton.sendMessageTarget = this.gameObject;
		okButton.SendMessageOnClickMethodName = "SaveUserName";
		descText.SetText(LanguageManager.GetText("daily.username.desc"));
	}

	public void Setup()
	{
		StartCoroutine(CoToggleMenu(true));
	}

	private void UpdateInputText()
	{
		this.usernameInput = textInput.Text;
	}

	private void SaveUserName()
	{
		this.usernameInput = textInput.Text;

        // An entry without letters or digits does nothing and leaves the popup open. Whitespace is
        // removed, then every remaining non-alphanumeric run, so "Ann-Marie 2" becomes "AnnMarie2".
        if (!String.IsNullOrEmpty(this.usernameInput))
		{
            print(this.usernameInput);
            string sNewName = Regex.Replace(this.usernameInput, @"\s+", String.Empty);
            sNewName = Regex.Replace(sNewName, @"[^0-9a-zA-Z]+", String.Empty);
            print(sNewName);
			if (sNewName == String.Empty)
				return;
			ObscuredPrefs.SetString("username", sNewName);
			ObscuredPrefs.Save();
			this.usernameInputDone = true;
			StartCoroutine(CoToggleMenu(false));
		}

	}
			
	private IEnumerator CoToggleMenu(bool display)
	{
		if (display == true)
		{
			// The y target uses integer division: a height of 2048 gives -1024.
			transform.DOLocalMove( new Vector3(0f, -UIUtility.GetScreenHeight() /2, 0f), 0.2f, false).SetEase(Ease.OutBack);
		}
		else
		{
			transform.DOLocalMove( new Vector3(0f, 2000f, 0f), 0.4f, false).SetEase(Ease.OutBack);
			// Waits 0.5 s so the 0.4 s exit tween finishes before the object is destroyed.
			yield return new WaitForSeconds(0.5f);

			Destroy(gameObject);
		}
	}
}
