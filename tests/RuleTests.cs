// The rules the jobs rest on: card values, recipes, customer scoring, round end, skipping, the
// daily tasks, the highscore table, credits and the store.
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using PathologicalGames;
using UnityEngine;
using Xunit;

public class RuleTests
{
	/// <summary>
	/// Starts a round with 5 credits and skipTutorialCounter at 3; the caller's prefs run
	/// afterwards so they can override these, and the 8 s wait lets the game scene load.
	/// </summary>
	static Play Game(Action setPrefs = null)
	{
		var play = new Play(setPrefs: () =>
		{
			ObscuredPrefs.SetInt("AdCounter", 5);
			ObscuredPrefs.SetInt("skipTutorialCounter", 3);
			setPrefs?.Invoke();
		}).ToMainMenu();
		play.Do("tap btnPlay", "wait 8");
		return play;
	}

	/// <summary>Puts the given cards face up on the stacks (null: none on that stack).</summary>
	static void FaceUp(Play play, params string[] cards)
	{
		var gc = play.GC;
		// Despawns and forgets the current face-up cards so only the given cards end up face up;
		// cards needs an entry for every one of the four stacks.
		foreach (Card card in gc.flippedCards.ToList()) PoolManager.Pools["Pool"].Despawn(card.transform);
		gc.flippedCards.Clear();
		for (int i = 0; i < 4; i++)
		{
			if (cards[i] == null) continue;
			// The card is appended to its deck and then flipped, and the flip takes the deck's
			// last card, so it becomes face up; in the three-circles test the deck then yields
			// circle/3 and circle/2.
			gc.decks[i].Add(cards[i]);
			gc.FlipCardFromDeck(i);
		}
		play.Do("wait 0.5");
	}

	static void Customer(Play play, string like, string bonus)
	{
		// Sets the wanted type and bonus type directly, without changing the customer that is
		// shown.
		play.GC.activeCustomerLike = like;
		play.GC.activeCustomerBonus = bonus;
	}

	static PotionInfo LastPotion() { return AchievementManager.Instance.GetPotionInfo(AchievementManager.Instance.Metrics.Count - 1); }

	static string LastMetric(string key)
	{
		var metrics = AchievementManager.Instance.Metrics;
		// Each metrics entry is a JSON string with a nested Metrics object, and the requested
		// value is read from the latest entry as a string.
		return (string)((Dictionary<string, object>)((Dictionary<string, object>)MiniJSON.Json.Deserialize(metrics[metrics.Count - 1]))["Metrics"])[key];
	}

	[Fact]
	public void LabelsAddByTheirNeighboursAndTheBonusTypeCountsTwice()
	{
		using (var play = Game())
		{
			FaceUp(play, "circle/1#left/square/empty", "square/1#right/circle/empty", "triangle/2#any/circle/empty", "x/1#both/circle/triangle");
			// The x card's value is doubled in the finished potion because x is the bonus type: 3
			// becomes 6.
			Customer(play, "circle", "x");
			// The triangle's 2 turns into 3 once the circle is placed before it at index 0.
			play.Do("drag triangle", "wait 0.5", "drag circle 0", "wait 0.5");
			Assert.Equal(new[] { 1, 3 }, play.GC.playCards.Select(c => c.value));
			// The order is then square, circle, x, triangle, with values 2, 2, 3, 3.
			play.Do("drag square 0", "wait 0.5", "drag x 2");
			Assert.Equal(new[] { 2, 2, 3, 3 }, play.GC.playCards.Select(c => c.value));
			Assert.Equal("3", play.GC.playCards[3].cardText.text);
			play.Do("wait 4");
			Assert.Equal(new[] { 2, 2, 6, 3 }, LastPotion().cardInfos.Select(c => c.value));
			Assert.Equal("mix", LastMetric("recipeType"));
			Assert.Equal(10 + 3 + 6, play.GC.turnScore);
			// As the round's first scored turn, 19 also becomes the total and the stored
			// highscore.
			Assert.Equal(19, play.GC.totalScore);
			Assert.Equal(19, ObscuredPrefs.GetInt("highscore"));
		}
	}

