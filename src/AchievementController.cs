/*
 * Shows the three daily achievements stored in ObscuredPrefs, with lock overlays and a
 * completed-tasks count. Start builds the slot arrays and shows loading text. It then draws the
 * stored achievements at once if "DailyAchievementsReady" is set; otherwise it asks
 * DailyTasksManager to check tasks and call DisplayAchievements back.
 */
using UnityEngine;

public class AchievementController : MonoBehaviour  {
	
	public tk2dTextMesh achievement0Text;
	public tk2dTextMesh achievement1Text;
	public tk2dTextMesh achievement2Text;
	public tk2dSprite achievement0Box;
	public tk2dSprite achievement1Box;
	public tk2dSprite achievement2Box;

	public tk2dSprite achievement1BlockerBox;
	public tk2dSprite achievement2BlockerBox;

	public tk2dTextMesh achievementBlocker1Text;
	public tk2dTextMesh achievementBlocker2Text;

	public tk2dTextMesh completedText;

	private tk2dTextMesh[] texts;
	private tk2dSprite[] boxes;

	private System.DateTime fixedServerTime;

	public AchievementCreator achievementCreator;

	/// <summary>
	/// The arrays must exist before DisplayAchievements runs, since it indexes texts and boxes by
	/// the same slot number, 0 to 2, used in the "achievement" + i pref keys.
	/// </summary>
	private void Start() {
		texts = new tk2dTextMesh[] {achievement0Text, achievement1Text, achievement2Text};
		boxes = new tk2dSprite[] {achievement0Box, achievement1Box, achievement2Box};

		for(int i = 0; i < texts.Length; i++) {
			texts[i].text = LanguageManager.GetText("achievement.loading");
			texts[i].Commit();
		}

		completedText.SetText(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("dailyTasksHighscore").ToString());

		// Setting "isUnlocked" hides the overlays on slots 1 and 2; slot 0 has no overlay.
		if(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("isUnlocked")) {
			achievement1BlockerBox.gameObject.SetActive(false);
			achievementBlocker1Text.gameObject.SetActive(false);

			achievement2BlockerBox.gameObject.SetActive(false);
			achievementBlocker2Text.gameObject.SetActive(false);
		}
		else {
			achievementBlocker1Text.SetText(LanguageManager.GetText("achievement.blocker.desc"));
			achievementBlocker2Text.SetText(LanguageManager.GetText("achievement.blocker.desc"));
		}

		if(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("DailyAchievementsReady")) {
			DisplayAchievements("ok");
		}
		else {
			DailyTasksManager.Instance.CheckDailyTasks(DisplayAchievements);
		}
	}

	/// <summary>
	/// The message "error" fills every slot with the load-error text. Any other message, such as
	/// "ok", draws each slot from its stored description in at most 3 lines. A slot whose Complete
	/// flag is set shows the completed text instead and gets the tinted box.
	/// </summary>
	public void DisplayAchievements(string msg) {
		Color32 color = new Color32(132,249,218,255);
		Color32 white = new Color32(255,255,255,255);

		if(msg == "error") {
			for(int i = 0; i < texts.Length; i++) {
				texts[i].text = LanguageManager.GetText("achievement.load.error");
				texts[i].Commit();
			}
		}
		else {
			for(int i = 0; i < texts.Length; i++) {
				texts[i].SetTextWithMaxLines(AchievementManager.Instance.GetAchievementDescriptionForAchievement(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("achievement" + i)), 3);

				if(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("achievement" + i + "Complete")) {
					texts[i].SetText(LanguageManager.GetText("dailyachievement.complete"));
					boxes[i].color = color;
				}
				else {
					boxes[i].color = white;
				}
			}
		}
	}
}
