// One short test per job of the game, played from the start with typed commands.
using System;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using GAF.Core;
using UnityEngine;
using Xunit;

public class GameTests
{
	/// <summary>
	/// Returns everything written to the Play's log since launch: the engine's own lines and the
	/// printed output of every Do call, so an assert can find a line logged by any earlier command.
	/// </summary>
	static string Log(Play play) { return play.Log.ToString(); }

	[Fact]
	public void IntroPlaysItsTimelineAndLeadsIntoTheTutorialOnFirstLaunch()
	{
		// A fresh Play with no prefs and no ToMainMenu call is a first launch, so tutorialDone has
		// not been set yet.
		using (var play = new Play())
		{
			var intro = GameObject.Find("IntroController").GetComponent<IntroController>();
			Assert.Equal(0f, intro.startText.color.a);
			// 23 seconds of simulated time let the intro timeline finish: logo and start text at
			// alpha 1 (compared to 2 decimals) and the shop strip moved past x -5000.
			play.Do("wait 23");
			Assert.Equal(1f, intro.logo.color.a, 2);
			Assert.Equal(1f, intro.startText.color.a, 2);
			Assert.True(intro.shopsCont.localPosition.x < -5000f);
			foreach (string sound in new[] { "MarketAmbient", "step0", "step1", "introTitle" }) Assert.Contains("[audio] " + sound, Log(play));
			// On a first launch the touch after the intro opens the game scene in tutorial mode,
			// and tutorialDone is already saved as true.
			play.Do("touch", "wait 3");
			Assert.Contains("scene: GameScene", play.Screen());
			Assert.Equal("tutorial", ObscuredPrefs.GetString("gameMode"));
			Assert.True(ObscuredPrefs.GetBool("tutorialDone"));
		}
	}

	[Fact]
	public void LoadingScreenCleansTexturesAndHidesItsOverlay()
	{
		// One credit pays for the Play tap below, and tutorialDone set by hand makes the first
		// touch lead to the main menu instead of the tutorial.
		using (var play = new Play(setPrefs: () => { ObscuredPrefs.SetInt("AdCounter", 1); ObscuredPrefs.SetBool("tutorialDone", true); }))
		{
			// 0.2 s after the touch the overlay is mid-fade: black (red 0) with both the overlay
			// and the flame still partly transparent.
			play.Do("touch", "wait 0.2");
			var overlay = LoadManager.Instance.loadOverlay;
			Assert.True(overlay.overlay.color.r == 0f && overlay.overlay.color.a < 1f && overlay.flame.color.a < 1f);
			play.Do("wait 3", "tap btnPlay", "wait 8");
			Assert.NotEmpty(TextureManager.Instance.clips);
			// Quitting shows the overlay first; the clips are only emptied and the overlay hidden
			// after the following 3 s.
			play.Do("tap pauseButton", "wait 1", "tap quitButton", "wait 0.3");
			Assert.True(LoadManager.Instance.loadOverlay.gameObject.activeSelf);
			play.Do("wait 3");
			Assert.Empty(TextureManager.Instance.clips);
			Assert.False(LoadManager.Instance.loadOverlay.gameObject.activeSelf);
			// The \r characters are removed because WriteLine may end lines with \r\n, which would
			// break the two-line match of LoadScene directly followed by MainScene.
			Assert.Contains("[scene] LoadScene\n[scene] MainScene", Log(play).Replace("\r", ""));
		}
	}

