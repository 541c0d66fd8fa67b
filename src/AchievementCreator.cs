using System;
using System.Collections.Generic;
using UnityEngine;

public class AchievementCreator : MonoBehaviour {

	public AchievementController achievementController;

	public void CreateAchievements() {
		System.DateTime time = Convert.ToDateTime(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("fixedDailyTime"));
		string daySeed = time.ToString("ddMMyyyy");
		
		print(daySeed);	

		System.Random rand = new System.Random(int.Parse(daySeed));
		
		List<int> rolls = new List<int> {0,1,2,3,4,6};

		for(int y = 0; y < 3; y++) {
			string achievement = string.Empty;

			List<int> subRolls0 = new List<int>() {0,1,2};
			List<int> subRolls1 = new List<int>() {0,1};

			List<string> subRolls2 = new List<string>() {"circle", "square", "triangle", "x", "skull"};
			List<string> subRolls4 = new List<string>() {"pair", "tripple", "double", "mix", "set"};

			List<int> subRolls6 = new List<int>() {5,10,15,20,25};

			List<string> values1 = new List<string>() {"3,4,5,6,7,8,9,10", "3,4,5,6,7,8"};
			List<string> values2 = new List<string>() {"60,65,75,80,85,90,95,100", "8,12,15,18,20,25", "25,30,35,40,45,50", "25,30,35,40,45,50"};
			List<string> valuesIndex3 = new List<string>() {"0","0","3,4,5,6,7,8","5,6,7,8,9,10","3,4,5","3,4,5,6,7,8,9,10,11,12","0"};
					
			int constraintRolls = 1;
			
			if(rand.Next(0,101) < 50) {
				constraintRolls = 2;   
			}

			int index = 0;

			for(int i = 0; i < constraintRolls; i++) {
				if(i == 1) {
					achievement += "/";
				}

				index = rand.Next(0,rolls.Count);
				print("NEXT ROLL: " + rolls[index]);

			    achievement += rolls[index];
				achievement += ",";

				switch(rolls[index]) {
					case 0: 
						int i0 = rand.Next(0,subRolls0.Count);
						achievement += subRolls0[i0];
						achievement += ",";

						print("subTypeIndex = " + i0 + " / values: " + values2[i0]);

						string[] values = values2[i0].Split(',');
						
						achievement += values[rand.Next(0,values.Length)];
						achievement += ",";

						achievement += "empty,empty";

					break; //color
					case 1:
						i0 = 0;

						achievement += subRolls1[i0];
						achievement += ",";

						values = values1[i0].Split(',');
						
						achievement += values[rand.Next(0,values.Length)];
						achievement += ",";

						achievement += "empty,empty";
					break; //wall
					case 2:
						i0 = 0;
						achievement += subRolls1[i0];
						achievement += ",";

						int i1 = rand.Next(0,subRolls2.Count);

						values = values1[i0].Split(',');
						
						string value = values[rand.Next(0,values.Length)];

						if(subRolls2[i1] == "skull" && int.Parse(value) > 3)
							value = "3";

						achievement += value;
						achievement += ",";
						achievement += subRolls2[i1];

						achievement += ",";

						achievement += "empty";
					break; //pairs
					case 3:
						achievement += "0,";

						string[] rangeValues = valuesIndex3[3].Split(',');
						
						achievement += rangeValues[rand.Next(0,rangeValues.Length)];
						achievement += ",empty,empty";
					break; //triangle
					case 4:
						achievement += "0,";
						rangeValues = valuesIndex3[4].Split(',');

						achievement += rangeValues[rand.Next(0,rangeValues.Length)];
						achievement += ",";

						i1 = rand.Next(0,subRolls4.Count);

						achievement += subRolls4[i1];

						achievement += ",";
						achievement += "empty";

					break; //circle
					case 5:
						achievement += "0,";
						rangeValues = valuesIndex3[5].Split(',');

						achievement += rangeValues[rand.Next(0,rangeValues.Length)];
						achievement += ",empty,empty";

					break; //tripple clear
					case 6:
						achievement += "0,";
						achievement += subRolls6[rand.Next(0,subRolls6.Count)];
						achievement += ",";

						i1 = rand.Next(0,subRolls2.Count);

						if(subRolls2[i1] == "skull") {
							achievement += "circle";
							achievement += ",";
						}
						else {
							achievement += subRolls2[i1];
							achievement += ",";
						}

						List<string> subRolls4StileList = new List<string>(subRolls4);
						subRolls4StileList.Remove("mix");

						i1 = rand.Next(0,subRolls4StileList.Count);

						achievement += subRolls4StileList[i1];

					break; //clear tiles
				}

				if(constraintRolls == 1) {
					achievement += "/empty";
				}

					rolls.RemoveAt(index);
			}
				
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("achievement" + y, achievement);
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("achievement" + y + "Complete",false);
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("DailyAchievementsReady",true);
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
		}

		achievementController.DisplayAchievements("ok");
	}
}
