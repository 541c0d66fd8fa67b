/*
 * Tracks per-turn scoring statistics and turns them into achievement progress and readable
 * achievement text. Each finished turn is stored by UpdateMetrics as one JSON string in Metrics.
 * The private helpers re-parse those strings to total, maximise or count values across all stored
 * turns. CheckAchievementsComplete reads up to three achievement definitions from ObscuredPrefs
 * and compares them with those helpers. GetAchievementDescriptionForAchievement builds localized
 * text from the same definition format. The object is a scene-surviving singleton reached through
 * Instance.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MiniJSON;
using CodeStage.AntiCheat.ObscuredTypes;

public class AchievementManager : MonoBehaviour {
	/// <summary>
	/// Set in Awake to the first surviving instance and cleared in OnDestroy, so it is null before
	/// Awake runs and after that object is destroyed.
	/// </summary>
	public static AchievementManager Instance { get; private set; }

	/// <summary>
	/// One entry per recorded turn, in recording order, each a JSON object of the form
	/// {"Metrics":{...}} whose values are all strings. Every helper below walks this whole list, so
	/// its index is the potion ID used by GetPotionInfo.
	/// </summary>
	public List<string> Metrics = new List<string>();

	/// <summary>
	/// Dropping the entries resets every total, maximum and count that CheckAchievementsComplete
	/// and the potion lookups derive from Metrics.
	/// </summary>
	public void ClearMetrics() {
		Metrics.Clear();
	}

	#region Achievement Helpers
	/// <summary>
	/// The definition is "part/part", and each part is either "empty" or five comma-separated
	/// fields: type, metric, amount, card type and recipe type. Text for each non-empty part is
	/// appended in order, and a final period is added.
	/// </summary>
	public string GetAchievementDescriptionForAchievement(string achievementString) {
		string[] achievementStrings = achievementString.Split ('/');

		string achievementDescription = string.Empty;
		// Exactly two parts are read, so the string must contain a '/'; a definition without one
		// throws when index 1 is read.
		for (int i = 0; i < 2; i++) {
			if(achievementStrings[i] != "empty") {
				if(i == 1) {
					// Only the second part gets the joining word, so "empty/part" yields text that
					// starts with the connector.
					achievementDescription += (" " + LanguageManager.GetText("achievement.description.and") + " ");
				}
				
				string[] achievementFields = achievementStrings[i].Split (',');
				
					// All three numeric fields must parse as integers or int.Parse throws, even
					// when a field is not used by the chosen type.
					int achievementType = int.Parse(achievementFields[0]);
					int achievementTypeMetric = int.Parse (achievementFields[1]);
					int achievementAmount = int.Parse (achievementFields[2]);
					string achievementCardType = achievementFields[3];
					string achievementRecipeType = achievementFields[4];
					
					// A type value with no matching case appends nothing for that part, but the
					// joining word for part 1 has already been added.
					switch(((Achievement.type)achievementType)) {
					case Achievement.type.totalScore: {
						
						// Prefix
						if(i == 0) {
							// The first part starts with the capitalised verb. The second part
							// skips that verb for non-German text because it follows the joining
							// word.
							achievementDescription += (LanguageManager.GetText("achievement.description.prefix.get") + " ");
							// German uses a different article key from the other languages for
							// this type.
							if(LanguageManager.CurrentLanguage == Language.German) {
								achievementDescription += (LanguageManager.GetText("achievement.description.prefix.an") + " ");
							}
							else {
								achievementDescription += (LanguageManager.GetText("achievement.description.prefix.a") + " ");
							}
						}
						else {
							if(LanguageManager.CurrentLanguage == Language.German) {
								achievementDescription += (LanguageManager.GetText("achievement.description.prefix.getsmall") + " ");
								achievementDescription += (LanguageManager.GetText("achievement.description.prefix.an") + " ");
							}
							else {
								achievementDescription += (LanguageManager.GetText("achievement.description.prefix.a") + " ");
							}
						}
						
						// An unmatched metric value adds no metric word, leaving only the suffix
						// and amount.
						switch (((Achievement.totalScoreMetric)achievementTypeMetric)) {
						case Achievement.totalScoreMetric.totalScore:
							achievementDescription += (LanguageManager.GetText("achievement.description.metric.totalScore") + " ");
							break;
						case Achievement.totalScoreMetric.totalRecipeScore:
							achievementDescription += (LanguageManager.GetText("achievement.description.metric.totalRecipeScore") + " ");
							break;
						case Achievement.totalScoreMetric.totalCardScore:
							achievementDescription += (LanguageManager.GetText("achievement.description.metric.totalCardScore") + " ");
							break;
						case Achievement.totalScoreMetric.totalBonus:
							achievementDescription += (LanguageManager.GetText("achievement.description.metric.totalBonusScore") + " ");
							break;
						}
						
						achievementDescription += (LanguageManager.GetText("achievement.description.suffix.of") + " ");
						// The amount is appended as a bare integer, for example 500 gives "...
						// 500".
						achievementDescription += (achievementAmount);

						break;
					}
					case Achievement.type.cardScore: {
						// Prefix
						if(i == 0) {
							achievementDescription += (LanguageManager.GetText("achievement.description.prefix.get") + " ");
							achievementDescription += (LanguageManager.GetText("achievement.description.prefix.an") + " ");
						}
						else {
							if(LanguageManager.CurrentLanguage == Language.German) {
								achievementDescription += (LanguageManager.GetText("achievement.description.prefix.getsmall") + " ");
								achievementDescription += (LanguageManager.GetText("achievement.description.prefix.an") + " ");
							}
							else {
								achievementDescription += (LanguageManager.GetText("achievement.description.prefix.an") + " ");
							}
						}
						
						switch (((Achievement.cardScoreMetric)achievementTypeMetric)) {
						case Achievement.cardScoreMetric.cardScore:
							achievementDescription += (LanguageManager.GetText("achievement.description.metric.cardScore") + " ");
							break;
						case Achievement.cardScoreMetric.cardBonusScore:
							achievementDescription += (LanguageManager.GetText("achievement.description.metric.cardBonusScore") + " ");
							break;
						}
						
						achievementDescription += (LanguageManager.GetText("achievement.description.suffix.of") + " ");
						achievementDescription += (achievementAmount);

						break;
					}
					case Achievement.type.cardScoreOfType: {
						// Prefix
						if(i == 0) {
							achievementDescription += (LanguageManager.GetText("achievement.description.prefix.get") + " ");
							achievementDescription += (LanguageManager.GetText("achievement.description.prefix.an") + " ");
						}
						else {
							if(LanguageManager.CurrentLanguage == Language.German) {
								achievementDescription += (LanguageManager.GetText("achievement.description.prefix.getsmall") + " ");
								achievementDescription += (LanguageManager.GetText("achievement.description.prefix.an") + " ");
							}
							else {
								achievementDescription += (LanguageManager.GetText("achievement.description.prefix.an") + " ");
							}
						}

						// The text always uses the plain cardScore wording, whatever the metric
						// field holds; the card type from field 3 is added after the amount.
						achievementDescription += (LanguageManager.GetText("achievement.description.metric.cardScore") + " ");
						achievementDescription += (LanguageManager.GetText("achievement.description.suffix.of") + " ");
						achievementDescription += (achievementAmount);
						achievementDescription += (" " + LanguageManager.GetText("achievement.description.suffix.withType") + " ");

						if(LanguageManager.CurrentLanguage == Language.German) {
							// For German the suffix is attached directly to the translated card
							// type with no space before it.
							achievementDescription += (LanguageManager.GetText("achievement.description." + achievementCardType) + "en ");
						} else {
							achievementDescription += (LanguageManager.GetText("achievement.description." + achievementCardType) + " ");
						}
						achievementDescription += LanguageManager.GetText("achievement.description.card");
						break;
					}
					case Achievement.type.recipeCount: {
						// In non-German text the second part has no verb at all and begins with
						// the amount.
						if(i == 0) {
							achievementDescription += (LanguageManager.GetText("achievement.description.create") + " ");
						}
						else {
							if(LanguageManager.CurrentLanguage == Language.German) {
								achievementDescription += (LanguageManager.GetText("achievement.description.createsmall") + " ");
							}
						}
						
						achievementDescription += achievementAmount;
						
						// The second part adds an extra word before the noun to set it apart from
						// the first part's count.
						if(i == 1) {
							achievementDescription += (" " + LanguageManager.GetText("achievement.description.other"));
						}
						
						// Only amounts above 1 use the plural key, so both 1 and 0 read as
						// singular.
						if(achievementAmount > 1) {
							achievementDescription += (" " + LanguageManager.GetText("achievement.description.metric.recipes"));
						}
						else {
							achievementDescription += (" " + LanguageManager.GetText("achievement.description.metric.recipe"));
						}

						break;
					}
					case Achievement.type.recipeCountOfType: {
						if(i == 0) {
							achievementDescription += (LanguageManager.GetText("achievement.description.create") + " ");
						}
						else {
							if(LanguageManager.CurrentLanguage == Language.German) {
								achievementDescription += (LanguageManager.GetText("achievement.description.createsmall") + " ");
							}
						}
						
						achievementDescription += achievementAmount;

						// Field 3 selects the recipe-type key here, so it holds a recipe name
						// rather than a card type for this achievement type.
						achievementDescription += (" " + LanguageManager.GetText("achievement.description.metric.recipe." + achievementCardType));
						if(achievementAmount > 1) {
							achievementDescription += (" " + LanguageManager.GetText("achievement.description.metric.recipes"));
						}
						else {
							achievementDescription += (" " + LanguageManager.GetText("achievement.description.metric.recipe"));
						}

						break;
					}
					case Achievement.type.countOfBonusCollected: {
						// The second part adds no verb, so after the joining word it reads as the
						// amount followed by the bonus noun.
						if(i == 0) {
							achievementDescription += (LanguageManager.GetText("achievement.description.prefix.get") + " ");
						}
						
						achievementDescription += achievementAmount;
						achievementDescription += (" " + LanguageManager.GetText("achievement.description.metric.customerBonuses"));

						break;
					}
					case Achievement.type.recipeOfTypeWithPoints: {
						if(i == 0) {
							achievementDescription += (LanguageManager.GetText("achievement.description.create") + " ");
						}
						else {
							// This type uses the lowercase verb key in the second part for every
							// language, unlike the German-only handling above.
							achievementDescription += (LanguageManager.GetText("achievement.description.createsmall") + " ");
						}

						if(LanguageManager.CurrentLanguage == Language.German) {
							achievementDescription += "einen ";
						} else {
							achievementDescription += (LanguageManager.GetText("achievement.description.prefix.a") + " ");
						}

						if(LanguageManager.CurrentLanguage == Language.German) {
							achievementDescription += (LanguageManager.GetText("achievement.description." + achievementCardType) + "en ");
						} else {
							achievementDescription += (LanguageManager.GetText("achievement.description." + achievementCardType) + " ");
						}
						// Field 3 supplies the card type and field 4 the recipe type, matching the
						// argument order passed to GetRecipeOfTypeWithTurnScore.
						achievementDescription += LanguageManager.GetText("achievement.description.metric.recipe." + achievementRecipeType);
						achievementDescription += " " + LanguageManager.GetText("achievement.sushi");
						// The amount is the required single-turn score, shown in parentheses with
						// the points word.
						achievementDescription += " (" + achievementAmount;
						achievementDescription += " " + LanguageManager.GetText("achievement.description.points") + ")";
						
						break;
					}
					}
			}
		}

		achievementDescription += ".";
		
		return achievementDescription;
	}

	/// <summary>
	/// Parses the stored JSON again on every call and returns the value as a string, so numeric
	/// callers must int.Parse it. A turn index outside Metrics, or a missing key, throws.
	/// </summary>
	private string GetMetricFromTurn(int turn, string key) {
		var dict = Json.Deserialize(Metrics[turn]) as Dictionary<string, object>;
		var metricsDictionary = dict["Metrics"] as Dictionary<string, object>;
		return (string)metricsDictionary[key];
	}

	/// <summary>
	/// Returns the highest single card score, or card bonus score, across every slot of every turn.
	/// For example, turns with slot scores {3,7,2,0} and {5,1,9,4} give 9. With no turns, or no
	/// positive values, the result stays 0.
	/// </summary>
	private int GetAmountForCardScoreMetric(Achievement.cardScoreMetric metricType) {
		int amountForMetric = 0;
		
		switch(metricType) {
		case Achievement.cardScoreMetric.cardScore: {
			for(int i=0; i<Metrics.Count; i++) {
				// Each turn records exactly four card slots, keys card0 to card3.
				for(int j=0; j<4; j++) {
					if(int.Parse(GetMetricFromTurn(i, "card" + j + "Score")) > amountForMetric) {
						amountForMetric = int.Parse(GetMetricFromTurn(i, "card" + j + "Score"));
					}
				}
			}
			break;
		}
		case Achievement.cardScoreMetric.cardBonusScore: {
			for(int i=0; i<Metrics.Count; i++) {
				for(int j=0; j<4; j++) {
					if(int.Parse(GetMetricFromTurn(i, "card" + j + "BonusScore")) > amountForMetric) {
						amountForMetric = int.Parse(GetMetricFromTurn(i, "card" + j + "BonusScore"));
					}
				}
			}
			break;
		}
		}

		return amountForMetric;
	}

	/// <summary>
	/// Same maximum search as above, but only over slots whose card type string equals cardType
	/// exactly, so comparison is case-sensitive.
	/// </summary>
	private int GetAmountForCardScoreMetricWithCardType(Achievement.cardScoreMetric metricType, string cardType) {
		int amountForMetric = 0;
		
		switch(metricType) {
		case Achievement.cardScoreMetric.cardScore: {
			for(int i=0; i<Metrics.Count; i++) {
				for(int j=0; j<4; j++) {
					if(GetMetricFromTurn(i, "card" + j + "Type") == cardType) {
						if(int.Parse(GetMetricFromTurn(i, "card" + j + "Score")) > amountForMetric) {
							amountForMetric = int.Parse(GetMetricFromTurn(i, "card" + j + "Score"));
						}
					}
				}
			}
			break;
		}
		case Achievement.cardScoreMetric.cardBonusScore: {
			for(int i=0; i<Metrics.Count; i++) {
				for(int j=0; j<4; j++) {
					if(GetMetricFromTurn(i, "card" + j + "Type") == cardType) {
						if(int.Parse(GetMetricFromTurn(i, "card" + j + "BonusScore")) > amountForMetric) {
							amountForMetric = int.Parse(GetMetricFromTurn(i, "card" + j + "BonusScore"));
						}
					}
				}
			}
			break;
		}
		}
		
		return amountForMetric;
	}

	/// <summary>
	/// Counts turns whose recipe type is anything other than "empty", so each recipe-completing
	/// turn adds one.
	/// </summary>
	private int GetTotalRecipeCount() {
		int amountForMetric = 0;
		for(int i=0; i<Metrics.Count; i++) {
			if(GetMetricFromTurn(i, "recipeType") != "empty") {
				amountForMetric++;
			}
		}
		
		return amountForMetric;
	}

	/// <summary>
	/// Counts turns whose recipe type string equals recipeType exactly.
	/// </summary>
	private int GetTotalRecipeCountOfType(string recipeType) {
		int amountForMetric = 0;
		for(int i=0; i<Metrics.Count; i++) {
			if(GetMetricFromTurn(i, "recipeType") == recipeType) {
				amountForMetric++;
			}
		}
		
		return amountForMetric;
	}

	/// <summary>
	/// Counts turns with a positive bonus score. Two turns with bonus "0" and "15" give 1.
	/// </summary>
	private int GetCountOfBonusCollected() {
		int amountForMetric = 0;
		for(int i=0; i<Metrics.Count; i++) {
			if(int.Parse(GetMetricFromTurn(i, "totalBonusScore")) > 0) {
				amountForMetric++;
			}
		}
		
		return amountForMetric;
	}

	/// <summary>
	/// True if any turn matches recipeType, reaches at least requiredTurnScore, and has card slots
	/// of recipeCardType in the pattern for that recipe. Once true, later turns cannot reset it.
	/// </summary>
	private bool GetRecipeOfTypeWithTurnScore(string recipeType, string recipeCardType, int requiredTurnScore) {
		bool hasScore = false;

		for(int i=0; i<Metrics.Count; i++) {
			if(GetMetricFromTurn(i, "recipeType") == recipeType) {
				if(int.Parse(GetMetricFromTurn(i, "turnScore")) >= requiredTurnScore) {
					switch(recipeType) {
						// A pair needs two adjacent slots of the type: 0-1, 1-2 or 2-3.
						case "pair": {
							if((GetMetricFromTurn(i, "card0Type") == recipeCardType && GetMetricFromTurn(i, "card1Type") == recipeCardType) ||
							   (GetMetricFromTurn(i, "card1Type") == recipeCardType && GetMetricFromTurn(i, "card2Type") == recipeCardType) ||
							   (GetMetricFromTurn(i, "card2Type") == recipeCardType && GetMetricFromTurn(i, "card3Type") == recipeCardType)) {
								hasScore = true;
							}
							break;
						}
						// A triple needs three consecutive slots of the type: 0-2 or 1-3.
						case "tripple": {
							if((GetMetricFromTurn(i, "card0Type") == recipeCardType && GetMetricFromTurn(i, "card1Type") == recipeCardType && GetMetricFromTurn(i, "card2Type") == recipeCardType) ||
							   (GetMetricFromTurn(i, "card1Type") == recipeCardType && GetMetricFromTurn(i, "card2Type") == recipeCardType && GetMetricFromTurn(i, "card3Type") == recipeCardType)) {
								hasScore = true;
							}
							break;
						}
						// A double only checks the fixed halves 0-1 and 2-3, so a match in slots
						// 1-2 does not count.
						case "double": {
							if((GetMetricFromTurn(i, "card0Type") == recipeCardType && GetMetricFromTurn(i, "card1Type") == recipeCardType) ||
							   (GetMetricFromTurn(i, "card2Type") == recipeCardType && GetMetricFromTurn(i, "card3Type") == recipeCardType)) {
								hasScore = true;
							}
							break;
						}
						// A mix needs the type in any one slot.
						case "mix": {
							if(GetMetricFromTurn(i, "card0Type") == recipeCardType || GetMetricFromTurn(i, "card1Type") == recipeCardType || 
							   GetMetricFromTurn(i, "card2Type") == recipeCardType || GetMetricFromTurn(i, "card3Type") == recipeCardType) {
								hasScore = true;
							}
							break;
						}
						// A set checks only slot 0 against the type.
						case "set": {
							if(GetMetricFromTurn(i, "card0Type") == recipeCardType) {
								hasScore = true;
							}
							break;
						}
					}
				}
			}
		}

		return hasScore;
	}

	/// <summary>
	/// Sums the chosen per-turn value across all turns. For example, turn scores "12" and "30" give
	/// 42, which meets an amount of 40 but not 50. An unmatched metric returns 0.
	/// </summary>
	private int GetTotalAmountForMetric(Achievement.totalScoreMetric metricType) {
		int amountForMetric = 0;
		
		switch(metricType) {
		case Achievement.totalScoreMetric.totalScore: {
			for(int i=0; i<Metrics.Count; i++) {
				amountForMetric += int.Parse(GetMetricFromTurn(i, "turnScore"));
			}
			break;
		}
		case Achievement.totalScoreMetric.totalRecipeScore: {
			for(int i=0; i<Metrics.Count; i++) {
				amountForMetric += int.Parse(GetMetricFromTurn(i, "totalRecipeScore"));
			}
			break;
		}
			case Achievement.totalScoreMetric.totalCardScore: {
			for(int i=0; i<Metrics.Count; i++) {
				amountForMetric += int.Parse(GetMetricFromTurn(i, "totalCardScore"));
			}
			break;
		}
			case Achievement.totalScoreMetric.totalBonus: {
			for(int i=0; i<Metrics.Count; i++) {
				amountForMetric += int.Parse(GetMetricFromTurn(i, "totalBonusScore"));
			}
			break;
		}
		}
		
		return amountForMetric;
	}
	#endregion

	#region Metrics
	/// <summary>
	/// Records one finished turn. The caller supplies all four slots' scores, types, labels and
	/// symbols plus the turn totals, and GameController.Instance must already exist because the
	/// turn number is read from it.
	/// </summary>
	public void UpdateMetrics(int card0Score, int card1Score, int card2Score, int card3Score, int card0BonusScore, int card1BonusScore, int card2BonusScore, int card3BonusScore, int totalCardScore, string card0Type, string card1Type, string card2Type, string card3Type, string recipeType, string customerLike, string customerBonus, string card0LabelType, string card1LabelType, string card2LabelType, string card3LabelType, string card0symbol0, string card1symbol0, string card2symbol0, string card3symbol0, string card0symbol1, string card1symbol1, string card2symbol1, string card3symbol1, string potionName, int turnScore, int recipeScore, int bonusScore) {
		// The JSON is built by string concatenation, and every value, numeric ones included, is
		// written as a quoted string; this is why readers int.Parse.
		string metricString = "{\"Metrics\":{";
		metricString += ("\"turn\":\"" + GameController.Instance.turnCount + "\",");
		metricString += ("\"turnScore\":\"" + turnScore + "\",");
		metricString += ("\"totalCardScore\":\"" + totalCardScore + "\",");
		metricString += ("\"totalRecipeScore\":\"" + recipeScore + "\",");
		metricString += ("\"totalBonusScore\":\"" + bonusScore + "\",");
		metricString += ("\"card0Score\":\"" + card0Score + "\",");
		metricString += ("\"card1Score\":\"" + card1Score + "\",");
		metricString += ("\"card2Score\":\"" + card2Score + "\",");
		metricString += ("\"card3Score\":\"" + card3Score + "\",");
		metricString += ("\"card0BonusScore\":\"" + card0BonusScore + "\",");
		metricString += ("\"card1BonusScore\":\"" + card1BonusScore + "\",");
		metricString += ("\"card2BonusScore\":\"" + card2BonusScore + "\",");
		metricString += ("\"card3BonusScore\":\"" + card3BonusScore + "\",");
		metricString += ("\"card0Type\":\"" + card0Type + "\",");
		metricString += ("\"card1Type\":\"" + card1Type + "\",");
		metricString += ("\"card2Type\":\"" + card2Type + "\",");
		metricString += ("\"card3Type\":\"" + card3Type + "\",");
		metricString += ("\"recipeType\":\"" + recipeType + "\",");
		metricString += ("\"customerLike\":\"" + customerLike + "\",");
		metricString += ("\"customerBonus\":\"" + customerBonus + "\",");
		metricString += ("\"card0LabelType\":\"" + card0LabelType + "\",");
		metricString += ("\"card1LabelType\":\"" + card1LabelType + "\",");
		metricString += ("\"card2LabelType\":\"" + card2LabelType + "\",");
		metricString += ("\"card3LabelType\":\"" + card3LabelType + "\",");
		metricString += ("\"card0symbol0\":\"" + card0symbol0 + "\",");
		metricString += ("\"card1symbol0\":\"" + card1symbol0 + "\",");
		metricString += ("\"card2symbol0\":\"" + card2symbol0 + "\",");
		metricString += ("\"card3symbol0\":\"" + card3symbol0 + "\",");
		metricString += ("\"card0symbol1\":\"" + card0symbol1 + "\",");
		metricString += ("\"card1symbol1\":\"" + card1symbol1 + "\",");
		metricString += ("\"card2symbol1\":\"" + card2symbol1 + "\",");
		metricString += ("\"card3symbol1\":\"" + card3symbol1 + "\",");
		// The last pair has no trailing comma, so the object stays valid JSON for
		// Json.Deserialize.
		metricString += ("\"potionName\":\"" + potionName + "\"");
		metricString += "}}";
		
		// Each call appends a new entry and never replaces an older one, so recording a turn twice
		// counts it twice in every total and count.
		Metrics.Add(metricString);
	}

	/// <summary>
	/// Highest turnScore over all recorded turns; 0 when nothing is recorded.
	/// </summary>
	public int GetBestPotionScore() {
		int best = 0;
		for(int i=0; i<Metrics.Count; i++) {
			if(best < int.Parse(GetMetricFromTurn(i, "turnScore"))) {
				best = int.Parse(GetMetricFromTurn(i, "turnScore"));
			}
		}

		return best;
	}

	/// <summary>
	/// True only when at least one turn recorded each of the five recipe type strings pair, double,
	/// tripple, mix and set.
	/// </summary>
	public bool CheckIfAllRecipesCreated() {
		bool hasCompletedAPair = false;
		bool hasCompletedADouble = false;
		bool hasCompletedATripple = false;
		bool hasCompletedAMix = false;
		bool hasCompletedASet = false;

		for(int i=0; i<Metrics.Count; i++) {
			if(GetMetricFromTurn(i, "recipeType") == "pair") {
				hasCompletedAPair = true;
			}
			if(GetMetricFromTurn(i, "recipeType") == "double") {
				hasCompletedADouble = true;
			}
			if(GetMetricFromTurn(i, "recipeType") == "tripple") {
				hasCompletedATripple = true;
			}
			if(GetMetricFromTurn(i, "recipeType") == "mix") {
				hasCompletedAMix = true;
			}
			if(GetMetricFromTurn(i, "recipeType") == "set") {
				hasCompletedASet = true;
			}
		}
		
		if(hasCompletedAPair && hasCompletedADouble && hasCompletedATripple && hasCompletedAMix && hasCompletedASet) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// True as soon as at least one turn has been recorded, whatever its recipe type.
	/// </summary>
	public bool CheckIfHasCompletedAPotion() {
		if(Metrics.Count > 0) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// The strict comparison keeps the earliest turn on ties. With no recorded turns the lookups at
	/// index 0 throw, so callers should check CheckIfHasCompletedAPotion first.
	/// </summary>
	public PotionInfo GetBestPotionInfo() {
		int best = 0;
		int bestId = 0;

		for(int i=0; i<Metrics.Count; i++) {
			if(best < int.Parse(GetMetricFromTurn(i, "turnScore"))) {
				best = int.Parse(GetMetricFromTurn(i, "turnScore"));
				bestId = i;
			}
		}

		PotionInfo pI = new PotionInfo();
		pI.customerLike = GetMetricFromTurn(bestId, "customerBonus");
		pI.customerNeed = GetMetricFromTurn(bestId, "customerLike");
		pI.potionName = GetMetricFromTurn(bestId, "potionName");
		pI.potionScore = int.Parse(GetMetricFromTurn(bestId, "turnScore"));
		// Adds one CardInfo per slot, 0 to 3, so the result lists exactly four cards in slot
		// order.
		for(int i=0; i<4; i++) {
			pI.cardInfos.Add(new CardInfo(GetMetricFromTurn(bestId, "card"+i+"Type"), 
			                              GetMetricFromTurn(bestId, "card"+i+"LabelType"), 
			                              GetMetricFromTurn(bestId, "card"+i+"symbol0"), 
			                              GetMetricFromTurn(bestId, "card"+i+"symbol1"), 
			                              int.Parse(GetMetricFromTurn(bestId, "card"+i+"Score"))
			                              ));
		}

		return pI;
	}

	/// <summary>
	/// potionID is an index into Metrics, not the stored turn number, and must be below
	/// Metrics.Count.
	/// </summary>
	public PotionInfo GetPotionInfo(int potionID) {
		PotionInfo pI = new PotionInfo();
		pI.customerLike = GetMetricFromTurn(potionID, "customerBonus");
		pI.customerNeed = GetMetricFromTurn(potionID, "customerLike");
		pI.potionName = GetMetricFromTurn(potionID, "potionName");
		pI.potionScore = int.Parse(GetMetricFromTurn(potionID, "turnScore"));
		for(int i=0; i<4; i++) {
			pI.cardInfos.Add(new CardInfo(GetMetricFromTurn(potionID, "card"+i+"Type"), 
			                              GetMetricFromTurn(potionID, "card"+i+"LabelType"), 
			                              GetMetricFromTurn(potionID, "card"+i+"symbol0"), 
			                              GetMetricFromTurn(potionID, "card"+i+"symbol1"), 
			                              int.Parse(GetMetricFromTurn(potionID, "card"+i+"Score"))
			                              ));
		}
		
		return pI;
	}
	#endregion
	
	
	#region Unity
	/// <summary>
	/// Keeps one instance across scene loads and destroys any later copy before it can replace
	/// Instance.
	/// </summary>
	void Awake() {
		if(Instance != null && Instance != this) {
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
		Instance = this;
	}

	void OnDestroy() {
		// Clears Instance only if this object owns it, so destroying a rejected copy leaves the
		// real instance reachable.
		if(Instance == this) {
			Instance = null;
		}
	}
	#endregion

	#region Achievements
	/// <summary>
	/// Marks each listed achievement complete in ObscuredPrefs, saving after each flag, and logs
	/// its description. It then checks whether achievements 0 to 2 are all flagged.
	/// </summary>
	IEnumerator CoAchievementComplete(List<int> achievementIds) {
		for(int i=0; i<achievementIds.Count; i++) {
			ObscuredPrefs.SetBool("achievement" + achievementIds[i] + "Complete", true);
			ObscuredPrefs.Save();
			print("Achievement " + achievementIds[i] + " Complete: " + GetAchievementDescriptionForAchievement(ObscuredPrefs.GetString("achievement" + achievementIds[i])));
			// Spaces successive completions by half a second of game time.
			yield return new WaitForSeconds(0.5f);
		}
		
		bool allAchievementsComplete = true;
		for(int i=0; i<3; i++) {
			if(!ObscuredPrefs.GetBool("achievement" + i + "Complete")) {
				allAchievementsComplete = false;
			}
		}
		
		if(allAchievementsComplete) {
			print("All Complete: Reward");
		}
	}

	/// <summary>
	/// Returns the IDs among 0 to 2 that are not yet flagged complete but whose stored definition
	/// is now met. It does not set any flags itself.
	/// </summary>
	public List<int> CheckAchievementsComplete() {
		List<int> achievementsComplete = new List<int>();
		for(int i=0; i<3; i++) {
			if(!ObscuredPrefs.GetBool("achievement" + i + "Complete")) {
				// Each definition is stored under "achievement" plus its ID and must contain a
				// '/', or the index-1 read below throws.
				string[] achievementStrings = ObscuredPrefs.GetString("achievement" + i).Split ('/');
				
				// Single-part definitions test only the first part; any other second part is
				// treated as a second condition that must also hold.
				if(achievementStrings[1] == "empty") {
					string[] achievementFields = achievementStrings[0].Split (',');
					
					bool achievementComplete = false;
					int achievementType = int.Parse(achievementFields[0]);
					// Field 2 is the target for every type, and a type with no case leaves the
					// achievement incomplete.
					switch(((Achievement.type)achievementType)) {
					case Achievement.type.totalScore: {
						if(GetTotalAmountForMetric((Achievement.totalScoreMetric)int.Parse(achievementFields[1])) >= int.Parse(achievementFields[2])) {
							achievementComplete = true;
						}
						break;
					}
					case Achievement.type.cardScore: {
						if(GetAmountForCardScoreMetric((Achievement.cardScoreMetric)int.Parse(achievementFields[1])) >= int.Parse(achievementFields[2])) {
							achievementComplete = true;
						}
						break;
					}
					case Achievement.type.cardScoreOfType: {
						if(GetAmountForCardScoreMetricWithCardType((Achievement.cardScoreMetric)int.Parse(achievementFields[1]), achievementFields[3]) >= int.Parse(achievementFields[2])) {
							achievementComplete = true;
						}
						break;
					}
					case Achievement.type.recipeCount: {
						if(GetTotalRecipeCount() >= int.Parse(achievementFields[2])) {
							achievementComplete = true;
						}
						break;
					}
					case Achievement.type.recipeCountOfType: {
						if(GetTotalRecipeCountOfType(achievementFields[3]) >= int.Parse(achievementFields[2])) {
							achievementComplete = true;
						}
						break;
					}
					case Achievement.type.countOfBonusCollected: {
						if(GetCountOfBonusCollected() >= int.Parse(achievementFields[2])) {
							achievementComplete = true;
						}
						break;
					}
					case Achievement.type.recipeOfTypeWithPoints: {
						if(GetRecipeOfTypeWithTurnScore(achievementFields[4], achievementFields[3], int.Parse(achievementFields[2]))) {
							achievementComplete = true;
						}
						break;
					}
					}
					if(achievementComplete) {
						// Without the "isUnlocked" flag, only achievement 0 can be reported; a met
						// definition for 1 or 2 is left out and is checked again on the next call.
						if(ObscuredPrefs.GetBool("isUnlocked")) {
							achievementsComplete.Add(i);
						}
						else {
							if(i < 1) {
								achievementsComplete.Add(i);
							}
						}
					}
				}
				else {
					List<string> achievementList1 = achievementStrings[0].Split (',').ToList();
					List<string> achievementList2 = achievementStrings[1].Split (',').ToList();
					
					List<List<string>> achievementFieldLists = new List<List<string>>();
					achievementFieldLists.Add(achievementList1);
					achievementFieldLists.Add(achievementList2);

					// Both entries start false, and an unmatched type in either part keeps the
					// whole achievement incomplete.
					bool[] partsComplete = new bool[2];
					
					for(int j=0; j<2; j++) {
						int achievementType = int.Parse(achievementFieldLists[j][0]);
						switch(((Achievement.type)achievementType)) {
						case Achievement.type.totalScore: {
							if(GetTotalAmountForMetric((Achievement.totalScoreMetric)int.Parse(achievementFieldLists[j][1])) >= int.Parse(achievementFieldLists[j][2])) {
								partsComplete[j] = true;
							}
							break;
						}
						case Achievement.type.cardScore: {
							if(GetAmountForCardScoreMetric((Achievement.cardScoreMetric)int.Parse(achievementFieldLists[j][1])) >= int.Parse(achievementFieldLists[j][2])) {
								partsComplete[j] = true;
							}
							break;
						}
						case Achievement.type.cardScoreOfType: {
							if(GetAmountForCardScoreMetricWithCardType((Achievement.cardScoreMetric)int.Parse(achievementFieldLists[j][1]), achievementFieldLists[j][3]) >= int.Parse(achievementFieldLists[j][2])) {
								partsComplete[j] = true;
							}
							break;
						}
						case Achievement.type.recipeCount: {
							if(GetTotalRecipeCount() >= int.Parse(achievementFieldLists[j][2])) {
								partsComplete[j] = true;
							}
							break;
						}
						case Achievement.type.recipeCountOfType: {
							if(GetTotalRecipeCountOfType(achievementFieldLists[j][3]) >= int.Parse(achievementFieldLists[j][2])) {
								partsComplete[j] = true;
							}
							break;
						}
						case Achievement.type.countOfBonusCollected: {
							if(GetCountOfBonusCollected() >= int.Parse(achievementFieldLists[j][2])) {
								partsComplete[j] = true;
							}
							break;
						}
						case Achievement.type.recipeOfTypeWithPoints: {
							if(GetRecipeOfTypeWithTurnScore(achievementFieldLists[j][4], achievementFieldLists[j][3], int.Parse(achievementFieldLists[j][2]))) {
								partsComplete[j] = true;
							}
							break;
						}
						}
					}
					// Both parts must hold at once, and the same unlock gate as the single-part
					// branch applies.
					if(partsComplete[0] && partsComplete[1]) {
						if(ObscuredPrefs.GetBool("isUnlocked")) {
							achievementsComplete.Add(i);
						}
						else {
							if(i < 1) {
								achievementsComplete.Add(i);
							}
						}
					}
				}
			}
		}
		
		return achievementsComplete;
	}
	#endregion
	
}