	[Fact]
	public void MainMenuShowsTextsCreditsLocksMusicAndTheDailyLabel()
	{
		// A stored daily game time equal to the current moment is the case in which the daily
		// button reads Daily Scores.
		using (var server = new Server())
		using (var play = new Play(server, setPrefs: () =>
		{
			ObscuredPrefs.SetInt("AdCounter", 2);
			ObscuredPrefs.SetString("fixedDailyGameTime", DateTime.Now.ToString());
		}).ToMainMenu())
		{
			string screen = play.Screen();
			foreach (string text in new[] { "btnPlayText: Play", "adCounter: 2", "headlineText: Daily Tasks", "btnDailyText: Daily Scores", "btnUnlockText: Unlock" })
				Assert.Contains(text, screen);
			Assert.DoesNotContain("btnRestoreText", screen);
			var main = MainController.Instance;
			// isUnlocked is never set here, so both lock icons show and the potion UI stays
			// hidden.
			Assert.True(main.lockIconDaily.gameObject.activeInHierarchy && main.lockIconPotionBook.gameObject.activeInHierarchy);
			Assert.False(main.PotionUI.activeInHierarchy);
			Assert.True(AudioController.IsPlaying("MainAmbient") && AudioController.IsPlaying("theme") && AudioController.IsPlaying("burner"));
		}
	}

	[Fact]
	public void PlaySpendsACreditAndOffersTheUnlockWithoutOne()
	{
		using (var play = new Play(setPrefs: () => ObscuredPrefs.SetInt("AdCounter", 1)).ToMainMenu())
		{
			// Playing spends the only credit: AdCounter goes from 1 to 0.
			play.Do("tap btnPlay", "wait 8");
			Assert.Contains("scene: GameScene", play.Screen());
			Assert.Equal(0, ObscuredPrefs.GetInt("AdCounter"));
			// With 0 credits left, a second Play tap keeps the main scene and shows the normal
			// unlock description.
			play.Do("tap pauseButton", "wait 1", "tap quitButton", "wait 4", "tap btnPlay", "wait 2");
			string screen = play.Screen();
			Assert.Contains("scene: MainScene", screen);
			Assert.Contains(LanguageManager.GetText("unlock.desc.normal"), screen);
		}
	}

	[Fact]
	public void UnlockOfferShowsTheVideoErrorUntilAVideoIsReadyThenAVideoGivesThreeCredits()
	{
		using (var play = new Play(setPrefs: () => ObscuredPrefs.SetBool("tutorialDone", true)))
		{
			// No credits are set, so Play opens the unlock offer; right after launch no video is
			// ready yet and watching shows the video error.
			play.Do("touch", "wait 1", "tap btnPlay", "wait 1", "tap watchButton", "wait 1");
			Assert.Contains(LanguageManager.GetText("videoAdError"), play.Screen());
			// After 6 more seconds a video is ready; watching it leads into the game scene with
			// AdCounter reading 3.
			play.Do("tap closeButton", "wait 6", "tap btnPlay", "wait 2", "tap watchButton", "wait 3");
			Assert.Contains("scene: GameScene", play.Screen());
			Assert.Equal(3, ObscuredPrefs.GetInt("AdCounter"));
		}
	}

	[Fact]
	public void SettingsToggleSoundMusicAndPowerSaveAndReplayTheTutorial()
	{
		using (var play = new Play().ToMainMenu())
		{
			// Each button is tapped once, turning sound and music off and power save on.
			play.Do("tap btnSettings", "wait 1", "tap soundButton", "tap musicButton", "tap powerSaveButton");
			string screen = play.Screen();
			Assert.Contains("Sound: off", screen);
			Assert.Contains("Music: off", screen);
			Assert.True(!ObscuredPrefs.GetBool("sound") && ObscuredPrefs.GetBool("powerSave"));
			// Power save caps the frame rate at 30; the next test shows 60 with it off.
			Assert.Equal(30, Application.targetFrameRate);
			Assert.Equal(0f, AudioController.GetCategoryVolume("Sound"));
			Assert.Equal(0f, AudioController.GetCategoryVolume("Music"));
			// A second tap on each turns sound and music back on, and the music pref is saved as
			// true.
			play.Do("tap soundButton", "tap musicButton");
			Assert.Equal(1f, AudioController.GetCategoryVolume("Music"));
			Assert.True(ObscuredPrefs.GetBool("music"));
			play.Do("tap closeButton", "wait 1");
			Assert.Null(GameObject.Find("SettingsMenu"));
			// The settings tutorial button starts the game scene in tutorial mode even though the
			// tutorial was already done.
			play.Do("tap btnSettings", "wait 1", "tap tutorialButton", "wait 3");
			Assert.Contains("scene: GameScene", play.Screen());
			Assert.Equal("tutorial", ObscuredPrefs.GetString("gameMode"));
		}
	}