	[Fact]
	public void ATakenCardIsReplacedFromItsStackSoThreeCirclesMakeATripple()
	{
		using (var play = Game())
		{
			// Deck draws come from the end: after FaceUp appends circle/1 it is drawn first, then
			// circle/3, then circle/2.
			play.GC.decks[0].AddRange(new[] { "circle/2#left/circle/empty", "circle/3#non/empty/empty" });
			FaceUp(play, "circle/1#non/empty/empty", "square/2#non/empty/empty", "triangle/1#non/empty/empty", "x/1#non/empty/empty");
			Customer(play, "circle", "square");
			play.Do("drag circle", "wait 0.5", "drag circle", "wait 0.5", "drag circle", "wait 0.5");
			Assert.Equal(new[] { "circle/1#non/empty/empty", "circle/3#non/empty/empty", "circle/2#left/circle/empty" }, play.GC.playCards.Select(c => c.cardString));
			// Three cards do not end the turn; the fourth drag below does.
			Assert.Equal(0, play.GC.turnCount);
			play.Do("drag square", "wait 6");
			Assert.Equal("tripple", LastMetric("recipeType"));
			Assert.Equal(1 + 3 + 3 + 2 + 2 + 6, play.GC.turnScore);
			Assert.Empty(play.GC.playCards);
			// The triangle was never taken and stays face up, and each stack is refilled to four
			// face-up cards.
			Assert.Contains("triangle/1#non/empty/empty", play.GC.flippedCards.Select(c => c.cardString));
			Assert.Equal(4, play.GC.flippedCards.Count);
		}
	}

	[Fact]
	public void EachRecipeIsFoundByTheCardTypesInOrder()
	{
		using (var play = Game())
		{
			var recipes = new Dictionary<string, string[]> {
				{ "set", new[] { "circle", "circle", "circle", "circle" } },
				{ "tripple", new[] { "square", "circle", "circle", "circle" } },
				{ "double", new[] { "circle", "circle", "square", "square" } },
				{ "pair", new[] { "triangle", "square", "square", "circle" } },
				{ "empty", new[] { "circle", "square", "circle", "square" } },
			};
			// Every card has value 1 and the bonus is skull, which none of them are, so the turn
			// score is 4 plus the recipe score: set gives 14 and empty gives 4.
			var scores = new Dictionary<string, int> { { "set", 10 }, { "tripple", 6 }, { "double", 4 }, { "pair", 2 }, { "empty", 0 } };
			foreach (var recipe in recipes)
			{
				FaceUp(play, recipe.Value.Select(type => type + "/1#non/empty/empty").ToArray());
				Customer(play, "circle", "skull");
				foreach (string stack in Play.Stacks) play.Do("drag " + stack, "wait 0.5");
				play.Do("wait 6");
				// Order matters: circle, circle, square, square is a double, while circle, square,
				// circle, square is empty.
				Assert.Equal(recipe.Key, LastMetric("recipeType"));
				Assert.Equal(4 + scores[recipe.Key], play.GC.turnScore);
				// The potion icon starts with the most common type; on a tie the type seen first
				// wins, since GroupBy keeps first-seen order and the descending sort keeps ties in
				// place, so double and empty give circle.
				Assert.Equal(recipe.Value.GroupBy(t => t).OrderByDescending(g => g.Count()).First().Key + "/", play.GC.createdPotions.Last().potionIcon.Substring(0, play.GC.createdPotions.Last().potionIcon.IndexOf('/') + 1));
			}
		}
	}

	[Fact]
	public void APotionWithoutTheWantedTypeFailsAndEarnsNothing()
	{
		using (var play = Game())
		{
			// The second circle sits on the square stack, so drag square below takes it.
			FaceUp(play, "circle/3#non/empty/empty", "circle/1#non/empty/empty", null, null);
			LastTurn(play);
			Customer(play, "x", "circle");
			play.Do("drag circle", "wait 0.5", "drag square", "wait 1.8");
			// 1.8 s into the brew the customer plays the fail animation, because neither card is
			// the wanted x.
			Assert.Contains("_CUSTOMER_POTION_FAIL", play.GC.currentCustomer.swf.name);
			play.Do("wait 3");
			Assert.Equal("pair", LastMetric("recipeType"));
			Assert.Equal("0", LastMetric("totalRecipeScore"));
			Assert.Equal(0, play.GC.turnScore);
			Assert.Equal(0, play.GC.totalScore);
		}
	}

