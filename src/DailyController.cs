/*
 * Gates the once-a-day mode on server time. Load disables the main buttons and starts
 * CoGetServerTime, which checks connectivity, fetches the server time and compares its date with
 * the stored "fixedDailyGameTime". No stored time leads to first-run setup, fetching an ID and
 * username when neither exists; a new date starts the daily game; the same date shows the results
 * menu. Network or server failures re-enable the buttons and show an error menu.
 */
using System;
using System.Collections;
using UnityEngine;

public class DailyController : MonoBehaviour {

	public Transform mainAnchor;

	public GameObject UsernameMenuPrefab;
	public GameObject dailyResultMenuPrefab;
	public GameObject ErrorMenuPrefab;

	/// <summary>
	/// Every object tagged "button" is expected to carry a BoxCollider; disabling the colliders
	/// blocks taps while a request or menu is pending.
	/// </summary>
	private void ToggleMainUIInteraction(bool active) {
		GameObject[] buttons = GameObject.FindGameObjectsWithTag("button");

		foreach(GameObject button in buttons) {
			button.GetComponent<BoxCollider>().enabled = active;
		}
	}

	public void Load() {
		ToggleMainUIInteraction(false);
		StartCoroutine(CoGetServerTime());
	}

	private IEnumerator CoGetServerTime() {
		bool InternetConnectivity = false;

		Debug.Log("check network");

		if(Application.internetReachability == NetworkReachability.NotReachable) {
			InternetConnectivity = false;
			Debug.Log("no network");
		}
		else {
			Debug.Log("check google");
			// Reachability alone does not prove access, so a page is requested and an empty error
			// string counts as connected.
			WWW www = new WWW(Uri.EscapeUriString("http://www.google.com"));

			yield return www;

			try {
				if(string.IsNullOrEmpty(www.error)) {
					InternetConnectivity = true;
				}
				else {
					InternetConnectivity = false;
				}
			}
			catch {
				InternetConnectivity = false;
			}
		}

		if(InternetConnectivity) {
			Debug.Log("check time");
			string url = "http://game-server.example/time.php";
			WWW servertime = new WWW(url);
			yield return servertime;

			if (servertime.error == null && !string.IsNullOrEmpty(servertime.text)) {
				// ParseExact without styles gives an unspecified kind, which ToLocalTime treats as
				// UTC before converting.
				System.DateTime serverTime = System.DateTime.ParseExact(servertime.text, "ddMMyyyyHHmmss", null);
				System.DateTime fixedServerTime = serverTime.ToLocalTime();

		 		// The time is written with ToString() and read back with Convert.ToDateTime, both
		 		// in the current culture. An empty value means no daily run has been recorded.
		 		if(string.IsNullOrEmpty(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("fixedDailyGameTime"))) {
					CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("fixedDailyGameTime",fixedServerTime.ToString());
					CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();	

					if(string.IsNullOrEmpty(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("username")) && string.IsNullOrEmpty(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("ID"))) {
						StartCoroutine(CoLoadUsernameMenu());
					}
					else {
						StartDaily();
					}
				}
				else {
					// Only the date part is compared, so a later time on the same local day still
					// counts as played.
					if(Convert.ToDateTime(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("fixedDailyGameTime")).Date != fixedServerTime.Date) {
						print("new day");
						CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("fixedDailyGameTime",fixedServerTime.ToString());
						CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();	
						StartDaily();
					}
					else {
						print("Same day");
						print("daily deck done");
						DailyResultMenuController resultMenu = Instantiate(dailyResultMenuPrefab).GetComponent<DailyResultMenuController>();
						resultMenu.transform.parent = mainAnchor;
						resultMenu.transform.localPosition = new Vector3(0f,3000f,0f);
						resultMenu.Display(fixedServerTime);
					}
				}
			}
			else{
				print("no server time");
				ToggleMainUIInteraction(true);
				DisplayError(DailyErrorController.DailyErrorType.servererror);
			}
		}
		else {
			Debug.Log("no network");

			ToggleMainUIInteraction(true);
			DisplayError(DailyErrorController.DailyErrorType.nointernet);
		}
	}

	private void DisplayError(DailyErrorController.DailyErrorType type) {
		DailyErrorController errorMenu = Instantiate(ErrorMenuPrefab).GetComponent<DailyErrorController>();
		errorMenu.transform.parent = mainAnchor;
		errorMenu.transform.localPosition = new Vector3(0f,3000f,0f);
		errorMenu.Display(type);
	}

	/// <summary>
	/// Setting "dailyDone" before the game starts marks the day as used. MainController must sit on
	/// this same GameObject.
	/// </summary>
	private void StartDaily() {
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("gameMode","daily");
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("dailyDone",true);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();

		MainController main = GetComponent<MainController>();
		main.StartCoroutine(main.CoStartAnim());
	}

	private IEnumerator CoLoadUsernameMenu() {
		string url = "http://game-server.example/Matchagon/Daily/getID.php";
		WWW www = new WWW(url);
		yield return www;

		// All whitespace is stripped from the returned ID before it is stored.
		if(www.error == null) {
			string newIdString = System.Text.RegularExpressions.Regex.Replace(www.text, @"\s+", "");
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("ID",newIdString);
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();

			print("New ID: " + CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("ID"));

			UsernameMenuController usernameMenu = Instantiate(UsernameMenuPrefab).GetComponent<UsernameMenuController>();
			usernameMenu.transform.parent = mainAnchor;
			usernameMenu.transform.localPosition = new Vector3(0f,3000f,0f);
			// The flag is cleared before Setup so the loop below waits for fresh input, checking
			// once per frame.
			usernameMenu.usernameInputDone = false;
			usernameMenu.Setup();

			while(!usernameMenu.usernameInputDone) {
				yield return null;
			}

			StartDaily();
		}
		else {
			// Clearing the stored time makes the next Load treat the day as a first run again, so
			// the ID request is retried.
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("fixedDailyGameTime",String.Empty);
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();	

			ToggleMainUIInteraction(true);
		}

		yield return null;
	}
}
