/*
 * Builds the day's three achievements from a seeded random generator, stores each as an encoded
 * string in ObscuredPrefs, then has the linked AchievementController show them. Each achievement
 * holds one or two constraints. A constraint is a type number drawn from a shared pool, followed
 * by four comma-separated fields, with "empty" in unused fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AchievementCreator : MonoBehaviour {

	public AchievementController achievementController;

	public void CreateAchievements() {
		// The seed comes from the day string, so the same stored day always gives the same seed
		// and, on a given runtime, the same rolls all day.
		System.DateTime time = Convert.ToDateTime(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("fixedDailyTime"));
		string daySeed = time.ToString("ddMMyyyy");
		
		print(daySeed);	

		System.Random rand = new System.Random(int.Parse(daySeed));
		
		// The pool is shared by all three achievements and shrinks after each roll, so no type
		// repeats within a day; at most 3 × 2 = 6 rolls take entries from a pool of six, so it
		// never runs empty.
		List<int> rolls = new List<int> {0,1,2,3,4,6};

		for(int y = 0; y < 3; y++) {
			string achievement = string.Empty;

			List<int> totalScoreMetrics = new List<int>() {0,1,2};
			List<int> cardScoreMetrics = new List<int>() {0,1};

			List<string> cardTypes = new List<string>() {"circle", "square", "triangle", "x", "skull"};
			List<string> recipeTypes = new List<string>() {"pair", "tripple", "double", "mix", "set"};

			List<int> recipePoints = new List<int>() {5,10,15,20,25};

			List<string> cardScoreRanges = new List<string>() {"3,4,5,6,7,8,9,10", "3,4,5,6,7,8"};
			List<string> totalScoreRanges = new List<string>() {"60,65,75,80,85,90,95,100", "8,12,15,18,20,25", "25,30,35,40,45,50", "25,30,35,40,45,50"};
			List<string> countRanges = new List<string>() {"0","0","3,4,5,6,7,8","5,6,7,8,9,10","3,4,5","3,4,5,6,7,8,9,10,11,12","0"};
					
			int constraintRolls = 1;
			
			// Next(0,101) returns 0 to 100, so 50 of the 101 values add a second constraint.
			if(rand.Next(0,101) < 50) {
				constraintRolls = 2;   
			}

			int index = 0;

			for(int i = 0; i < constraintRolls; i++) {
				// The second constraint is joined to the first with "/".
				if(i == 1) {
					achievement += "/";
				}

				index = rand.Next(0,rolls.Count);
				print("NEXT ROLL: " + rolls[index]);

			    achievement += rolls[index];
				achievement += ",";

				switch((Achievement.type)rolls[index]) {
					case Achievement.type.totalScore: 
						// The metric index also picks which range string the target value is drawn
						// from.
						int subTypeIndex = rand.Next(0,totalScoreMetrics.Count);
						achievement += totalScoreMetrics[subTypeIndex];
						achievement += ",";

						print("subTypeIndex = " + subTypeIndex + " / values: " + totalScoreRanges[subTypeIndex]);

						string[] values = totalScoreRanges[subTypeIndex].Split(',');
						
						achievement += values[rand.Next(0,values.Length)];
						achievement += ",";

						achievement += "empty,empty";

					break;
					case Achievement.type.cardScore:
						subTypeIndex = 0;

						achievement += cardScoreMetrics[subTypeIndex];
						achievement += ",";

						values = cardScoreRanges[subTypeIndex].Split(',');
						
						achievement += values[rand.Next(0,values.Length)];
						achievement += ",";

						achievement += "empty,empty";
					break;
					case Achievement.type.cardScoreOfType:
						subTypeIndex = 0;
						achievement += cardScoreMetrics[subTypeIndex];
						achievement += ",";

						int listIndex = rand.Next(0,cardTypes.Count);

						values = cardScoreRanges[subTypeIndex].Split(',');
						
						string value = values[rand.Next(0,values.Length)];

						// Skull targets are capped at 3.
						if(cardTypes[listIndex] == "skull" && int.Parse(value) > 3)
							value = "3";

						achievement += value;
						achievement += ",";
						achievement += cardTypes[listIndex];

						achievement += ",";

						achievement += "empty";
					break;
					case Achievement.type.recipeCount:
						achievement += "0,";

						string[] rangeValues = countRanges[3].Split(',');
						
						achievement += rangeValues[rand.Next(0,rangeValues.Length)];
						achievement += ",empty,empty";
					break;
					case Achievement.type.recipeCountOfType:
						achievement += "0,";
						rangeValues = countRanges[4].Split(',');

						achievement += rangeValues[rand.Next(0,rangeValues.Length)];
						achievement += ",";

						listIndex = rand.Next(0,recipeTypes.Count);

						achievement += recipeTypes[listIndex];

						achievement += ",";
						achievement += "empty";

					break;
					case Achievement.type.countOfBonusCollected:
						achievement += "0,";
						rangeValues = countRanges[5].Split(',');

						achievement += rangeValues[rand.Next(0,rangeValues.Length)];
						achievement += ",empty,empty";

					break;
					case Achievement.type.recipeOfTypeWithPoints:
						achievement += "0,";
						achievement += recipePoints[rand.Next(0,recipePoints.Count)];
						achievement += ",";

						listIndex = rand.Next(0,cardTypes.Count);

						// A skull roll is written as circle here, and "mix" is left out of the
						// recipe choices.
						if(cardTypes[listIndex] == "skull") {
							achievement += "circle";
							achievement += ",";
						}
						else {
							achievement += cardTypes[listIndex];
							achievement += ",";
						}

						List<string> recipeTypesWithoutMix = new List<string>(recipeTypes);
						recipeTypesWithoutMix.Remove("mix");

						listIndex = rand.Next(0,recipeTypesWithoutMix.Count);

						achievement += recipeTypesWithoutMix[listIndex];

					break;
				}

				// A one-constraint achievement gets "/empty" so every string has two parts, e.g.
				// "<type>,<metric>,<value>,empty,empty/empty".
				if(constraintRolls == 1) {
					achievement += "/empty";
				}

					rolls.RemoveAt(index);
			}
				
			// Writing the string resets the slot's Complete flag. The Ready flag lets
			// AchievementController.Start skip regeneration.
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("achievement" + y, achievement);
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("achievement" + y + "Complete",false);
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("DailyAchievementsReady",true);
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
		}

		achievementController.DisplayAchievements("ok");
	}
}
