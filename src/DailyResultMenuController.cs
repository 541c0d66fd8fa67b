/*
 * Shows the results panel once the daily has been played: a countdown to the end of the day, the
 * day's score table and the player's own entry. Display starts the slide-in and two independent
 * request coroutines, both keyed by the date in "fixedDailyGameTime". Closing slides the panel
 * out, re-enables the main buttons and destroys it.
 */
using System;
using System.Collections;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Json.NET target for one player's row, mapped by property name.
/// </summary>
public class DailyUserHighscores
{
    public int score { get; set; }
    public int potionScore { get; set; }
    public int combinedScore { get; set; }
    public string playername { get; set; }
    public string potionIconData { get; set; }
	public int rank { get; set; }
}

/// <summary>
/// Wrapper for the getUserScore response, whose row sits under a "DailyUserHighscores" key.
/// </summary>
public class RootObject
{
    public DailyUserHighscores DailyUserHighscores { get; set; }
}

public class DailyResultMenuController : MonoBehaviour {
	public tk2dTextMesh descText;
	public tk2dUIItem closeButton;
	public tk2dTextMesh errorText;

	public tk2dUIScrollableArea scrollUI;
	public Transform content;
	public GameObject resultItemPrefab;

	public tk2dTextMesh userRank;
	public tk2dTextMesh userScore;
	public tk2dTextMesh userPotionScore;
	public tk2dTextMesh userName;
	
	public tk2dSprite goldIcon;
	public tk2dSprite potionIcon;
	public tk2dSprite potionIconSec;

	public tk2dTextMesh userErrorText;

	public void Display(DateTime time) {
		name = "DailyResultMenu";
		// Close is private, but SendMessage still reaches it by name.
		closeButton.sendMessageTarget = gameObject;
		closeButton.SendMessageOnClickMethodName = "Close";

		errorText.SetText(LanguageManager.GetText("error.loading.highscores"));

		string descStr = LanguageManager.GetText("error.done");
		descStr += "\n";

		// The target is 23:59:59 of the same day, so at 22:30:00 the countdown reads 1h 29m 59s.
		DateTime tomorrow = new DateTime(time.Year,time.Month,time.Day,23,59,59);
		TimeSpan timeLeft = tomorrow - time;

		descStr += timeLeft.Hours + "h " + timeLeft.Minutes + "m " + timeLeft.Seconds + "s";

		descText.SetText(descStr);

		StartCoroutine(CoToggle(true));

		StartCoroutine(CoDisplayDailyScores());	
		StartCoroutine(CoDisplayUserScore());	
	}

	private IEnumerator CoDisplayDailyScores() {
		print("display highscores");

		errorText.SetText(LanguageManager.GetText("error.loading"));

		DateTime fixedDailyTime = Convert.ToDateTime(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("fixedDailyGameTime"));

		string url = "http://game-server.example/alchemist/displayDailyScores.php?year=" + fixedDailyTime.Year + "&month=" + fixedDailyTime.Month + "&day=" + fixedDailyTime.Day;
		WWW www = new WWW(url);
		yield return www;

		if (www.error == null) {
			Highscores scores = JsonConvert.DeserializeObject<Highscores>(www.text);

			// A null result, such as a JSON "null" body, shows the empty message.
			if(scores == null) {
				print("empty");
				errorText.SetText(LanguageManager.GetText("error.highscores.empty"));
			}
			else {
				print("displayTable");

				// Rows start at x 640, y -100 and step 180 down, so row 3 sits at y -460. Each
				// rank is the list position plus one.
				int posX = 640;
				int posY = -100;

				for(int i = 0; i < scores.scores.Count; i++) {
					ResultItemController item = Instantiate(resultItemPrefab).GetComponent<ResultItemController>();
					item.transform.parent = content;
					item.transform.localPosition = new Vector3(posX,posY,76f);
					item.MoveToLayer(55);
					item.Display((i + 1),scores.scores[i].score,scores.scores[i].potionScore, scores.scores[i].playername, scores.scores[i].potionIconData);
					item.potionText.scale = Vector3.one;
					
					posY -= 180;
				}

				// The scroll length is recomputed only when rows were added; an empty list shows
				// the empty message instead.
				if(scores.scores.Count > 0) {
					scrollUI.CalculateContentLength(20f);

					errorText.SetText(string.Empty);
				}
				else {
					errorText.SetText(LanguageManager.GetText("error.highscores.empty"));
				}
			}
		}
		else {
			print("couldn load daily highscores");

			errorText.SetText(LanguageManager.GetText("error.highscores.load"));
		}

		yield return null;
	}