	[Fact]
	public void SavedSoundMusicAndPowerSaveAreAppliedAtLaunch()
	{
		string prefs;
		using (var play = new Play().ToMainMenu())
		{
			// The prefs file path is kept so the second launch can reuse the same saved settings.
			prefs = play.prefs;
			play.Do("tap btnSettings", "wait 1");
			foreach (string text in new[] { "Sound: on", "Music: on", "Power save: off" }) Assert.Contains(text, play.Screen());
			Assert.True(AudioController.GetCategoryVolume("Sound") == 1f && AudioController.GetCategoryVolume("Music") == 1f);
			Assert.Equal(60, Application.targetFrameRate);
			// Music off and power save on are saved to the prefs file before this Play is
			// disposed.
			play.Do("tap musicButton", "tap powerSaveButton");
		}
		// Passing prefsFile keeps the file instead of deleting it, so the saved settings apply
		// during the intro, before ToMainMenu is even called.
		using (var play = new Play(prefsFile: prefs))
		{
			Assert.Equal(0f, AudioController.GetCategoryVolume("Music"));
			Assert.Equal(30, Application.targetFrameRate);
			Assert.DoesNotContain("[audio] MarketAmbient", Log(play));
			play.ToMainMenu().Do("tap btnSettings", "wait 1");
			Assert.Contains("Music: off", play.Screen());
		}
	}

	[Fact]
	public void UnlockPurchaseIsRefusedAndTheButtonsWorkAgain()
	{
		using (var play = new Play().ToMainMenu())
		{
			// With no store answering, the purchase is logged but isUnlocked stays false, and the
			// Play button's collider is enabled again afterwards.
			play.Do("tap btnUnlock");
			Assert.Contains("[store] purchase", Log(play));
			Assert.False(ObscuredPrefs.GetBool("isUnlocked"));
			Assert.True(MainController.Instance.btnPlay.GetComponent<BoxCollider>().enabled);
			Assert.Contains("Unlock", play.Screen());
		}
	}

	[Fact]
	public void DailyChallengeAsksForANamePlaysUploadsAndThenShowsTheDaysResult()
	{
		using (var server = new Server())
		using (var play = new Play(server, setPrefs: () => ObscuredPrefs.SetBool("isUnlocked", true)).ToMainMenu())
		{
			// Confirming with no name typed brings back the name request.
			play.Do("tap btnDaily", "wait 1", "tap okButton", "wait 1");
			Assert.Contains(LanguageManager.GetText("daily.username.desc"), play.Screen());
			// A name made only of dashes, a space and an exclamation mark is refused, and no
			// username is saved.
			play.Do("type -- !", "tap okButton", "wait 1");
			Assert.Contains(LanguageManager.GetText("daily.username.desc"), play.Screen());
			Assert.Equal("", ObscuredPrefs.GetString("username"));
			// A name typed with a hyphen and a space is saved with only its letters and digits,
			// and the daily game starts.
			play.Do("type Ann-Marie 2", "tap okButton", "wait 8");
			Assert.Equal("AnnMarie2", ObscuredPrefs.GetString("username"));
			Assert.Equal("daily", ObscuredPrefs.GetString("gameMode"));
			play.PlayRound();
			play.Do("wait 3");
			// After the round the uploaded name is found in the server's data file.
			Assert.Contains("AnnMarie2", File.ReadAllText(server.DataFile));
			Assert.Contains("potionText: AnnMarie2", play.Screen());
			// Opening the daily again on the same day shows the player's rank 1, their name and
			// the already-done text.
			play.Do("tap laterButton", "wait 1", "tap quitButton", "wait 4", "tap btnDaily", "wait 2");
			string screen = play.Screen();
			Assert.Contains("userRank: 1.", screen);
			Assert.Contains("userName: AnnMarie2", screen);
			Assert.Contains(LanguageManager.GetText("error.done"), screen);
		}
	}