	/// <summary>Takes the face-down cards away, so the round ends after this turn.</summary>
	static void LastTurn(Play play)
	{
		// Despawns and clears all four face-down stacks, so no stack can be refilled after the
		// current turn.
		foreach (List<Card> stack in new[] { play.GC.playerCardsCircle, play.GC.playerCardsSquare, play.GC.playerCardsTriangle, play.GC.playerCardsX })
		{
			foreach (Card back in stack) PoolManager.Pools["Pool"].Despawn(back.transform);
			stack.Clear();
		}
	}

	[Fact]
	public void RoundEndsWhenTheCardsRunOutLostWithoutGoldAndWhenTheCustomersRunOut()
	{
		using (var play = Game())
		{
			// Only one skull card on the circle stack and nothing face down makes this the round's
			// last turn, and it earns no gold.
			FaceUp(play, "skull/2", null, null, null);
			LastTurn(play);
			Customer(play, "circle", "x");
			play.Do("drag circle", "wait 6");
			Assert.NotNull(GameObject.Find("ResultMenu"));
			Assert.Contains("resultDescText: " + LanguageManager.GetText("result.lost"), play.Screen());
			// The ended round leaves no saved gameState.
			Assert.Equal("", ObscuredPrefs.GetString("gameState"));
		}
		using (var play = Game())
		{
			// Emptying the needs queue ends the round after this turn even though face-down cards
			// remain; four circles score 4 + 10 = 14.
			play.GC.customerNeeds.Clear();
			FaceUp(play, "circle/1#non/empty/empty", "circle/1#non/empty/empty", "circle/1#non/empty/empty", "circle/1#non/empty/empty");
			Customer(play, "circle", "x");
			foreach (string stack in Play.Stacks) play.Do("drag " + stack, "wait 0.5");
			play.Do("wait 6");
			Assert.NotEmpty(play.GC.playerCardsCircle);
			Assert.Contains("potionScoreText: 14", play.Screen());
			Assert.Contains("[audio] gameWon", play.Log.ToString());
		}
	}

	[Fact]
	public void ASkipSendsTheCustomerToTheBackAndIsAllowedAgainAfterABrew()
	{
		using (var play = Game())
		{
			// The skipped need is stored as like/bonus and goes to the back of the queue.
			string need = play.GC.activeCustomerLike + "/" + play.GC.activeCustomerBonus;
			string waiting = play.GC.nextCustomer.customerType;
			play.Do("tap btnSkipQuest", "wait 3");
			Assert.Equal(need, play.GC.customerNeeds.Last());
			Assert.Equal(waiting, play.GC.currentCustomer.customerType);
			// A second skip right away does not change the customer.
			play.Do("tap btnSkipQuest", "wait 3");
			Assert.Equal(waiting, play.GC.currentCustomer.customerType);
			play.PlayRound(turns: 1);
			// After one brewed turn skipping is allowed again.
			play.Do("wait 6", "tap btnSkipQuest", "wait 3");
			Assert.NotEqual(waiting, play.GC.currentCustomer.customerType);
		}
	}

