/*
 * Keeps one persistent instance that regenerates the day's three tasks when the calendar day
 * changes. On start, on regained focus or on request, the check coroutine probes connectivity,
 * fetches the time from a server and compares its local date with the date stored in protected
 * preferences. A new or missing date is stored and CreateAchievements rebuilds the tasks, while
 * the same date only marks them ready. The generator seeds its random source from the stored date,
 * so every device that sees the same day produces the same tasks.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class DailyTasksManager : MonoBehaviour {
	public static DailyTasksManager Instance { get; private set; }

	/// <summary>
	/// A second instance destroys its own object, leaving the first as Instance across scene loads.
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
		if(Instance == this) {
			Instance = null;
		}
	}

	// Use this for initialization
	void Start () {
		StartCoroutine(CoCheckDailyTasks());
	}

	public void CheckDailyTasks(Action<string> onChecked = null) {
		StartCoroutine(CoCheckDailyTasks(onChecked));
	}

	void OnApplicationFocus(bool hasFocus) {
		if(hasFocus) {
			StartCoroutine(CoCheckDailyTasks());
		}
	}

	IEnumerator CoCheckDailyTasks(Action<string> onChecked = null) {
		bool InternetConnectivity = false;
		
		// With no reachable network the check ends quietly; otherwise a request to a public page
		// decides connectivity, and any error there also ends the check without touching stored
		// tasks.
		if(Application.internetReachability == NetworkReachability.NotReachable) {
			InternetConnectivity = false;
		} else {
			string URIToCheck = "http://www.google.com";
			WWW request = new WWW(Uri.EscapeUriString(URIToCheck));
			yield return request;
			try {
				if(!String.IsNullOrEmpty(request.error)) {
					InternetConnectivity = false;
				} else {
					InternetConnectivity = true;
				}
			} catch {
				InternetConnectivity = false;
			}
		}

		if(InternetConnectivity) {
			string url = "http://timeserver.example/time.php";
			WWW servertime = new WWW(url);
			yield return servertime;
			if(servertime.error == null && (!String.IsNullOrEmpty(servertime.text))) {
				// The server text must match ddMMyyyyHHmmss exactly, or ParseExact throws and the
				// coroutine stops; the parsed value has no kind, so ToLocalTime treats it as UTC.
				DateTime parsedDT = DateTime.ParseExact(servertime.text, "ddMMyyyyHHmmss", null);
				DateTime localDT = parsedDT.ToLocalTime();

				if( String.IsNullOrEmpty(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("fixedDailyTime"))) {
					CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("fixedDailyTime",localDT.ToString());
					CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
					CreateAchievements();
				} else {
					// Only the calendar date is compared, so several checks on one day keep the
					// same tasks; the date is written and read back in the current culture's
					// format.
					if(Convert.ToDateTime(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("fixedDailyTime")).Date != localDT.Date) {
						CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("fixedDailyTime",localDT.ToString());
						CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
						CreateAchievements();
					} else {
						CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("DailyAchievementsReady",true);
						CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
					}
				}
				if(onChecked != null) onChecked("ok");
				yield break;
			}
		}
		if(onChecked != null) onChecked("error");
	}

	public void CreateAchievements() {
		DateTime myDate = Convert.ToDateTime(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("fixedDailyTime"));
		// Day and month take two digits each, so day 5 and month 3 give "05032026", which int.Parse
		// turns into the seed.
		string date = myDate.ToString("ddMMyyyy");

		print(date);

		System.Random rnd = new System.Random(int.Parse(date));

		// Task types are drawn from this list and removed once used, so no type repeats within a
		// day; six entries cover the most parts possible, three tasks of two parts each.
		List<int> typeIndex = new List<int>(new int[]{0,1,2,3,4,6});
		

		for(int i = 0; i < 3; i++) {			
			string achievement = string.Empty;

			List<int> totalScoreMetrics = new List<int>(new int[]{0,1,2});
			List<int> cardScoreMetrics = new List<int>(new int[]{0,1});
			List<string> cardTypes = new List<string>(new string[]{"circle",  "square", "triangle", "x", "skull"});
			List<string> recipeTypes = new List<string>(new string[]{"pair", "tripple", "double", "mix", "set"});
			List<int> recipePoints = new List<int>(new int[]{5,10,15,20,25});
			List<string> cardScoreRanges = new List<string>(new string[]{"3,4,5,6,7,8,9,10","3,4,5,6,7,8"});
			List<string> totalScoreRanges = new List<string>(new string[]{"60,65,75,80,85,90,95,100","8,12,15,18,20,25","25,30,35,40,45,50","25,30,35,40,45,50"});
			List<string> countRanges = new List<string>(new string[]{"0","0","3,4,5,6,7,8","5,6,7,8,9,10","3,4,5","3,4,5,6,7,8,9,10,11,12","0"});
			// Next(0,101) yields 0 to 100, and the 50 values below 50 make a task two-part about
			// half the time.
			int constraintRolls = 1;
			if(rnd.Next(0,101) < 50) {
				constraintRolls = 2;
			}

			// Each part adds its type and four comma-separated fields, and a second part follows a
			// slash; a one-part task ends in "/empty", as in "2,0,7,square,empty/empty".
			int indexToUse = 0;
			for(int j = 0; j < constraintRolls; j++) {

				if(j == 1) {
					achievement += "/";
				}

				indexToUse = rnd.Next(0,typeIndex.Count);
				achievement += typeIndex[indexToUse];
				achievement +=",";

				// Determine Type
				switch((Achievement.type)typeIndex[indexToUse]) {
				case Achievement.type.totalScore:
					int subTypeIndex = rnd.Next(0,totalScoreMetrics.Count);
					achievement += totalScoreMetrics[subTypeIndex];
					achievement +=",";
					// The chosen metric also picks the value list, so metric 2 draws from the third
					// list.
					string[] values = totalScoreRanges[subTypeIndex].Split(new char[]{','});
					achievement += values[rnd.Next(0,values.Length)];
					achievement +=",";
					achievement += "empty,empty";
					break;
				case Achievement.type.cardScore:
					subTypeIndex = 0;
					achievement += cardScoreMetrics[subTypeIndex];
					achievement +=",";
					values = cardScoreRanges[subTypeIndex].Split(new char[]{','});
					achievement += values[rnd.Next(0,values.Length)];
					achievement +=",";
					achievement += "empty,empty";
					break;
				case Achievement.type.cardScoreOfType:
					subTypeIndex = 0;
					achievement += cardScoreMetrics[subTypeIndex];
					achievement +=",";
					int cardTypeIndex = rnd.Next(0,cardTypes.Count);
					values = cardScoreRanges[subTypeIndex].Split(new char[]{','});
					string count = values[rnd.Next(0,values.Length)];
					if(cardTypes[cardTypeIndex] == "skull") {
						if(int.Parse(count) > 3) {
							count = "3";
						}
					}
					achievement += count;
					achievement +=",";
					achievement += cardTypes[cardTypeIndex];
					achievement +=",";
					achievement += "empty";
					break;
				case Achievement.type.recipeCount:
					achievement += "0,";
					values = countRanges[3].Split(new char[]{','});
					achievement += values[rnd.Next(0,values.Length)];
					achievement += ",empty,empty";
					break;
				case Achievement.type.recipeCountOfType:
					achievement += "0,";
					values = countRanges[4].Split(new char[]{','});
					achievement += values[rnd.Next(0,values.Length)];
					achievement +=",";
					int recipeTypeIndex = rnd.Next(0,recipeTypes.Count);
					achievement += recipeTypes[recipeTypeIndex];
					achievement +=",";
					achievement += "empty";
					break;
				case Achievement.type.countOfBonusCollected:
					achievement += "0,";
					values = countRanges[5].Split(new char[]{','});
					achievement += values[rnd.Next(0,values.Length)];
					achievement += ",empty,empty";
					break;
				case Achievement.type.recipeOfTypeWithPoints:
					achievement += "0,";
					achievement += recipePoints[rnd.Next(0,recipePoints.Count)];
					achievement += ",";
					cardTypeIndex = rnd.Next(0,cardTypes.Count);
					// A skull is replaced by circle, and mix is excluded from the final word.
					if(cardTypes[cardTypeIndex] != "skull") {
						achievement += cardTypes[cardTypeIndex];
						achievement += ",";
					} else {
						achievement += "circle";
						achievement += ",";
					}
					List<string> recipeTypesWithoutMix = new List<string>(recipeTypes);
					recipeTypesWithoutMix.Remove("mix");

					achievement += recipeTypesWithoutMix[rnd.Next(0,recipeTypesWithoutMix.Count)];
					break;
				}
				
				
				if(constraintRolls == 1) {
					achievement += "/empty";
				}
				// The shrinking list is shared by all three tasks, and changing the order or
				// number of Next calls anywhere here changes every task generated for a given
				// seed.
				typeIndex.RemoveAt(indexToUse);
			}
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("achievement" + i,achievement);
			// Each task is stored under its index and reset to incomplete, and the ready flag is
			// set and saved on every pass.
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("achievement" + i + "Complete",false);
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("DailyAchievementsReady",true);
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
		}
	}
	
}