	[Fact]
	public void DailyChallengeShowsTheErrorWithoutServerAndTheOfferWhenLocked()
	{
		// With no Server, the proxy points at a free port where nothing answers, so the daily menu
		// shows both connection error texts.
		using (var play = new Play(setPrefs: () => ObscuredPrefs.SetBool("isUnlocked", true)).ToMainMenu())
		{
			play.Do("tap btnDaily", "wait 1");
			Assert.Contains(LanguageManager.GetText("daily.error.nointernet"), play.Screen());
			Assert.Contains(LanguageManager.GetText("achievement.load.error"), play.Screen());
			play.Do("tap closeButton", "wait 1");
			Assert.Null(GameObject.Find("DailyErrorMenu"));
		}
		// Without isUnlocked the daily button shows the daily unlock offer instead.
		using (var play = new Play().ToMainMenu())
		{
			play.Do("tap btnDaily", "wait 1");
			Assert.Contains(LanguageManager.GetText("unlock.desc.daily"), play.Screen());
		}
	}

	[Fact]
	public void DailyTasksAreDescribedAndCheckedAfterAWonGame()
	{
		using (var server = new Server())
		using (var play = new Play(server, setPrefs: () => ObscuredPrefs.SetInt("AdCounter", 1)).ToMainMenu())
		{
			var manager = AchievementManager.Instance;
			// Each of the three task slots shows the description built from the task string stored
			// in that slot's pref.
			for (int i = 0; i < 3; i++)
				Assert.Contains("achievement" + i + "Text: " + manager.GetAchievementDescriptionForAchievement(ObscuredPrefs.GetString("achievement" + i)), play.Screen());
			// isUnlocked is not set, so slot 1 shows the blocker text.
			Assert.Contains("achievementBlocker1Text: " + LanguageManager.GetText("achievement.blocker.desc"), play.Screen());
			// Task 0 is replaced with a string that RuleTests shows completing after one brewed
			// potion, so the single round below finishes it.
			ObscuredPrefs.SetString("achievement0", "3,0,1,empty,empty/empty");
			play.Do("tap btnPlay", "wait 8");
			play.PlayRound();
			play.Do("tap laterButton", "wait 3");
			Assert.True(ObscuredPrefs.GetBool("autoConnectDisabled"));
			Assert.True(ObscuredPrefs.GetBool("achievement0Complete"));
			// One completed task gives a daily task highscore of 1.
			Assert.Equal(1, ObscuredPrefs.GetInt("dailyTasksHighscore"));
			Assert.Contains(LanguageManager.GetText("dailyachievement.complete"), play.Screen());
		}
	}

	[Fact]
	public void NormalRoundPlaysToItsResult()
	{
		using (var play = new Play(setPrefs: () => ObscuredPrefs.SetInt("AdCounter", 1)).ToMainMenu())
		{
			play.Do("tap btnPlay", "wait 8");
			// The skip must bring a customer of another type to the front.
			string firstCustomer = play.GC.currentCustomer.customerType;
			play.Do("tap btnSkipQuest", "wait 3");
			Assert.NotEqual(firstCustomer, play.GC.currentCustomer.customerType);
			play.PlayRound();
			var metrics = AchievementManager.Instance.Metrics;
			// The total is rebuilt from every recorded potion's score and must equal the round's
			// total score; there is one created potion per metrics entry.
			int total = Enumerable.Range(0, metrics.Count).Sum(i => AchievementManager.Instance.GetPotionInfo(i).potionScore);
			Assert.Equal(total, play.GC.totalScore);
			Assert.Equal(metrics.Count, play.GC.createdPotions.Count);
			play.Do("wait 2");
			Assert.Contains("resultText: Result", play.Screen());
			// A total above 0 plays the win sound, and 0 plays the fail sound.
			Assert.Contains("[audio] " + (total > 0 ? "gameWon" : "gameFail"), Log(play));
		}
	}

