/*
 * Shows the pause menu. It fills three daily achievement slots from stored preferences, colours
 * finished ones and greys out slots 1 and 2 unless the device is unlocked. It then wires the
 * close, quit and restart buttons and slides the panel onto the screen. While the menu is open,
 * other UI buttons and card dragging are off; CoToggleMenu(false) turns them back on after sliding
 * the panel away and returns it to the pool.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSON;
using Newtonsoft.Json;
using PathologicalGames;
using DG.Tweening;

public class PauseMenuController : MonoBehaviour 
{
	// Achievement menu UI Components
	public tk2dUIItem closeButton;
	public tk2dUIItem quitButton;
	public tk2dUIItem restartButton;

	//achievement colours
	public tk2dTextMesh achievement0Text;
	public tk2dTextMesh achievement1Text;
	public tk2dTextMesh achievement2Text;	
	
	public tk2dSprite achievement0Box;
	public tk2dSprite achievement1Box;
	public tk2dSprite achievement2Box;


	//grayout BG
	public tk2dTextMesh achievement1BlockerText;
	public tk2dTextMesh achievement2BlockerText;
	public tk2dSprite achievement1BlockerBox;
	public tk2dSprite achievement2BlockerBox;

	tk2dTextMesh[] texts;
	tk2dSprite[] boxes;


	public tk2dSlicedSprite bg;
	public tk2dTextMesh achievementText;

	public tk2dSprite restartButtonBg;
	public tk2dTextMesh restartButtonText;

	public tk2dSprite closeButtonBg;
	public tk2dTextMesh closeButtonText;
	
	public tk2dSprite quitButtonBg;
	public tk2dTextMesh quitButtonText;

	public tk2dSprite adCounterUI;
	public tk2dTextMesh adCounterText;

	public void DisplayAchievements(string msg)
	{
		// Rebuilt on each call so that slot i pairs text i with box i.
		texts = new tk2dTextMesh[3] { achievement0Text, achievement1Text, achievement2Text };
		boxes = new tk2dSprite[3] { achievement0Box, achievement1Box, achievement2Box };

		Color32 green = new Color32(132, 249, 218, 255);
		Color32 white = new Color32(255, 255, 255, 255);

		// For "error", all three slots show the load error text and the box colours are left as
		// they were.
		if (msg == "error")
		{
			for (int i = 0; i < texts.Length; i++)
			{
				texts[i].text = LanguageManager.GetText("achievement.load.error");
				texts[i].Commit();
			}
		}
		else
		{
			List<int> completeList = AchievementManager.Instance.CheckAchievementsComplete();

			for (int i = 0; i < texts.Length; i++)
			{
				// The achievement id for slot i comes from the "achievement" + i preference, and
				// its description is limited to three lines.
				texts[i].SetTextWithMaxLines(AchievementManager.Instance.GetAchievementDescriptionForAchievement(ObscuredPrefs.GetString("achievement" + i)), 3);
		
				// Stored completion wins and swaps the description for the completed label.
				// Otherwise a slot the achievement manager counts as complete turns green with its
				// description kept, and the rest turn white.
				if (ObscuredPrefs.GetBool("achievement" + i + "Complete"))
				{
					texts[i].SetText(LanguageManager.GetText("dailyachievement.complete"));
					boxes[i].color = green;
				}
				else if (completeList.Contains(i))
				{
					boxes[i].color = green;
				}
				else
				{
					boxes[i].color = white;
				}
			}
		}
		
		//Blocked slot 1 and 2 if device is not 'unlocked'
		if (ObscuredPrefs.GetBool("isUnlocked"))
		{
			achievement1BlockerBox.gameObject.SetActive(false);
			achievement1BlockerText.gameObject.SetActive(false);
			achievement2BlockerBox.gameObject.SetActive(false);
			achievement2BlockerText.gameObject.SetActive(false);
		}
		else
		{
			// On a locked device the blockers stay visible and show the localized explanation.
			achievement1BlockerText.SetText(LanguageManager.GetText("achievement.blocker.desc"));
			achievement2BlockerText.SetText(LanguageManager.GetText("achievement.blocker.desc"));
		}
	}

	/// <summary>
	/// Stacks the menu parts above a base sorting order: background at layer, header and button
	/// backgrounds +1, button labels +2, achievement boxes and ad counter +3, their texts +4,
	/// blocker boxes +5 and blocker texts +6. Example: layer 100 puts the blocker texts at 106, on
	/// top of the menu.
	/// </summary>
	void MoveMenuToLayer(int layer)
	{
		bg.SortingOrder = layer;

		achievementText.SortingOrder = layer + 1;
		
		closeButtonBg.SortingOrder = layer + 1;
		closeButtonText.SortingOrder = layer + 2;

		quitButtonBg.SortingOrder = layer + 1;
		quitButtonText.SortingOrder = layer + 2;

		restartButtonBg.SortingOrder = layer + 1;
		restartButtonText.SortingOrder = layer + 2;

		adCounterUI.SortingOrder = layer + 3;
		adCounterText.SortingOrder = layer + 4;

		achievement0Box.SortingOrder = layer + 3;
		achievement0Text.SortingOrder = layer + 4;

		achievement1Box.SortingOrder = layer + 3;
		achievement1Text.SortingOrder = layer + 4;

		achievement2Box.SortingOrder = layer + 3;
		achievement2Text.SortingOrder = layer + 4;

		achievement1BlockerBox.SortingOrder = layer + 5;
		achievement1BlockerText.SortingOrder = layer + 6;

		achievement2BlockerBox.SortingOrder = layer + 5;
		achievement2BlockerText.SortingOrder = layer + 6;
	}

	public void Display () 
	{
		UIUtility.ToggleButtons(false);
		// Card dragging stays off while the menu is open; CoToggleMenu(false) turns it back on.
		GameController.Instance.interactionController.canDrag = false;
		
		// -- DAILY FIXED TIME FOR JUST DISPLAY
		DateTime fixedDailyTime = DateTime.Now;
		// The date shown is the stored fixedDailyTime when daily achievements are ready, otherwise
		// the current local time.
		if (ObscuredPrefs.GetBool("DailyAchievementsReady"))
			fixedDailyTime = System.Convert.ToDateTime(ObscuredPrefs.GetString("fixedDailyTime"));		

		if(ObscuredPrefs.GetBool("DailyAchievementsReady"))
			DisplayAchievements("ok");
		else
			DisplayAchievements("error");

		adCounterText.SetText(ObscuredPrefs.GetInt("AdCounter").ToString());
		// The buttons call Close, Quit or Restart on this object by method name, so renaming those
		// methods breaks the buttons.
		closeButton.sendMessageTarget = gameObject;
		closeButton.SendMessageOnClickMethodName = "Close";

		quitButton.sendMessageTarget = gameObject;
		quitButton.SendMessageOnClickMethodName = "Quit";

		restartButton.sendMessageTarget = gameObject;
		restartButton.SendMessageOnClickMethodName = "Restart";



		//HIDE BUTTONS
		if(ObscuredPrefs.GetString("gameMode") == "daily" || ObscuredPrefs.GetString("gameMode") == "tutorial")
		{
			// Daily and tutorial modes never offer restart, and quit is centred at x 0.
			restartButton.gameObject.SetActive(false);
			quitButton.transform.localPosition = new Vector3(0, quitButton.transform.localPosition.y, quitButton.transform.localPosition.z);
		}
		else if(ObscuredPrefs.GetString("gameMode") != "daily" && !ObscuredPrefs.GetBool("isUnlocked") && ObscuredPrefs.GetInt("AdCounter") <= 0)
		{
			// In other modes, a locked device with no ad counter left also loses restart.
			restartButton.gameObject.SetActive(false);
			quitButton.transform.localPosition = new Vector3(0, quitButton.transform.localPosition.y, quitButton.transform.localPosition.z);
		}	

		//HIDE AD COUNTER BOX
		if(ObscuredPrefs.GetBool("isUnlocked"))
			adCounterUI.gameObject.SetActive(false);

		// Day, month and year are joined with slashes and no zero padding, followed by the
		// localized description.
		achievementText.text = fixedDailyTime.Day + "/" + fixedDailyTime.Month + "/" + fixedDailyTime.Year + "\n" + LanguageManager.GetText("dailyachievement.desc");
		achievementText.Commit();

		quitButtonText.SetText(LanguageManager.GetText("button.quit"));
		restartButtonText.SetText(LanguageManager.GetText("button.restart"));

		// 50 above the next free sorting layer, so the whole menu draws over the cards.
		MoveMenuToLayer(GameController.Instance.GetNextHighestSortLayer() + 50);

		StartCoroutine(CoToggleMenu(true));
	}

	void Close()
	{
		StartCoroutine(CoToggleMenu(false));
	}

	void Restart()
	{
		// Each restart uses one unit of the ad counter, saved at once.
		ObscuredPrefs.SetInt("AdCounter", ObscuredPrefs.GetInt("AdCounter") - 1);
		ObscuredPrefs.Save();

		SaveStateManager.Instance.DeleteGameState();

		GameController.Instance.Restart();
		StartCoroutine(CoToggleMenu(false));
	}

	void Quit()
	{
		SaveStateManager.Instance.DeleteGameState();

		if (AudioController.IsPlaying("GameAmbient"))
			AudioController.Stop("GameAmbient", 1f);

		ObscuredPrefs.SetString("sceneToLoad", "MainScene");
		// The loading scene gets a sorting order 50 above the menu's top text, so it covers the
		// menu.
		LoadManager.Instance.LoadScene("LoadScene", achievement2BlockerText.SortingOrder + 50);
	}

	/// <summary>
	/// Opening slides the panel to y = -(screen height / 2) over 0.5 s and returns at once. Closing
	/// slides it up to y 3000, waits for that tween, re-enables buttons and dragging, then despawns
	/// the panel.
	/// </summary>
	public IEnumerator CoToggleMenu(bool display)
	{
		if(display)
		{
			transform.DOLocalMove(new Vector3(0, -(UIUtility.GetScreenHeight()/2), 0), 0.5f).SetEase(Ease.OutBack);
		}
		else
		{
			transform.DOLocalMove(new Vector3(0, 3000, 0), 0.5f).SetEase(Ease.InSine);
			yield return new WaitForSeconds(0.5f);

			UIUtility.ToggleButtons(true);
			GameController.Instance.interactionController.canDrag = true;

			PoolManager.Pools["Pool"].Despawn(transform);
		}
	}
}
