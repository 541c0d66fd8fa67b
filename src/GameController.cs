/*
 * Runs a round in the game scene. Start begins a normal, daily or tutorial game (or restores a
 * saved normal game through GameStateCreator). The top card of each of the four stacks lies face
 * up; the player drags face-up cards into the cauldron, where each card's label adds to its value
 * by its neighbours, and (outside the tutorial) a card taken is replaced from its stack. When the
 * cauldron holds four cards or no face-up card is left the potion is brewed: the recipe and the
 * waiting customer's wanted and bonus types give the gold, the metrics and the created potion are
 * kept, and a skippable show plays before the next customer comes or the round ends with the result.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Holoville.HOTween;
using PathologicalGames;
using CodeStage.AntiCheat.ObscuredTypes;

public class GameController : MonoBehaviour
{
	/// <summary>
	/// Awake sets this from the first GameController; any later one destroys itself, and OnDestroy
	/// clears it only when the live instance goes away.
	/// </summary>
	public static GameController Instance { get; private set; }

	public UIController uiController;
	public CustomerController customerController;
	public DeckCreator deckCreator;
	public InteractionController interactionController;
	public TutorialController tutorialController;
	public GameStateCreator gameStateCreator;
	public PotionNameGenerator potionNameGenerator;

	public Transform playfieldAnchor;
	public Transform scalerAnchor;
	public Transform customerAnchor;
	public Transform cardsAnchor;
	public Transform playCardsAnchor;
	public List<Transform> playerCardsSlots = new List<Transform>();

	// Decks: the last entry is the top card. Index 0 circle, 1 square, 2 triangle, 3 x.
	public List<string> circleDeck = new List<string>();
	public List<string> squareDeck = new List<string>();
	public List<string> triangleDeck = new List<string>();
	public List<string> xDeck = new List<string>();
	/// <summary>
	/// decks holds the four card-string lists by stack index; FlipCardFromDeck takes the last
	/// string as the top card.
	/// </summary>
	public List<List<string>> decks = new List<List<string>>();

	// Face-down stacks, face-up cards and the cards in the cauldron (left to right).
	public List<Card> playerCardsCircle = new List<Card>();
	public List<Card> playerCardsSquare = new List<Card>();
	public List<Card> playerCardsTriangle = new List<Card>();
	public List<Card> playerCardsX = new List<Card>();
	public List<Card> flippedCards = new List<Card>();
	public List<Card> playCards = new List<Card>();
	/// <summary>
	/// This is the index in playCards where the next dropped card is inserted. It is clamped when
	/// used, set to the card count after each drop and reset to 0 after a brew.
	/// </summary>
	public int newCardPosInPlayCards;

	// Row k holds the x positions of k + 1 cards in the cauldron.
	public List<List<float>> playCardsPositions = new List<List<float>> {
		new List<float> { 0f },
		new List<float> { -90f, 90f },
		new List<float> { -180f, 0f, 180f },
		new List<float> { -270f, -90f, 90f, 270f }
	};

	/// <summary>
	/// The customers still to come. If it is empty after a brew, a normal or daily round clears the
	/// current customer and ends.
	/// </summary>
	public List<string> customerNeeds = new List<string>();
	public string activeCustomerLike;
	public string activeCustomerBonus;
	public Customer currentCustomer;
	public Customer nextCustomer;
	public GameObject customer;
	public GameObject customerPreview;
	public int customerID;
	public bool firstCustomer = true;
	public bool firstDealDone;
	public bool canSkipQuest = true;
	public int justSkippedQuest;
	public bool skipButtonVisible;
	public bool canPause;

	public int totalScore;
	public int turnScore;
	public int turnCount;
	public List<PotionData> createdPotions = new List<PotionData>();

	public potionController potion;
	public bool potionAnimationDone;
	public bool canSkipAnimation;
	public Coroutine potionAnimationCoRoutine;
	private PotionData brewedPotion;
	private bool brewFailed;
	private bool potionRewarded;

	/// <summary>
	/// Unseeded by default; daily mode replaces it with a generator seeded from the fixed daily
	/// date, so the same date gives the same sequence.
	/// </summary>
	public System.Random seededRand = new System.Random();

	/// <summary>
	/// Starts at 10 and grows by 5 on each request, so each newly placed card or floater sorts
	/// above the earlier ones.
	/// </summary>
	private int sortLayer = 10;

	/// <summary>
	/// The recipe bonus for each recipe type; a failed brew gets none of it.
	/// </summary>
	private readonly Dictionary<string, int> recipeScores = new Dictionary<string, int> {
		{ "set", 10 }, { "tripple", 6 }, { "double", 4 }, { "mix", 6 }, { "pair", 2 }, { "empty", 0 }
	};

	private void Awake()
	{
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
	}

	private void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	private void Start()
	{
		// The overlay coroutine runs on LoadManager's object rather than on this one.
		LoadManager.Instance.StartCoroutine(LoadManager.Instance.CoHideLoadOverlay(350));

		// The ambient music starts only if it isn't already playing and the Music category volume
		// isn't zero.
		if (!AudioController.IsPlaying("GameAmbient") && AudioController.GetCategoryVolume("Music") != 0f)
		{
			AudioController.Play("GameAmbient").FadeIn(1f);
		}

		StartGame(true);
		uiController.UpdateScoreDisplay();
	}

	private void StartGame(bool restoreSavedGame)
	{
		canSkipQuest = true;
		string gameMode = ObscuredPrefs.GetString("gameMode");

		// The tutorial returns before dragging is enabled and before any deal or customers.
		if (gameMode == "tutorial")
		{
			canPause = true;
			return;
		}

		interactionController.canDrag = true;
		SaveStateManager.Instance.LoadGameState();
		// A saved normal game is rebuilt by GameStateCreator instead of dealt. Restart passes
		// false, so it always deals afresh.
		if (restoreSavedGame && gameMode == "normal" && SaveStateManager.Instance.gameState != null)
		{
			gameStateCreator.CreateGameState();
			return;
		}

		// Metrics are cleared only on the fresh-deal path; a restored game returns before this
		// point.
		AchievementManager.Instance.ClearMetrics();
		if (gameMode == "daily")
		{
			DateTime dailyTime = Convert.ToDateTime(ObscuredPrefs.GetString("fixedDailyGameTime"));
			// The seed is the day, month and year digits of the stored daily time, joined as
			// ddMMyyyy and parsed as an int.
			seededRand = new System.Random(int.Parse(dailyTime.ToString("ddMMyyyy")));
		}

		customerController.CreateCustomers();
		StartCoroutine(CoDealCards());
	}

	public int GetNextHighestSortLayer()
	{
		sortLayer += 5;
		return sortLayer;
	}

	private List<List<Card>> GetStacks()
	{
		// Each call builds a new outer list, but its entries are the live stack lists, in the same
		// index order as decks.
		return new List<List<Card>> { playerCardsCircle, playerCardsSquare, playerCardsTriangle, playerCardsX };
	}

	public IEnumerator CoDealCards()
	{
		// The card backs are built first; after a one-second pause each stack flips its top card,
		// 0.2 s apart.
		gameStateCreator.CreateCardStacks(this);
		uiController.UpdateSkullUI();

		yield return new WaitForSeconds(1f);

		for (int i = 0; i < 4; i++)
		{
			FlipCardFromDeck(i);
			yield return new WaitForSeconds(0.2f);
		}

		// CheckIfRoundFinished does nothing until this flag is set, so the round can't end during
		// the deal.
		firstDealDone = true;
		canPause = true;
	}

	public void FlipCardFromDeck(int stackIndex)
	{
		List<Card> stack = GetStacks()[stackIndex];
		// Nothing flips if the stack's deck or face-down pile is empty, or if a face-up card from
		// that stack is already out; a second call for the same stack therefore does nothing.
		if (decks[stackIndex].Count == 0 || stack.Count == 0 || flippedCards.Exists(c => c.stackIndex == stackIndex))
			return;

		// The top card string and the top card back are popped together, so the deck and the pile
		// shrink in step.
		string cardString = decks[stackIndex][decks[stackIndex].Count - 1];
		decks[stackIndex].RemoveAt(decks[stackIndex].Count - 1);
		Card cardBack = stack[stack.Count - 1];
		stack.RemoveAt(stack.Count - 1);

		Card card = PoolManager.Pools["Pool"].Spawn("card").GetComponent<Card>();
		card.Create(cardString, stackIndex);
		card.transform.parent = cardsAnchor;
		// The face card takes the back's position, rotation and sorting order before the back goes
		// back to the pool.
		card.transform.localPosition = cardBack.transform.localPosition;
		card.transform.localRotation = cardBack.transform.localRotation;
		card.MoveCardToLayer(cardBack.card.SortingOrder);
		card.stackIndex = stackIndex;
		PoolManager.Pools["Pool"].Despawn(cardBack.transform);

		flippedCards.Add(card);
		StartCoroutine(card.CoFlipCard());

		uiController.UpdateDeckDisplay();
		uiController.UpdateSkullUI();
	}

	public IEnumerator CoMoveCardToDropArea(GameObject cardObject)
	{
		Card card = cardObject.GetComponent<Card>();
		flippedCards.Remove(card);
		// The card leaves the face-up list and its collider is disabled, so it can't be dragged
		// again.
		card.GetComponent<BoxCollider>().enabled = false;
		card.ToggleDragShadow(false);

		// The clamp keeps the insertion index within 0..Count; for example, an index of 5 with two
		// cards inserts at the end.
		playCards.Insert(Mathf.Clamp(newCardPosInPlayCards, 0, playCards.Count), card);
		card.transform.parent = playCardsAnchor;
		card.MoveCardToLayer(GetNextHighestSortLayer());
		for (int i = 0; i < playCards.Count; i++)
		{
			HOTween.Kill(playCards[i].transform);
			// Every cauldron card tweens to the row for the new count; with three cards the
			// targets are -180, 0 and 180. Killing the old tweens first stops an earlier move from
			// fighting this one.
			HOTween.To(playCards[i].transform, 0.2f, "localPosition", new Vector3(playCardsPositions[playCards.Count - 1][i], 0f, 0f), false, EaseType.EaseOutQuad, 0f);
		}
		// Values are recomputed after the insert because a new neighbour changes the label bonus
		// of the cards beside it.
		UpdatePlayCardValues();
		AudioController.Play("dropCard");
		if (ObscuredPrefs.GetString("gameMode") != "tutorial")
		{
			// In the tutorial, no replacement card is flipped.
			FlipCardFromDeck(card.stackIndex);
		}
		uiController.UpdateDeckDisplay();

		yield return new WaitForSeconds(0.3f);
		// By default, the next drop goes to the right end.
		newCardPosInPlayCards = playCards.Count;

		bool anyEnabled = flippedCards.Exists(c => c.GetComponent<BoxCollider>().enabled);
		// The brew starts when the cauldron holds four cards, when no face-up card is left, or
		// when a customer waits and every face-up card is locked. Otherwise, if all are locked,
		// the tutorial moves on; failing that, dragging is enabled again.
		if (playCards.Count == 4 || flippedCards.Count == 0 || (currentCustomer != null && !anyEnabled))
		{
			StartCoroutine(CoCheckIfTurnComplete());
		}
		else if (!anyEnabled && ObscuredPrefs.GetString("gameMode") == "tutorial")
		{
			NextTutorialStep();
		}
		else
		{
			interactionController.canDrag = true;
		}
	}

	private void NextTutorialStep()
	{
		tutorialController.tutorialStep++;
		tutorialController.StartCoroutine(tutorialController.CoNextTutorialStep());
	}

	private static int GetBaseValue(Card card)
	{
		// The part before '#' has the form kind/number. For example, skull/3 gives -3, and any
		// other kind with 3 gives 3.
		string[] values = card.cardString.Split('#')[0].Split('/');
		int value = int.Parse(values[1]);
		return values[0] == "skull" ? -value : value;
	}

	// A card's value is its base value plus its label bonus by its place in the cauldron.
	private int GetLabelBonus(int index)
	{
		Card card = playCards[index];
		string left = index > 0 ? playCards[index - 1].type : null;
		string right = index < playCards.Count - 1 ? playCards[index + 1].type : null;

		// With "left" or "right", a card scores 1 if that neighbour's type equals symbol0. "both"
		// checks the left neighbour against symbol0 and the right against symbol1. "any" counts
		// every other cauldron card of type symbol0. Example: circle then a "left"/circle card
		// gives that card +1.
		switch (card.labelType)
		{
			case "left":
				return left == card.symbol0 ? 1 : 0;
			case "right":
				return right == card.symbol0 ? 1 : 0;
			case "both":
				return (left == card.symbol0 ? 1 : 0) + (right == card.symbol1 ? 1 : 0);
			case "any":
				return playCards.Count(c => c != card && c.type == card.symbol0);
		}
		// A card with no label or an unknown label gets no bonus.
		return 0;
	}

	private void UpdatePlayCardValues()
	{
		for (int i = 0; i < playCards.Count; i++)
		{
			playCards[i].value = GetBaseValue(playCards[i]) + GetLabelBonus(i);
			// Each card is also told its index in the cauldron.
			playCards[i].currentCardPosInPlayArea = i;
			playCards[i].UpdateValues();
		}
	}

	private string GetRecipeType(List<string> types)
	{
		bool pairFound = false;
		bool trippleFound = false;
		// Only neighbouring equal types count toward pair and tripple, so order matters: circle,
		// square, circle has no pair.
		for (int i = 0; i < types.Count - 1; i++)
		{
			if (types[i] == types[i + 1])
			{
				pairFound = true;
				if (i < types.Count - 2 && types[i + 1] == types[i + 2])
					trippleFound = true;
			}
		}

		// The checks run from highest to lowest: set, tripple, double, mix, pair. Example: circle,
		// circle, square, square has a pair but no three in a row, so it is a double worth 4;
		// circle, circle, circle, square is a tripple worth 6.
		if (types.Count == 4 && types.Distinct().Count() == 1)
			return "set";
		if (trippleFound)
			return "tripple";
		// A double needs the pairs at exactly positions 0-1 and 2-3, so circle, square, square,
		// circle is only a pair.
		if (types.Count == 4 && types[0] == types[1] && types[2] == types[3])
			return "double";
		if (types.Count == 4 && types.Distinct().Count() == 4)
			return "mix";
		if (pairFound)
			return "pair";
		return "empty";
	}

	public IEnumerator CoCheckIfTurnComplete()
	{
		string gameMode = ObscuredPrefs.GetString("gameMode");
		// An empty cauldron brews nothing; the tutorial simply moves to its next step.
		if (playCards.Count == 0)
		{
			if (gameMode == "tutorial")
				NextTutorialStep();
			yield break;
		}

		interactionController.canDrag = false;
		// No skip from the start of the brew until the next customer stands in front
		canSkipQuest = false;
		uiController.ToggleSkipButton(false);

		// Recipe, customer and scores
		List<string> types = playCards.Select(c => c.type).ToList();
		string recipeType = GetRecipeType(types);
		bool hasCustomer = currentCustomer != null;
		// A brew fails only when a customer waits and no card has the type they want; without a
		// customer, nothing fails.
		bool failed = hasCustomer && !types.Contains(activeCustomerLike);

		int[] cardScores = new int[4];
		int[] cardBonusScores = new int[4];
		int totalCardScore = 0;
		int bonusScore = 0;
		// Cards of the customer's bonus type count twice. Example: values 3, 2 and -1, with the
		// bonus type on the 2 and a pair recipe, give a card total of 4, a bonus of 2, a recipe
		// score of 2 and a turn score of 8.
		for (int i = 0; i < playCards.Count; i++)
		{
			if (hasCustomer && playCards[i].type == activeCustomerBonus)
				cardBonusScores[i] = playCards[i].value;
			cardScores[i] = playCards[i].value + cardBonusScores[i];
			totalCardScore += playCards[i].value;
			bonusScore += cardBonusScores[i];
		}
		int recipeScore = failed ? 0 : recipeScores[recipeType];
		// A failure zeroes the whole turn, not just the recipe.
		turnScore = failed ? 0 : totalCardScore + bonusScore + recipeScore;
		totalScore += turnScore;
		turnCount++;

		// The highscore is updated during the round, as soon as the running total beats it.
		if (totalScore > ObscuredPrefs.GetInt("highscore"))
		{
			ObscuredPrefs.SetInt("highscore", totalScore);
			ObscuredPrefs.Save();
		}

		// Records: metrics and the created potion
		List<string> potionTypes = types.GroupBy(t => t).OrderByDescending(g => g.Count()).Select(g => g.Key).ToList();
		// The types are grouped and ordered by count, most frequent first. Ties keep their
		// first-seen order, because GroupBy keeps first appearance and OrderByDescending is
		// stable.
		string potionName = potionNameGenerator.GetPotionName(recipeType, potionTypes);
		// Metric slots past the last card read "empty", and so do missing labels and symbols.
		Func<int, Func<Card, string>, string> cardInfo = (i, get) => i < playCards.Count ? get(playCards[i]) : "empty";
		Func<Card, string> labelOf = c => string.IsNullOrEmpty(c.labelType) ? "empty" : c.labelType;
		Func<Card, string> symbol0Of = c => string.IsNullOrEmpty(c.symbol0) ? "empty" : c.symbol0;
		Func<Card, string> symbol1Of = c => string.IsNullOrEmpty(c.symbol1) ? "empty" : c.symbol1;
		AchievementManager.Instance.UpdateMetrics(cardScores[0], cardScores[1], cardScores[2], cardScores[3],
			cardBonusScores[0], cardBonusScores[1], cardBonusScores[2], cardBonusScores[3], totalCardScore,
			cardInfo(0, c => c.type), cardInfo(1, c => c.type), cardInfo(2, c => c.type), cardInfo(3, c => c.type),
			recipeType, activeCustomerLike ?? "empty", activeCustomerBonus ?? "empty",
			cardInfo(0, labelOf), cardInfo(1, labelOf), cardInfo(2, labelOf), cardInfo(3, labelOf),
			cardInfo(0, symbol0Of), cardInfo(1, symbol0Of), cardInfo(2, symbol0Of), cardInfo(3, symbol0Of),
			cardInfo(0, symbol1Of), cardInfo(1, symbol1Of), cardInfo(2, symbol1Of), cardInfo(3, symbol1Of),
			potionName, turnScore, recipeScore, bonusScore);

		PotionData potionData = new PotionData();
		// The potion info comes from the last metrics entry.
		potionData.potionInfo = AchievementManager.Instance.GetPotionInfo(AchievementManager.Instance.Metrics.Count - 1);
		potionData.recipeType = recipeType;
		potionData.potionType = potionTypes[0];
		potionData.potionName = potionName;
		// The icon key is the most frequent type, then the second type or "empty", for example
		// circle/square; ShowPotion splits it back apart.
		potionData.potionIcon = potionTypes[0] + "/" + (potionTypes.Count > 1 ? potionTypes[1] : "empty");
		createdPotions.Add(potionData);

		// The brewing show, skippable by a tap
		potionAnimationDone = false;
		canSkipAnimation = true;
		potionAnimationCoRoutine = StartCoroutine(CoPotionAnimation(potionData, failed));
		// The loop waits frame by frame until the show ends by itself or SkipPotionAnimation sets
		// the flag.
		while (!potionAnimationDone)
		{
			yield return null;
		}
		canSkipAnimation = false;

		// Clear the cauldron; the tutorial also clears the face-up cards left over when a customer follows
		foreach (Card card in playCards)
		{
			PoolManager.Pools["Pool"].Despawn(card.transform);
		}
		playCards.Clear();
		// Leftover face-up cards are returned too, but only in the tutorial and only when
		// customers remain.
		if (gameMode == "tutorial" && customerNeeds.Count > 0)
		{
			foreach (Card card in flippedCards)
			{
				PoolManager.Pools["Pool"].Despawn(card.transform);
			}
			flippedCards.Clear();
		}
		// Without a customer, the potion stands on the cauldron and is returned here; with a
		// customer, it stays on them.
		if (!hasCustomer && potion != null && PoolManager.Pools["Pool"].IsSpawned(potion.transform))
		{
			PoolManager.Pools["Pool"].Despawn(potion.transform);
			potion = null;
		}
		newCardPosInPlayCards = 0;
		uiController.UpdateScoreDisplay();
		uiController.UpdateDeckDisplay();

		if (gameMode == "tutorial")
		{
			if (hasCustomer && customerNeeds.Count > 0)
				customerController.CreateNextCustomer();
			else
				NextTutorialStep();
			yield break;
		}

		// Skipping and dragging come back only outside the tutorial, which has returned above.
		canSkipQuest = true;
		justSkippedQuest = 0;
		interactionController.canDrag = true;
		if (customerNeeds.Count > 0)
		{
			customerController.CreateNextCustomer();
		}
		else
		{
			// The last customer has been served.
			currentCustomer = null;
			// With the customer cleared, CheckIfRoundFinished shows the result once the first deal
			// is done.
			CheckIfRoundFinished();
		}
	}

	private IEnumerator CoPotionAnimation(PotionData potionData, bool failed)
	{
		// These are kept in fields so that SkipPotionAnimation can finish the show from outside
		// the coroutine.
		brewedPotion = potionData;
		brewFailed = failed;
		potion = null;
		// potion and potionRewarded are reset so that a skip can tell which steps are still to
		// run.
		potionRewarded = false;
		foreach (Card card in playCards)
		{
			MixParticleController mix = PoolManager.Pools["Pool"].Spawn("MixParticle").GetComponent<MixParticleController>();
			mix.transform.position = card.transform.position;
			// Each card spawns a mix particle of its type and fades out, 0.3 s apart; Enum.Parse
			// needs every card type to be a ParticleType name.
			mix.Display((MixParticleController.ParticleType)Enum.Parse(typeof(MixParticleController.ParticleType), card.type));
			card.FadeTo(0f, 0.5f);
			AudioController.Play("mix");
			yield return new WaitForSeconds(0.3f);
		}

		ShowPotion();
		potion.transform.localScale = Vector3.zero;
		potion.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
		yield return new WaitForSeconds(0.5f);

		RewardPotion();
		yield return new WaitForSeconds(2f);
		// The show's own end also goes through the skip path, which finds both steps done and only
		// sets the flag.
		SkipPotionAnimation();
	}

	// The potion at the customer's potion anchor, or above the cauldron without a customer.
	private void ShowPotion()
	{
		string[] icons = brewedPotion.potionIcon.Split('/');
		potion = PoolManager.Pools["Pool"].Spawn("Potion").GetComponent<potionController>();
		potion.primary.SetSprite(icons[0]);
		// The second icon is hidden when the potion has only one type.
		potion.secondary.gameObject.SetActive(icons[1] != "empty");
		potion.secondary.SetSprite(icons[1]);
		if (currentCustomer != null)
		{
			currentCustomer.currentPotion = potion.transform;
			potion.transform.parent = currentCustomer.potionAnchor;
			potion.transform.localPosition = Vector3.zero;
		}
		else
		{
			potion.transform.parent = playCardsAnchor;
			potion.transform.localPosition = Vector3.zero;
		}
		potion.transform.localScale = Vector3.one;
	}

	// The score floater, the coins and the customer's reaction.
	private void RewardPotion()
	{
		potionRewarded = true;
		Floater floater = PoolManager.Pools["Pool"].Spawn("Floater").GetComponent<Floater>();
		floater.Create(turnScore.ToString(), GetNextHighestSortLayer(), scalerAnchor, potion.gameObject);

		// One coin is spawned per point, up to 10, and none for zero or negative scores; for
		// example, 14 points give 10 coins.
		for (int i = 0; i < Mathf.Clamp(turnScore, 0, 10); i++)
		{
			Transform coin = PoolManager.Pools["Pool"].Spawn("Debris");
			coin.parent = playCardsAnchor;
			coin.localPosition = Vector3.zero;
		}

		if (currentCustomer != null)
		{
			// The customer plays the fail or done reaction as a coroutine on its own object.
			currentCustomer.StartCoroutine(currentCustomer.customerAnimationController.CoPlayAnimation(brewFailed ? CustomerAnimationController.CustomerAnimation.potionFail : CustomerAnimationController.CustomerAnimation.potionDone));
		}
		ShakeScreen(5f, 0.2f);
	}

	// Brings the show to its end at once: the potion stands where it belongs and the customer reacts.
	public void SkipPotionAnimation()
	{
		// Each step runs only if it hasn't run yet, so a skip right after ShowPotion rewards once
		// and spawns no second potion.
		if (potion == null)
			ShowPotion();
		if (!potionRewarded)
			RewardPotion();
		potionAnimationDone = true;
	}

	public void CheckIfRoundFinished()
	{
		if (!firstDealDone)
			return;

		bool cardsLeft = GetStacks().Exists(s => s.Count > 0) || flippedCards.Count > 0 || playCards.Count > 0;
		// The result shows when no customer is left or no card is left anywhere. Otherwise, if no
		// face-up card is out, each stack flips its next card.
		if (currentCustomer == null || !cardsLeft)
		{
			SaveStateManager.Instance.DeleteGameState();
			canPause = false;
			canSkipQuest = false;
			interactionController.canDrag = false;

			ResultMenuController resultMenu = PoolManager.Pools["Pool"].Spawn("ResultMenu").GetComponent<ResultMenuController>();
			resultMenu.transform.parent = scalerAnchor;
			resultMenu.transform.localPosition = new Vector3(0f, 3000f, 0f);
			resultMenu.name = "ResultMenu";
			// CoDisplay is told whether the total is above zero and what the total is.
			resultMenu.StartCoroutine(resultMenu.CoDisplay(totalScore > 0, totalScore));
		}
		else if (flippedCards.Count == 0)
		{
			for (int i = 0; i < 4; i++)
			{
				FlipCardFromDeck(i);
			}
		}
	}

	public void ShakeScreen(float strength, float time)
	{
		StartCoroutine(UIUtility.CoShake(strength, time, playfieldAnchor.gameObject));
	}

	public void Restart()
	{
		// The deal and brew coroutines on this object, and the customer controller's coroutines,
		// are stopped before the objects they use go back to the pool.
		StopAllCoroutines();
		customerController.StopAllCoroutines();

		SpawnPool pool = PoolManager.Pools["Pool"];
		foreach (Card card in GetStacks().SelectMany(s => s).Concat(flippedCards).Concat(playCards))
		{
			// IsSpawned guards each despawn, so a card already back in the pool isn't despawned
			// again.
			if (pool.IsSpawned(card.transform))
				pool.Despawn(card.transform);
		}
		foreach (Customer c in new[] { currentCustomer, nextCustomer })
		{
			if (c != null && pool.IsSpawned(c.transform))
				pool.Despawn(c.transform);
		}
		foreach (List<Card> stack in GetStacks())
		{
			stack.Clear();
		}
		flippedCards.Clear();
		playCards.Clear();
		currentCustomer = null;
		nextCustomer = null;
		customerNeeds.Clear();
		circleDeck = new List<string>();
		squareDeck = new List<string>();
		triangleDeck = new List<string>();
		xDeck = new List<string>();

		totalScore = 0;
		turnScore = 0;
		turnCount = 0;
		createdPotions.Clear();
		firstCustomer = true;
		firstDealDone = false;
		justSkippedQuest = 0;
		newCardPosInPlayCards = 0;

		uiController.UpdateScoreDisplay();
		// false forces a fresh deal, even in normal mode with a saved game.
		StartGame(false);
	}
}