	[Fact]
	public void SavedRoundResumesWhereItWas()
	{
		string prefs;
		string[] saved;
		// Two credits leave one for the second launch's Play tap after the first launch spends
		// one.
		using (var play = new Play(setPrefs: () => ObscuredPrefs.SetInt("AdCounter", 2)).ToMainMenu())
		{
			prefs = play.prefs;
			play.Do("tap btnPlay", "wait 8");
			play.PlayRound(turns: 2);
			// The 6 s wait lets the second brew finish before the state is read.
			play.Do("wait 6");
			saved = State(play.GC);
		}
		// Relaunching on the same prefs file and tapping Play must resume the identical round.
		using (var play = new Play(prefsFile: prefs).ToMainMenu())
		{
			play.Do("tap btnPlay", "wait 8");
			Assert.Equal(saved, State(play.GC));
		}
	}

	/// <summary>
	/// Snapshots the round as strings: score, needs, both customers, the four decks followed by the
	/// face-up cards, the metrics and the potion count, so Assert.Equal compares element by
	/// element.
	/// </summary>
	static string[] State(GameController gc)
	{
		return new[] { gc.totalScore.ToString(), string.Join(",", gc.customerNeeds), gc.currentCustomer.customerType, gc.nextCustomer.customerType,
			string.Join(",", gc.circleDeck.Concat(gc.squareDeck).Concat(gc.triangleDeck).Concat(gc.xDeck).Concat(gc.flippedCards.Select(c => c.cardString))),
			string.Join(",", AchievementManager.Instance.Metrics), gc.createdPotions.Count.ToString() };
	}

	[Fact]
	public void DailyGameHasTheSameDecksAndNeedsForEveryPlayer()
	{
		using (var server = new Server())
		{
			var games = new string[2];
			// Each player gets a new Play with its own fresh prefs file but shares the one server.
			for (int player = 0; player < 2; player++)
				using (var play = new Play(server, setPrefs: () => ObscuredPrefs.SetBool("isUnlocked", true)).ToMainMenu())
				{
					play.Do("tap btnDaily", "wait 1", "type Player" + player, "tap okButton", "wait 8");
					var gc = play.GC;
					// The four decks, the face-up cards, the customer's like and bonus, and the
					// needs queue are joined into one string per player, so any difference in
					// daily content fails the equality check.
					games[player] = string.Join(",", gc.circleDeck.Concat(gc.squareDeck).Concat(gc.triangleDeck).Concat(gc.xDeck).Concat(gc.flippedCards.Select(c => c.cardString)))
						+ "|" + gc.activeCustomerLike + gc.activeCustomerBonus + string.Join(",", gc.customerNeeds);
				}
			Assert.Equal(games[0], games[1]);
		}
	}

	[Fact]
	public void PauseMenuShowsTasksClosesRestartsWithACreditAndQuits()
	{
		using (var play = new Play(setPrefs: () => ObscuredPrefs.SetInt("AdCounter", 2)).ToMainMenu())
		{
			play.Do("tap btnPlay", "wait 8", "tap pauseButton", "wait 1");
			// The pause menu's task text starts with today's day of the month followed by a slash.
			Assert.Contains("achievementText: " + DateTime.Now.Day + "/", play.Screen());
			play.Do("tap closeButton", "wait 1");
			Assert.Null(GameObject.Find("PauseMenu"));
			// A circle card goes into the cauldron before the restart; the restart spends the
			// second credit (2, then 1 after Play, then 0) and starts clean, with no played cards
			// and four face-up cards.
			play.Do("drag circle", "tap pauseButton", "wait 1", "tap restartButton", "wait 4");
			Assert.Equal(0, ObscuredPrefs.GetInt("AdCounter"));
			Assert.Empty(play.GC.playCards);
			Assert.Equal(4, play.GC.flippedCards.Count);
			play.Do("tap pauseButton", "wait 1");
			// With no credits left, the pause menu hides its restart button.
			Assert.False(GameObject.Find("PauseMenu").GetComponent<PauseMenuController>().restartButton.gameObject.activeSelf);
			play.Do("tap quitButton", "wait 4");
			Assert.Contains("scene: MainScene", play.Screen());
			// Quitting through the pause menu clears the saved gameState.
			Assert.Equal("", ObscuredPrefs.GetString("gameState"));
		}
	}

