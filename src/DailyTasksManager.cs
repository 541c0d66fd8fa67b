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
			string rA = string.Empty;

			List<int> colorIndex = new List<int>(new int[]{0,1,2});
			List<int> colorIndex2 = new List<int>(new int[]{0,1});
			List<string> shapeTypes = new List<string>(new string[]{"circle",  "square", "triangle", "x", "skull"});
			List<string> ShapeTypes = new List<string>(new string[]{"pair", "tripple", "double", "mix", "set"});
			List<int> ShapeCounts = new List<int>(new int[]{5,10,15,20,25});
			List<string> ShapeRanges = new List<string>(new string[]{"3,4,5,6,7,8,9,10","3,4,5,6,7,8"});
			List<string> ShapeRanges2 = new List<string>(new string[]{"60,65,75,80,85,90,95,100","8,12,15,18,20,25","25,30,35,40,45,50","25,30,35,40,45,50"});
			List<string> ShapeRanges3 = new List<string>(new string[]{"0","0","3,4,5,6,7,8","5,6,7,8,9,10","3,4,5","3,4,5,6,7,8,9,10,11,12","0"});
			// Next(0,101) yields 0 to 100, and the 50 values below 50 make a task two-part about
			// half the time.
			int FA = 1;
			if(rnd.Next(0,101) < 50) {
				FA = 2;
			}

			// Each part adds its type and four comma-separated fields, and a second part follows a
			// slash; a one-part task ends in "/empty", as in "2,0,7,square,empty/empty".
			int indexToUse = 0;
			for(int j = 0; j < FA; j++) {

				if(j == 1) {
					rA += "/";
				}

				indexToUse = rnd.Next(0,typeIndex.Count);
				rA += typeIndex[indexToUse];
				rA +=",";

				// Determine Type
				switch(typeIndex[indexToUse]) {
				case 0:
					int cIndex = rnd.Next(0,colorIndex.Count);
					rA += colorIndex[cIndex];
					rA +=",";
					// The chosen color index also picks the value list, so color 2 draws from the
					// third list.
					string[] sR = ShapeRanges2[cIndex].Split(new char[]{','});
					rA += sR[rnd.Next(0,sR.Length)];
					rA +=",";
					rA += "empty,empty";
					break;
				case 1:
					cIndex = 0;
					rA += colorIndex2[cIndex];
					rA +=",";
					sR = ShapeRanges[cIndex].Split(new char[]{','});
					rA += sR[rnd.Next(0,sR.Length)];
					rA +=",";
					rA += "empty,empty";
					break;
				case 2:
					cIndex = 0;
					rA += colorIndex2[cIndex];
					rA +=",";
					int sIndex = rnd.Next(0,shapeTypes.Count);
					sR = ShapeRanges[cIndex].Split(new char[]{','});
					string count = sR[rnd.Next(0,sR.Length)];
					if(shapeTypes[sIndex] == "skull") {
						if(int.Parse(count) > 3) {
							count = "3";
						}
					}
					rA += count;
					rA +=",";
					rA += shapeTypes[sIndex];
					rA +=",";
					rA += "empty";
					break;
				case 3:
					rA += "0,";
					sR = ShapeRanges3[3].Split(new char[]{','});
					rA += sR[rnd.Next(0,sR.Length)];
					rA += ",empty,empty";
					break;
				case 4:
					rA += "0,";
					sR = ShapeRanges3[4].Split(new char[]{','});
					rA += sR[rnd.Next(0,sR.Length)];
					rA +=",";
					int shIndex = rnd.Next(0,ShapeTypes.Count);
					rA += ShapeTypes[shIndex];
					rA +=",";
					rA += "empty";
					break;
				case 5:
					rA += "0,";
					sR = ShapeRanges3[5].Split(new char[]{','});
					rA += sR[rnd.Next(0,sR.Length)];
					rA += ",empty,empty";
					break;
				case 6:
					rA += "0,";
					rA += ShapeCounts[rnd.Next(0,ShapeCounts.Count)];
					rA += ",";
					sIndex = rnd.Next(0,shapeTypes.Count);
					// A skull is replaced by circle, and mix is excluded from the final word.
					if(shapeTypes[sIndex] != "skull") {
						rA += shapeTypes[sIndex];
						rA += ",";
					} else {
						rA += "circle";
						rA += ",";
					}
					List<string> listToUse = new List<string>(ShapeTypes);
					listToUse.Remove("mix");

					rA += listToUse[rnd.Next(0,listToUse.Count)];
					break;
				}
				
				
				if(FA == 1) {
					rA += "/empty";
				}
				// The shrinking list is shared by all three tasks, and changing the order or
				// number of Next calls anywhere here changes every task generated for a given
				// seed.
				typeIndex.RemoveAt(indexToUse);
			}
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("achievement" + i,rA);
			// Each task is stored under its index and reset to incomplete, and the ready flag is
			// set and saved on every pass.
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("achievement" + i + "Complete",false);
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("DailyAchievementsReady",true);
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
		}
	}
	
}
