/*
 * Drives the trophy screen: it wires three buttons, animates the menu in, checks internet access,
 * then loads three Google Play leaderboards and lays their scores out in a scrollable list. Start
 * runs CoCheckGameCenter and CoDisplayMenu side by side, and the check either starts
 * CoDisplayHighscore, calls androidHighscoreManager.Init, or shows the no-internet message.
 * CoDisplayHighscore requests the boards one at a time and waits on public load-state and
 * leaderboard fields that other code must set. During layout, the board to draw is handed over
 * through loadedLeaderBoard, and a running y coordinate is passed through DisplayScores.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Holoville.HOTween;
using SA.Common.Pattern;
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UnityEngine;

public class TrophyController : MonoBehaviour
{
    public tk2dUIItem achievementButton;
    public tk2dUIItem globalButton;
    public tk2dUIItem closeButton;
    public tk2dTextMesh errorText;
    public tk2dUIScrollableArea scrollUI;
    public Transform content;
    public GameObject trophyHeaderItem;
    public GameObject trophyScoreItem;
    public Transform menu;
    public Transform rollAnim;
    public GCHighscoreManager gcHighscoreManager;
    public OverlayController overlayController;
    public AndroidHighscoreManager androidHighscoreManager;
    /// <summary>
    /// Polled by CoDisplayHighscore; each wait loop there ends only when code outside this class
    /// moves the matching state off loading.
    /// </summary>
    public LoadState loadStateTotal;
    public LoadState loadStatePotion;
    public LoadState loadStateTasks;
    /// <summary>
    /// Board ids passed to RequestHighscores, one for each LeaderBoardType.
    /// </summary>
    private string leaderBoardIDTotal = "YOUR_TOTAL_LEADERBOARD_ID";
    private string leaderBoardIDPotion = "YOUR_POTION_LEADERBOARD_ID";
    private string leaderBoardIDTasks = "YOUR_TASKS_LEADERBOARD_ID";
    public string selectedLeaderBoardID;
    public System.Collections.Generic.List<ResultItemController> highscoreItems = new System.Collections.Generic.List<ResultItemController>();
    /// <summary>
    /// False on the first CoDisplayHighscore pass and set true before it restarts itself, so the
    /// list is built on the second pass.
    /// </summary>
    private bool extraLoadDone;
    public LeaderBoardType leaderBoardType;
    public LeaderBoardType requestedLeaderBoardType;
    /// <summary>
    /// Filled by other code; a null board only skips its score rows, and its header is still drawn.
    /// </summary>
    public GPLeaderBoard leaderBoardTotal;
    public GPLeaderBoard leaderBoardPotion;
    public GPLeaderBoard leaderBoardTasks;
    /// <summary>
    /// The board DisplayScores reads; it is set just before each call.
    /// </summary>
    public GPLeaderBoard loadedLeaderBoard;
    public GPLeaderBoard leaderBoardTypeAndroid;
    /// <summary>
    /// Collection passed to every GetScore call in DisplayScores.
    /// </summary>
    public GPCollectionType highscoreReachAndroid;

    /// <summary>
    /// Builds the localisation key from the enum member name, e.g. ErrorType.noinet gives
    /// trophy.error.noinet, so renaming a member changes its key.
    /// </summary>
    public void DisplayErrorText(ErrorType type)
    {
        this.errorText.SetText(LanguageManager.GetText(string.Format("trophy.error.{0}", type.ToString())));
    }

    private void Close()
    {
        // Records MainScene under the sceneToLoad pref before switching to LoadScene with a delay
        // argument of 250.
        ObscuredPrefs.SetString("sceneToLoad", "MainScene");
        LoadManager.Instance.LoadScene("LoadScene", 250);
    }

    private IEnumerator CoCheckGameCenter()
    {
        
        bool IsInternetConnectivity = false;
        // When the device reports no network, the web request is skipped and the flag stays false.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("no network");
        }
        else
        {
           
            // Reachability alone does not prove access, so a real page fetch is made; an empty
            // error after it counts as online.
            WWW www = new WWW("http://www.google.com");
            yield return www;
           
            try
            {
                if (string.IsNullOrEmpty(www.error))
                {
                    IsInternetConnectivity = true;
                }
                else
                {
                    IsInternetConnectivity = false;
                }
            }
            catch
            {
               
                // Any exception while reading the result also counts as offline.
                IsInternetConnectivity = false;
            }
           
        }

        if (IsInternetConnectivity)
        {
            // If already connected, the boards load now; otherwise the work passes to
            // androidHighscoreManager.Init.
            if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
            {
                StartCoroutine(this.CoDisplayHighscore());
            }
            else
            {
                this.androidHighscoreManager.Init();
            }
        }
        else
        {
            this.DisplayErrorText(ErrorType.noinet);
        }
    }

    public IEnumerator CoDisplayHighscore()
    {
      

        // All three states are reset first, so each wait below blocks until its own result
        // arrives.
        this.loadStateTotal = LoadState.loading;
        this.loadStatePotion = LoadState.loading;
        this.loadStateTasks = LoadState.loading;

        // Requests run one at a time; the next starts only after the previous state leaves
        // loading, whether it finished or failed.
        this.androidHighscoreManager.RequestHighscores(this.leaderBoardIDTotal, LeaderBoardType.total);
        while (this.loadStateTotal == LoadState.loading)
        {
            yield return null;
        }
        this.androidHighscoreManager.RequestHighscores(this.leaderBoardIDPotion, LeaderBoardType.potion);
        while (this.loadStatePotion == LoadState.loading)
        {
            yield return null;
        }
        this.androidHighscoreManager.RequestHighscores(this.leaderBoardIDTasks, LeaderBoardType.tasks);
        while (this.loadStateTasks == LoadState.loading)
        {
            yield return null;
        }

        // The whole request cycle runs twice: the first pass restarts the coroutine and ends, and
        // the second draws the list, so six requests are made before any row appears.
        if (this.extraLoadDone == false)
        {
            this.extraLoadDone = true;
            StartCoroutine(this.CoDisplayHighscore());
        }
        else
        {

            this.errorText.SetText(string.Empty);

            // Layout runs downward: the header sits at y -40, the first score row 260 below at
            // -300, and a 60 gap follows the last row before the next header.
            int x = 0;
            int y = -40;

            TrophyHeaderController headerItem = UnityEngine.Object.Instantiate<GameObject>(this.trophyHeaderItem).GetComponent<TrophyHeaderController>();
            headerItem.transform.parent = this.content;
            headerItem.transform.localPosition = new Vector3(x, y, 3f);
            headerItem.headerText.SetTextWithMaxLines(LanguageManager.GetText("button.totalgold"), 1);

            y -= 260;

            // With three scores, rows sit at -300, -470 and -640; DisplayScores returns -640, so
            // the next header goes to -700 and its first row to -960.
            if (this.leaderBoardTotal != null)
            {
                this.loadedLeaderBoard = this.leaderBoardTotal;
                y = this.DisplayScores(y);
            }
            y -= 60;
            headerItem = UnityEngine.Object.Instantiate<GameObject>(this.trophyHeaderItem).GetComponent<TrophyHeaderController>();
            headerItem.transform.parent = this.content;
            headerItem.transform.localPosition = new Vector3(x, y, 3f);
            headerItem.headerText.SetTextWithMaxLines(LanguageManager.GetText("button.bestpotion"), 1);

            y -= 260;

            if (this.leaderBoardPotion != null)
            {
                this.loadedLeaderBoard = this.leaderBoardPotion;
                y = this.DisplayScores(y);
                
            }
            y -= 60;
            headerItem = UnityEngine.Object.Instantiate<GameObject>(this.trophyHeaderItem).GetComponent<TrophyHeaderController>();
            headerItem.transform.parent = this.content;
            headerItem.transform.localPosition = new Vector3(x, y, 3f);
            headerItem.headerText.SetTextWithMaxLines(LanguageManager.GetText("button.mosttasks"), 1);

            y -= 260;

            if (this.leaderBoardTasks != null)
            {
                this.loadedLeaderBoard = this.leaderBoardTasks;
                y = this.DisplayScores(y);  
            }
            // Recalculated only after all rows exist, so the scroll length covers the whole list.
            scrollUI.CalculateContentLength();

      
        

            // Keeps x and z and puts content back at y 0, so the list shows from its first header.
            this.content.transform.localPosition = new Vector3(this.content.transform.localPosition.x, 0f, this.content.transform.localPosition.z);

        }

    }

    /// <summary>
    /// Walks ranks 1 to 30, adds a row 170 below the previous one for each score present, and
    /// returns the y of the last row placed; with no scores it returns yPos + 170.
    /// </summary>
    private int DisplayScores(int yPos)
    {
        int scoreAmount = 30;

        for (int s = 1; s <= scoreAmount; s++)
        {

            // Missing scores are skipped without leaving a gap, but the rank label still uses s,
            // so shown ranks can jump.
            GPScore highscore = loadedLeaderBoard.GetScore(s, GPBoardTimeSpan.ALL_TIME, highscoreReachAndroid);

            if (highscore != null)
            {

                TrophyScoreItemController scoreItem = UnityEngine.Object.Instantiate<GameObject>(this.trophyScoreItem).GetComponent<TrophyScoreItemController>();
                scoreItem.transform.parent = this.content;
                scoreItem.transform.localPosition = new Vector3(0f, yPos, 3f);

                scoreItem.rankText.SetText(s.ToString() + ".");

                scoreItem.scoreText.SetText(highscore.LongScore.ToString());


            

                // Removes every character outside ASCII letters, digits and whitespace, e.g.
                // Zoë_99 becomes Zo99.
                string name = Regex.Replace(highscore.Player.name, "[^0-9a-zA-Z\\s]+", string.Empty);
                scoreItem.playerNameText.SetTextWithMaxLines(name, 1);
                yPos -= 170;
            }
        }
        return yPos + 170;
    }

    private void Achievements()
    {
        GooglePlayManager.Instance.ShowAchievementsUI();
    }

    private void Global()
    {
        GooglePlayManager.Instance.ShowLeaderBoardsUI();
    }



    public void Awake()
    {
        // Buttons call these private methods by name through SendMessage, so renaming
        // Achievements, Global or Close breaks the click without a compile error.
        this.achievementButton.sendMessageTarget = base.gameObject;
        this.achievementButton.SendMessageOnClickMethodName = "Achievements";

        this.globalButton.sendMessageTarget = base.gameObject;
        this.globalButton.SendMessageOnClickMethodName = "Global";


        this.closeButton.sendMessageTarget = base.gameObject;
        this.closeButton.SendMessageOnClickMethodName = "Close";
    }

    private IEnumerator CoDisplayMenu()
	{
        // Timing chain: sound at 0.1s, a 1s menu tween down to negative half the screen height, a
        // first shake 0.9s later while that tween ends, then the roll tween and a stronger shake
        // 0.6s after.
        yield return new WaitForSeconds(0.1f);
        AudioController.Play("openScroll");
        HOTween.To(this.menu, 1f, "localPosition", new Vector3(0f, -(UIUtility.GetScreenHeight() / 2), 0f), false, EaseType.EaseOutBack, 0f);
        yield return new WaitForSeconds(0.9f);

        // Looks up the object named UI on each call; if it is absent, the .gameObject access
        // throws.
        StartCoroutine(UIUtility.CoShake(3f, 0.15f, GameObject.Find("UI").gameObject));
        HOTween.To(this.rollAnim, 0.6f, "localPosition", new Vector3(0f, 865f, 0f), false, EaseType.EaseInSine, 0f);
        yield return new WaitForSeconds(0.6f);
        StartCoroutine(UIUtility.CoShake(5f, 0.15f, GameObject.Find("UI").gameObject));
    }

    private void Start()
	{
        // Started on LoadManager.Instance, so the overlay hide runs on that object rather than
        // this one.
        LoadManager.Instance.StartCoroutine(LoadManager.Instance.CoHideLoadOverlay(350));
        // Shows the loading message until a board list or another error replaces it.
        DisplayErrorText(ErrorType.loading);
        // Network check and menu animation run concurrently.
        StartCoroutine(this.CoCheckGameCenter());
        StartCoroutine(this.CoDisplayMenu());
        
    }

    /// <summary>
    /// Tag sent with each RequestHighscores call.
    /// </summary>
    public enum LeaderBoardType
    {
    total,
    potion,
    tasks,
    none
    }

    public enum ActiveLeaderBoardType
    {
        total,
        potion,
        tasks,
        none
    }

    /// <summary>
    /// Progress of one board request.
    /// </summary>
    public enum LoadState
    {
        loading,
        finished,
        failed
    }

    /// <summary>
    /// Member names form localisation keys through DisplayErrorText.
    /// </summary>
    public enum ErrorType
    {
        loading,
        authFailed,
        leaderboardEmpty,
        noinet,
        leaderboardLoadFail,
        empty
    }

}