	[Fact]
	public void ResultMenuKeepsTheTableSharesSubmitsAndAddsPotionsToTheBook()
	{
		using (var play = new Play(setPrefs: () =>
		{
			ObscuredPrefs.SetBool("isUnlocked", true);
			// Starting at 29, one finished round shows the rate prompt, which is logged as
			// answered REMIND and resets the counter to 0.
			ObscuredPrefs.SetInt("rateCounter", 29);
		}).ToMainMenu())
		{
			play.Do("tap btnPlay", "wait 8");
			play.PlayRound();
			// The ok button adds the round's potions to the book; a floater appears and is gone 2
			// s later.
			play.Do("tap okButton", "wait 1");
			Assert.NotNull(GameObject.Find("PotionBookFloater(Clone)"));
			play.Do("wait 2");
			Assert.Null(GameObject.Find("PotionBookFloater(Clone)"));
			int total = play.GC.totalScore;
			Assert.Contains("[google play] score " + total + " submitted to YOUR_TOTAL_LEADERBOARD_ID", Log(play));
			Assert.Contains("rankText: 1.", play.Screen());
			// The first entry in the local normal highscore table holds this round's total.
			Assert.Equal(total, JsonScore(ObscuredPrefs.GetString("highscoresnormal")));
			Assert.NotEmpty(PotionManager.Instance.potionCollection.potions);
			Assert.Contains("[rate] answered: REMIND", Log(play));
			Assert.Equal(0, ObscuredPrefs.GetInt("rateCounter"));
			play.Do("tap shareButton", "wait 1");
			Assert.Contains("[share] Twitter", Log(play));
			Assert.Contains("earned " + total + " gold", Log(play));
			// isUnlocked lets the result menu restart without a credit, and the new round starts
			// at a score of 0.
			play.Do("tap restartButton", "wait 4");
			Assert.Equal(0, play.GC.totalScore);
			Assert.Null(GameObject.Find("ResultMenu"));
		}
	}

	/// <summary>
	/// Reads the score of the first entry in a serialized highscore table.
	/// </summary>
	static int JsonScore(string highscores) { return Newtonsoft.Json.JsonConvert.DeserializeObject<Highscores>(highscores).scores[0].score; }

	[Fact]
	public void TutorialRunsFromStepOneToANormalGame()
	{
		using (var play = new Play())
		{
			play.Do("touch", "wait 3");
			// Plays through the tutorial for at most 300 steps: it drags the first face-up card
			// whose collider is enabled when dragging is allowed, and otherwise touches to move
			// the tutorial on.
			for (int i = 0; i < 300 && ObscuredPrefs.GetString("gameMode") == "tutorial"; i++)
			{
				var enabled = play.GC.flippedCards.FirstOrDefault(c => c.GetComponent<BoxCollider>().enabled);
				if (play.GC.interactionController.canDrag && enabled != null) play.Do("drag " + Play.Stacks[enabled.stackIndex], "wait 1");
				else play.Do("touch", "wait 2");
			}
			play.Do("wait 4");
			// Only the presence of each step line is checked, not their order; the trailing \n
			// stops step 4 from matching inside step 41.
			foreach (int step in new[] { 1, 11, 17, 29, 35, 46, 36, 41, 42, 43, 45 }) Assert.Contains("Tutorial Step: " + step + "\n", Log(play).Replace("\r", ""));
			Assert.Equal("normal", ObscuredPrefs.GetString("gameMode"));
			Assert.Equal(4, play.GC.flippedCards.Count);
			Assert.NotNull(play.GC.currentCustomer);
			// The tutorial must also run without a single engine error.
			Assert.Empty(Engine.Errors);
			var pool = PathologicalGames.PoolManager.Pools["Pool"];
			// The first arrow only has to point without error; the second is placed at y 300 and
			// must stay between 299 and 351 across 15 samples taken 0.1 s apart.
			Transform arrow = pool.Spawn("TutorialArrow");
			arrow.GetComponent<TutorialArrow>().PointTo();
			play.Do("wait 0.5");
			pool.Despawn(arrow);
			arrow = pool.Spawn("TutorialArrow");
			arrow.position = new Vector3(0f, 300f, 0f);
			arrow.GetComponent<TutorialArrow>().PointTo();
			for (int i = 0; i < 15; i++)
			{
				play.Do("wait 0.1");
				Assert.InRange(arrow.position.y, 299f, 351f);
			}
		}
	}