	[Fact]
	public void NoSkipFromTheBrewUntilTheNextCustomerStandsInFront()
	{
		using (var play = Game())
		{
			play.Do("wait 4");
			int needs = play.GC.customerNeeds.Count;
			foreach (string stack in Play.Stacks) play.Do("drag " + stack, "wait 0.5");
			// While the potion brews, the skip reports no button at 0.5 s and again 4 s into the
			// brew.
			Assert.Contains("no button", play.Do("wait 0.5", "tap btnSkipQuest"));
			Assert.False(play.GC.canSkipQuest);
			Assert.Contains("no button", play.Do("wait 3.5", "tap btnSkipQuest"));
			play.Do("wait 4");
			// Once the next customer stands in front, one need has been used and skipping works.
			Assert.Equal(needs - 1, play.GC.customerNeeds.Count);
			Assert.DoesNotContain("no button", play.Do("tap btnSkipQuest"));
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void ACustomerComesToTheFrontWhenTheSoundWasTurnedOnWhileItWaited()
	{
		// The sound is off at launch and is turned on during the second brew.
		using (var play = Game(() => ObscuredPrefs.SetBool("sound", false)))
		{
			// The customer at the current index is replaced so its type can be checked at the
			// front.
			play.GC.customerController.customers[play.GC.customerController.currentCustomer] = "KOBESCH";
			foreach (string stack in Play.Stacks) play.Do("drag " + stack, "wait 0.5");
			play.Do("wait 8");
			AudioController.SetCategoryVolume("Sound", 1f);
			foreach (string stack in Play.Stacks) play.Do("drag " + stack, "wait 0.5");
			play.Do("wait 8");
			Assert.Equal("KOBESCH", play.GC.currentCustomer.customerType);
			// The bubble must have reached full size, with no engine error along the way.
			Assert.Equal(Vector3.one, play.GC.currentCustomer.bubbleLike.localScale);
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void ATapEndsTheBrewingShowWithThePotionAtTheCustomerAndItsReaction()
	{
		using (var play = Game())
		{
			FaceUp(play, "circle/1#non/empty/empty", "square/1#non/empty/empty", "triangle/1#non/empty/empty", "x/1#non/empty/empty");
			Customer(play, "circle", "skull");
			Customer customer = play.GC.currentCustomer;
			foreach (string stack in Play.Stacks) play.Do("drag " + stack, "wait 0.5");
			// A touch during the brewing show skips to its end: the potion sits at the customer's
			// anchor, the happy sound plays, a floater shows, and the turn score of 10 is already
			// set.
			play.Do("touch");
			Assert.Same(customer.potionAnchor, play.GC.potion.transform.parent);
			Assert.Contains("[audio] Happy_" + customer.customerType, play.Log.ToString());
			Assert.Contains(Engine.Live, g => g.activeInHierarchy && g.name == "Floater(Clone)");
			Assert.Equal(4 + 6, play.GC.turnScore);
		}
	}

	[Fact]
	public void ANewRoundStartsWithoutTheRecordsOfEarlierRounds()
	{
		using (var play = Game())
		{
			play.PlayRound(turns: 1);
			play.Do("wait 6", "tap pauseButton", "wait 1", "tap quitButton", "wait 4", "tap btnPlay", "wait 8");
			// The metrics from the quit round are gone in the new round.
			Assert.Empty(AchievementManager.Instance.Metrics);
		}
	}

	[Fact]
	public void ADailyGameLeftMidRoundDoesNotComeBackAsANormalGame()
	{
		string prefs;
		using (var server = new Server())
		using (var play = new Play(server, setPrefs: () => ObscuredPrefs.SetBool("isUnlocked", true)).ToMainMenu())
		{
			prefs = play.prefs;
			play.Do("tap btnDaily", "wait 1", "type Player", "tap okButton", "wait 8");
			play.PlayRound(turns: 1);
			play.Do("wait 6");
		}
		// After a daily round left midway, a normal Play must start with no potions, so the daily
		// state is not resumed.
		using (var play = new Play(prefsFile: prefs).ToMainMenu())
		{
			play.Do("tap btnPlay", "wait 8");
			Assert.Empty(play.GC.createdPotions);
		}
	}

	[Fact]
	public void DailyTasksAreTheSameForTheSameDayAndCompleteByTheMetrics()
	{
		using (new Play())
		{
			Func<string, string[]> tasks = day =>
			{
				// The same day at two different hours must give the same three tasks, and the next
				// day different ones.
				ObscuredPrefs.SetString("fixedDailyTime", day);
				DailyTasksManager.Instance.CreateAchievements();
				return Enumerable.Range(0, 3).Select(i => ObscuredPrefs.GetString("achievement" + i)).ToArray();
			};
			string[] today = tasks(new DateTime(2026, 12, 18, 9, 0, 0).ToString());
			Assert.Equal(today, tasks(new DateTime(2026, 12, 18, 23, 0, 0).ToString()));
			Assert.NotEqual(today, tasks(new DateTime(2026, 12, 19, 9, 0, 0).ToString()));
			// Over 120 days, tasks of type 3 and of type 4 each take more than one target value.
			var targets = Enumerable.Range(0, 120).SelectMany(d => tasks(new DateTime(2026, 1, 1).AddDays(d).ToString())).SelectMany(t => t.Split('/'))
				.Select(part => part.Split(',')).Where(part => part[0] == "3" || part[0] == "4").ToLookup(part => part[0], part => part[2]);
			Assert.True(targets["3"].Distinct().Count() > 1 && targets["4"].Distinct().Count() > 1);

			var manager = AchievementManager.Instance;
			ObscuredPrefs.SetString("achievement0", "3,0,1,empty,empty/empty");
			ObscuredPrefs.SetString("achievement1", "3,0,1,empty,empty/empty");
			// With no metrics no task is complete; one metric completes task 0, task 1 completes
			// only once isUnlocked is set, and task 2's second part stays unmet.
			ObscuredPrefs.SetString("achievement2", "3,0,1,empty,empty/0,0,100,empty,empty");
			Assert.Empty(manager.CheckAchievementsComplete());
			manager.Metrics.Add("{\"Metrics\":{\"turnScore\":\"20\",\"recipeType\":\"pair\"}}");
			Assert.Equal(new[] { 0 }, manager.CheckAchievementsComplete());
			ObscuredPrefs.SetBool("isUnlocked", true);
			Assert.Equal(new[] { 0, 1 }, manager.CheckAchievementsComplete());
		}
	}

	[Fact]
	public void TaskDescriptionsReadInBothLanguages()
	{
		using (new Play())
		{
			var manager = AchievementManager.Instance;
			Assert.Equal("Brew 5 potions.", manager.GetAchievementDescriptionForAchievement("3,0,5,empty,empty/empty"));
			// Two parts are joined by the localized and, with a space on each side.
			string twoParts = manager.GetAchievementDescriptionForAchievement("0,0,60,empty,empty/6,0,15,circle,tripple");
			Assert.Contains(" " + LanguageManager.GetText("achievement.description.and") + " ", twoParts);
			// After loading German, the description starts with the German create text followed by
			// 5, and no raw text key may be left in a description.
			LanguageManager.LoadLanguageFile(Language.German);
			string german = manager.GetAchievementDescriptionForAchievement("3,0,5,empty,empty/empty");
			Assert.StartsWith(LanguageManager.GetText("achievement.description.create") + " 5 ", german);
			Assert.NotEqual("Brew 5 potions.", german);
			Assert.DoesNotContain("achievement.", manager.GetAchievementDescriptionForAchievement("2,0,3,square,empty/4,0,3,pair,empty"));
		}
	}

	[Fact]
	public void LocalHighscoreTableKeepsTheBestTenInOrder()
	{
		using (var play = Game(() => ObscuredPrefs.SetString("highscoresnormal", JsonConvert.SerializeObject(new Highscores {
			scores = Enumerable.Range(1, 10).Select(i => new Score(i * 10, 15, i * 10000 + 15, "pair/circle/empty", "", "circle/empty")).ToList() }))))
		{
			// 44 plus the single circle worth 1 makes a final score of 45.
			play.GC.totalScore = 44;
			FaceUp(play, "circle/1#non/empty/empty", null, null, null);
			LastTurn(play);
			Customer(play, "circle", "x");
			play.Do("drag circle", "wait 6");
			var scores = JsonConvert.DeserializeObject<Highscores>(ObscuredPrefs.GetString("highscoresnormal")).scores;
			Assert.Equal(10, scores.Count);
			// 45 is placed between 50 and 40, and the lowest score, 10, falls off, so ten entries
			// remain.
			Assert.Equal(new[] { 100, 90, 80, 70, 60, 50, 45, 40, 30, 20 }, scores.Select(s => s.score));
			// The new entry at index 6 has a combined score of 45001.
			Assert.Equal(45001, scores[6].combinedScore);
		}
	}

	[Fact]
	public void UnlockedPlayersPlayWithoutCreditsAndTheStoreRestoresNothing()
	{
		using (var play = new Play(setPrefs: () => ObscuredPrefs.SetBool("isUnlocked", true)).ToMainMenu())
		{
			play.Do("tap btnPlay", "wait 8");
			Assert.Contains("scene: GameScene", play.Screen());
			// An unlocked player plays without AdCounter ever rising above 0.
			Assert.Equal(0, ObscuredPrefs.GetInt("AdCounter"));
		}
		using (var play = new Play().ToMainMenu())
		{
			// The buttons are turned off first, so the asserts show that the restore turns them
			// back on after finding nothing, with no localized price set.
			UIUtility.ToggleButtons(false);
			PurchaseManager.Instance.Restore();
			Assert.Contains("[store] restore", play.Log.ToString());
			Assert.False(ObscuredPrefs.GetBool("isUnlocked"));
			Assert.True(MainController.Instance.btnPlay.GetComponent<BoxCollider>().enabled);
			Assert.Equal("", PurchaseManager.Instance.localizedPrice);
		}
	}
}
