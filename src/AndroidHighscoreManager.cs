/*
 * Connects to Google Play Games and loads global all-time leaderboards into TrophyController. Init
 * subscribes to the connection result, then connects. On success it records the sign-in in prefs
 * and starts the controller's highscore display; on failure it shows an auth error.
 * RequestHighscores stores the board ID for one of three board types, subscribes a one-shot
 * handler and requests the top 30 scores. That handler stores the loaded board on the controller
 * and sets its load state to finished or failed.
 */
using UnityEngine;
using SA.Common.Pattern;
using CodeStage.AntiCheat.ObscuredTypes;

public class AndroidHighscoreManager : MonoBehaviour {

	public TrophyController trophyController;

	public string leaderBoardIDTotal;

	public string leaderBoardIDPotion;

	public string leaderBoardIDTasks;
	
	private void Awake()
	{
		// The controller is looked up on the same game object, which replaces any value assigned
		// in the inspector.
		trophyController = GetComponent<TrophyController>();
	}

	public void Init()
	{
		// The handler is attached before Connect so it is in place when the result arrives. An
		// earlier Init's subscription is detached first, and OnDestroy detaches it with the object.
		GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;
		GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
		GooglePlayConnection.Instance.Connect();
	}

	void OnDestroy()
	{
		GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;
	}

	void ActionConnectionResultReceived (GooglePlayConnectionResult result) 
	{
		if(result.IsSuccess) 
		{			
			ObscuredPrefs.SetBool("authBefore", true);
			ObscuredPrefs.SetBool("autoConnectDisabled", false);
			ObscuredPrefs.Save();

			trophyController.StartCoroutine( trophyController.CoDisplayHighscore() );
		}

		else
		{
			trophyController.DisplayErrorText(TrophyController.ErrorType.authFailed);	
		}
	}

	/// <summary>
	/// Each case keeps its board ID in its own field because the matching handler reads it back to
	/// fetch the loaded board.
	/// </summary>
	public void RequestHighscores(string sLBID, TrophyController.LeaderBoardType leaderBoardType)
	{
		switch (leaderBoardType)
		{
			case TrophyController.LeaderBoardType.total:

				GooglePlayManager.ActionScoresListLoaded += ActionScoreRequestReceived_Total;
				leaderBoardIDTotal = sLBID;
				GooglePlayManager.Instance.LoadTopScores(leaderBoardIDTotal, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL, 30);

			break;

			case TrophyController.LeaderBoardType.potion:

				GooglePlayManager.ActionScoresListLoaded += ActionScoreRequestReceived_Potion;
				leaderBoardIDPotion = sLBID;
				GooglePlayManager.Instance.LoadTopScores(leaderBoardIDPotion, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL, 30);

			break;

			case TrophyController.LeaderBoardType.tasks:

				GooglePlayManager.ActionScoresListLoaded += ActionScoreRequestReceived_Tasks;
				leaderBoardIDTasks = sLBID;
				GooglePlayManager.Instance.LoadTopScores(leaderBoardIDTasks, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL, 30);

			break;
		}
	}

	/// <summary>
	/// Unsubscribes on its first call, so it runs once per request. On success it copies the board
	/// from GooglePlayManager's cache; on failure it only marks the load state as failed.
	/// </summary>
	private void ActionScoreRequestReceived_Total(GooglePlayResult result)
	{
		GooglePlayManager.ActionScoresListLoaded -= ActionScoreRequestReceived_Total;
		
		if(result.IsSucceeded) 
		{
			trophyController.leaderBoardTotal = GooglePlayManager.Instance.GetLeaderBoard(leaderBoardIDTotal);
			trophyController.loadStateTotal = TrophyController.LoadState.finished;
		} else {

			trophyController.loadStateTotal = TrophyController.LoadState.failed;
		}
	}

	/// <summary>
	/// Same pattern as the total handler, applied to the potion board and its load state.
	/// </summary>
	private void ActionScoreRequestReceived_Potion(GooglePlayResult result)
	{
		GooglePlayManager.ActionScoresListLoaded -= ActionScoreRequestReceived_Potion;
		
		if(result.IsSucceeded) 
		{
			trophyController.leaderBoardPotion = GooglePlayManager.Instance.GetLeaderBoard(leaderBoardIDPotion);
			trophyController.loadStatePotion = TrophyController.LoadState.finished;
		} else {
			
			trophyController.loadStatePotion = TrophyController.LoadState.failed;
		}
	}

	/// <summary>
	/// Same pattern as the total handler, applied to the tasks board and its load state.
	/// </summary>
	private void ActionScoreRequestReceived_Tasks(GooglePlayResult result)
	{
		GooglePlayManager.ActionScoresListLoaded -= ActionScoreRequestReceived_Tasks;
		
		if(result.IsSucceeded) 
		{
			trophyController.leaderBoardTasks = GooglePlayManager.Instance.GetLeaderBoard(leaderBoardIDTasks);
			trophyController.loadStateTasks = TrophyController.LoadState.finished;
		} else {
			
			trophyController.loadStateTasks = TrophyController.LoadState.failed;
		}
	}
		
}