	[Fact]
	public void TrophyScreenListsTheThreeLeaderboardsAndClosesWithoutNetworkItShowsTheError()
	{
		using (var server = new Server())
		using (var play = new Play(server).ToMainMenu())
		{
			// A total score of 42 is submitted before the trophy scene opens, so its score text
			// must read 42.
			HighscoreAchievementManager.Instance.SubmitScore(42, HighscoreAchievementManager.ScoreType.Total);
			play.Do("tap btnTrophy", "wait 4");
			string screen = play.Screen();
			Assert.Contains("scene: TrophyScene", screen);
			foreach (string header in new[] { "button.totalgold", "button.bestpotion", "button.mosttasks" }) Assert.Contains(LanguageManager.GetText(header), screen);
			Assert.Contains("scoreText: 42", screen);
			// Both buttons lead to the leaderboards screen log line.
			play.Do("tap achievementButton", "tap globalButton");
			Assert.Contains("[google play] leaderboards screen", Log(play));
			play.Do("tap closeButton", "wait 3");
			Assert.Contains("scene: MainScene", play.Screen());
		}
		using (var play = new Play().ToMainMenu())
		{
			// Without a server the trophy scene shows the no-internet text, and it does so again
			// when reachability is also set to NotReachable.
			play.Do("tap btnTrophy", "wait 4");
			Assert.Contains(LanguageManager.GetText("trophy.error.noinet"), play.Screen());
			Application.internetReachability = NetworkReachability.NotReachable;
			play.Do("tap closeButton", "wait 3", "tap btnTrophy", "wait 4");
			Assert.Contains(LanguageManager.GetText("trophy.error.noinet"), play.Screen());
		}
	}

	[Fact]
	public void PotionBookOpensForUnlockedPlayersWithItsBadge()
	{
		using (var play = new Play(setPrefs: () => ObscuredPrefs.SetBool("isUnlocked", true)))
		{
			// The potion is added before ToMainMenu so the main menu counts it as one new potion
			// on the badge; an unlocked player sees no credit counter.
			PotionManager.Instance.Add(new PotionInfo(), "pair", "circle", "pair/circle/empty", "circle/empty");
			play.ToMainMenu();
			Assert.Contains("newPotionAmount: 1", play.Screen());
			Assert.DoesNotContain("adCounter:", play.Screen());
			play.Do("tap btnPotionBook", "wait 3");
			Assert.Contains("scene: PotionBookScene", play.Screen());
		}
		using (var play = new Play().ToMainMenu())
		{
			// A locked player gets the potion book unlock offer instead of the book.
			play.Do("tap btnPotionBook", "wait 1");
			Assert.Contains(LanguageManager.GetText("unlock.desc.potionBook"), play.Screen());
		}
	}

