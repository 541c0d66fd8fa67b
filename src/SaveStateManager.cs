/*
 * Keeps a running normal game across app starts. SaveGameState copies GameController's state
 * into a GameState and stores it as JSON in protected preferences; LoadGameState reads it back
 * into gameState (null when nothing is saved), which GameStateCreator rebuilds the game from.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// One flipped or played card as SaveCard copies it from a Card: its string, stack index, value and
/// position in the play area.
/// </summary>
public class SavedCard
{
	public string cardString;
	public int stackIndex;
	public int value;
	public float currentCardPosInPlayArea;
}

/// <summary>
/// Snapshot of one normal game. The lists start empty, so a stored JSON that lacks one of them
/// still gives an empty list rather than null.
/// </summary>
public class GameData
{
	public int score;
	public int turnCount;
	public int turnScore;
	public List<string> metrics = new List<string>();
	public List<string> customerNeeds = new List<string>();
	public int currentCustomer;
	public List<string> customers = new List<string>();
	public bool canSkipQuest;
	public int skippedQuest;
	public List<PotionData> createdPotions = new List<PotionData>();
	public List<string> circleDeck = new List<string>();
	public List<string> squareDeck = new List<string>();
	public List<string> triangleDeck = new List<string>();
	public List<string> xDeck = new List<string>();
	public List<SavedCard> flippedCards = new List<SavedCard>();
	public List<SavedCard> playedCards = new List<SavedCard>();
	public string currentCustomerLike;
	public string currentCustomerBonus;
}

/// <summary>
/// The stored JSON under "gameState" is this wrapper, not the GameData itself.
/// </summary>
public class GameState
{
	public GameData gameData = new GameData();
}

public class SaveStateManager : MonoBehaviour {
	public static SaveStateManager Instance { get; private set; }

	/// <summary>
	/// SaveGameState sets this to what it stored, LoadGameState to what it read (null when nothing
	/// is saved), and DeleteGameState sets it to null.
	/// </summary>
	public GameState gameState;

	void Awake() {
		if(Instance != null && Instance != this) {
			Destroy(gameObject);
			return;
		}

		DontDestroyOnLoad(gameObject);
		Instance = this;
	}

	void OnDestroy() {
		if(Instance == this) {
			Instance = null;
		}
	}

	/// <summary>
	/// This reads GameController.Instance and AchievementManager.Instance, so both must exist when
	/// it runs. Each list is copied into a new list, so later changes to GameController's lists
	/// leave the snapshot as it is. The PotionData objects themselves are shared, not copied.
	/// </summary>
	public void SaveGameState() {
		// Only a normal game comes back.
		if(ObscuredPrefs.GetString("gameMode") != "normal") {
			return;
		}
		GameController gc = GameController.Instance;
		GameData data = new GameData();
		data.score = gc.totalScore;
		data.turnCount = gc.turnCount;
		data.turnScore = gc.turnScore;
		data.metrics = new List<string>(AchievementManager.Instance.Metrics);
		data.customerNeeds = new List<string>(gc.customerNeeds);
		// Customer.Create counts on from here: the current customer, then the one waiting behind it.
		data.currentCustomer = gc.customerController.currentCustomer - (gc.nextCustomer != null ? 2 : 1);
		data.customers = new List<string>(gc.customerController.customers);
		data.canSkipQuest = gc.canSkipQuest;
		data.skippedQuest = gc.justSkippedQuest;
		data.createdPotions = new List<PotionData>(gc.createdPotions);
		data.circleDeck = new List<string>(gc.circleDeck);
		data.squareDeck = new List<string>(gc.squareDeck);
		data.triangleDeck = new List<string>(gc.triangleDeck);
		data.xDeck = new List<string>(gc.xDeck);
		// ConvertAll builds one SavedCard per card in the same order, so the cards come back in
		// the order they had.
		data.flippedCards = gc.flippedCards.ConvertAll(SaveCard);
		data.playedCards = gc.playCards.ConvertAll(SaveCard);
		data.currentCustomerLike = gc.activeCustomerLike;
		data.currentCustomerBonus = gc.activeCustomerBonus;

		// The new snapshot replaces the one held, and the stored JSON is rewritten whole each
		// time.
		gameState = new GameState { gameData = data };
		ObscuredPrefs.SetString("gameState", JsonConvert.SerializeObject(gameState));
		ObscuredPrefs.Save();
	}

	/// <summary>
	/// Only these four fields of a Card are kept.
	/// </summary>
	private static SavedCard SaveCard(Card card) {
		return new SavedCard { cardString = card.cardString, stackIndex = card.stackIndex, value = card.value, currentCardPosInPlayArea = card.currentCardPosInPlayArea };
	}

	/// <summary>
	/// An empty string counts as nothing saved and gives null, so callers must check gameState
	/// before rebuilding. Text that is not valid JSON makes DeserializeObject throw.
	/// </summary>
	public void LoadGameState() {
		string saved = ObscuredPrefs.GetString("gameState");
		gameState = string.IsNullOrEmpty(saved) ? null : JsonConvert.DeserializeObject<GameState>(saved);
	}

	/// <summary>
	/// Both the held state and the stored key are cleared, so a later LoadGameState also gives
	/// null.
	/// </summary>
	public void DeleteGameState() {
		gameState = null;
		ObscuredPrefs.DeleteKey("gameState");
		ObscuredPrefs.Save();
	}
}