	private IEnumerator CoDisplayUserScore() {
		// The player's row stays hidden until its data arrives.
		userRank.gameObject.SetActive(false); 
		userScore.gameObject.SetActive(false); 
		userPotionScore.gameObject.SetActive(false); 
		userName.gameObject.SetActive(false);

		potionIcon.gameObject.SetActive(false); 
		potionIconSec.gameObject.SetActive(false); 
		goldIcon.gameObject.SetActive(false);

		print("display user score");

		userErrorText.SetText(LanguageManager.GetText("error.loading"));

		DateTime fixedDailyTime = Convert.ToDateTime(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("fixedDailyGameTime"));

		string url = "http://game-server.example/alchemist/getUserScore.php?year=" + fixedDailyTime.Year + "&month=" + fixedDailyTime.Month + "&day=" + fixedDailyTime.Day + "&id=" + CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("ID");
		WWW www = new WWW(url);
		yield return www;

		if (www.error == null) {
			string checker = System.Text.RegularExpressions.Regex.Replace(www.text, @"\s+", "");

			// The server answers "empty", whitespace aside, when this ID has no score that day.
			if (checker != "empty") {
				userErrorText.SetText(string.Empty);

				RootObject user = JsonConvert.DeserializeObject<RootObject>(www.text);

				print(user.DailyUserHighscores.playername);

				userRank.gameObject.SetActive(true); 
				userScore.gameObject.SetActive(true); 
				userPotionScore.gameObject.SetActive(true); 
				userName.gameObject.SetActive(true);

				potionIcon.gameObject.SetActive(true); 
				potionIconSec.gameObject.SetActive(true); 
				goldIcon.gameObject.SetActive(true);

				userRank.SetText(user.DailyUserHighscores.rank.ToString() + ".");
				userScore.SetText(user.DailyUserHighscores.score.ToString());
				userPotionScore.SetText(user.DailyUserHighscores.potionScore.ToString());
				userName.SetTextWithMaxLines(user.DailyUserHighscores.playername,1);

				userName.scale = Vector3.one;

				// The icon data holds up to two sprite names separated by "/", the second being
				// "empty" when unused. With fewer than two parts, a debug event is logged and the
				// second icon stays visible with its current sprite.
				string[] str = user.DailyUserHighscores.potionIconData.Split('/');

				potionIcon.SetSprite(str[0]);

				potionIconSec.gameObject.SetActive(true);

				if(str.Length < 2) {
					GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Debug, "potion icon data not 2 types");
				}
				else {
					if(str[1] != "empty") {
						potionIconSec.SetSprite(str[1]);
					}
					else {
						potionIconSec.gameObject.SetActive(false);
					}
				}
			}
			else {
				userErrorText.SetText(LanguageManager.GetText("error.highscores.empty"));
			}
		}
		else {
			userErrorText.SetText(LanguageManager.GetText("error.highscores.load"));

		}
		yield return null;
	}


	private void Close() {
		StartCoroutine(CoToggle(false));
	}

	public IEnumerator CoToggle(bool display) {
		if(display) {
			transform.DOLocalMove(new Vector3(0f, -(UIUtility.GetScreenHeight() / 2), 0f), 1f).SetEase(Ease.OutBack);
		}
		else {
			// The content is hidden before the 0.5 s slide-out starts. After 0.4 s the main
			// buttons, which DailyController.Load disabled, are re-enabled and the panel is
			// destroyed.
			content.gameObject.SetActive(false);

			transform.DOLocalMove(new Vector3(0f, 3000f, 0f), 0.5f).SetEase(Ease.InOutSine);
			yield return new WaitForSeconds(0.4f);
		
			ToggleMainUIInteraction(true);
			Destroy(gameObject);
		}
	}

	private void ToggleMainUIInteraction(bool active) {
		GameObject[] buttons = GameObject.FindGameObjectsWithTag("button");

		foreach(GameObject button in buttons) {
			button.GetComponent<BoxCollider>().enabled = active;
		}
	}
	
}