	[Fact]
	public void BackKeyClosesPopUpsPausesQuitsAndReturns()
	{
		using (var play = new Play(setPrefs: () => ObscuredPrefs.SetInt("AdCounter", 1)).ToMainMenu())
		{
			// Escape closes settings, opens pause in the game and closes it again, leaves the
			// result and trophy screens back to the main menu, and on the main menu requests a
			// quit.
			play.Do("tap btnSettings", "wait 1", "key escape", "wait 1");
			Assert.Null(GameObject.Find("SettingsMenu"));
			play.Do("tap btnPlay", "wait 8", "key escape", "wait 1");
			Assert.NotNull(GameObject.Find("PauseMenu"));
			play.Do("key escape", "wait 1");
			Assert.Null(GameObject.Find("PauseMenu"));
			play.PlayRound();
			play.Do("tap laterButton", "wait 1", "key escape", "wait 4");
			Assert.Contains("scene: MainScene", play.Screen());
			play.Do("tap btnTrophy", "wait 3", "key escape", "wait 3");
			Assert.Contains("scene: MainScene", play.Screen());
			play.Do("key escape");
			Assert.True(Engine.QuitRequested);
		}
	}

	[Fact]
	public void GermanTextsShowInGerman()
	{
		using (var play = new Play(language: Language.German).ToMainMenu())
		{
			// The button text must be the German translation, which differs from the English one.
			Assert.Contains("btnPlayText: " + LanguageManager.GetText("button.play"), play.Screen());
			Assert.Equal(Language.German, LanguageManager.CurrentLanguage);
			Assert.NotEqual(LanguageManager.GetText("button.play", Language.English), LanguageManager.GetText("button.play"));
		}
	}

	[Fact]
	public void AnimationFramesPlayTheirSounds()
	{
		using (var play = new Play(setPrefs: () => ObscuredPrefs.SetInt("AdCounter", 1)).ToMainMenu())
		{
			play.Do("wait 11");
			// Appending \n makes each sound name match as a whole log line, not as a prefix of a
			// longer name.
			foreach (string sound in new[] { "drops", "alchiShake", "alchiCrush", "alchiGrind" }) Assert.Contains("[audio] " + sound + "\n", Log(play).Replace("\r", ""));
			play.Do("tap btnPlay", "wait 8");
			string type = play.GC.currentCustomer.customerType;
			// Within 30 s the current customer's voice sound is played.
			play.Do("wait 30");
			Assert.Contains("[audio] Voice_" + type, Log(play));
		}
	}

	[Fact]
	public void EffectsComeAndGo()
	{
		using (var play = new Play(setPrefs: () => ObscuredPrefs.SetInt("AdCounter", 1)).ToMainMenu())
		{
			play.Do("tap btnPlay", "wait 2.8");
			var flame = LoadManager.Instance.loadOverlay.flame;
			// Five flame alpha samples taken 0.1 s apart during loading must hold more than two
			// different values.
			var flames = Enumerable.Range(0, 5).Select(i => { play.Do("wait 0.1"); return flame.color.a; }).ToList();
			Assert.True(flames.Distinct().Count() > 2);
			play.Do("wait 5");
			var light = GameObject.Find("cauldronLight").GetComponent<LightFlicker>();
			float alpha = light.lightSprite.color.a;
			play.Do("wait 0.3");
			Assert.NotEqual(alpha, light.lightSprite.color.a);
			// The cauldron light changes within 0.3 s and stays between 0.1 and 0.3.
			Assert.InRange(light.lightSprite.color.a, 0.1f, 0.3f);
			play.PlayRound(turns: 1);
			play.Do("wait 2");
			// Counts active objects whose name starts with the given pool prefab name followed by
			// (Clone).
			Func<string, int> spawned = name => Engine.Live.Count(g => g.activeInHierarchy && g.name.StartsWith(name + "(Clone)"));
			Assert.True(spawned("MixParticle") > 0 && spawned("Floater") > 0);
			// One debris piece is spawned per turn point, up to 10: a turn score of 14 gives 10
			// and a score of 3 gives 3.
			Assert.Equal(Mathf.Clamp(play.GC.turnScore, 0, 10), spawned("Debris"));
			play.Do("wait 6");
			// Six seconds later every spawned effect is gone again.
			Assert.Equal(0, spawned("MixParticle") + spawned("Floater") + spawned("Debris"));
		}
	}
}
