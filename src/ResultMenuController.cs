/*
 * Shows the end-of-game result panel: it slides the panel into view, shows this run's result row
 * and a highscore table, marks daily achievements and wires the quit, share and restart buttons.
 * CoDisplay is the entry point and runs the other steps in order. It restacks the sprites, builds
 * either a local top-ten table stored in ObscuredPrefs or, in "daily" mode, an encrypted upload
 * followed by a download of that day's server table, then fills the achievement boxes and slides
 * the panel in. On a win it also submits Google Play scores and achievements, adds potions to the
 * book and counts toward a rate prompt. Several coroutines share state through fields: the
 * internet check signals completion through a flag pair, and the connection menu reports back
 * through canConnect and checkingCanConnectDone.
 */
using UnityEngine;
using System;
using System.Collections;
using Newtonsoft.Json;
using System.Collections.Generic;
using Holoville.HOTween;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;
using GameAnalyticsSDK;

public class ResultMenuController : MonoBehaviour
{
    public tk2dUIItem quitButton, shareButton, restartButton;
    public tk2dSprite adCounterUI;
    public tk2dTextMesh adCounterText, achievement0Text, achievement1Text, achievement2Text;
    public tk2dSprite achievement0Box, achievement1Box, achievement2Box;
    public tk2dTextMesh achievement1BlockerText, achievement2BlockerText;
    public tk2dSprite achievement1BlockerBox, achievement2BlockerBox;
    /// <summary>
    /// Indexed by daily achievement id 0 to 2, matching the three achievement boxes, so
    /// CoCheckDailyAchievementsComplete can shake the item for each completed id.
    /// </summary>
    public Transform[] achievementItems;

    /// <summary>
    /// Rebuilt as the three achievement text meshes by both DisplayAchievements and
    /// CoCheckDailyAchievementsComplete, so the array order must stay aligned with the achievement
    /// ids.
    /// </summary>
    tk2dTextMesh[] texts;

    public tk2dSlicedSprite bg;

    public tk2dTextMesh achievementText, resultText, resultDescText, errorText;
    public tk2dSprite restartButtonBg;
    public tk2dTextMesh restartButtonText;
    public tk2dSprite shareButtonBg;
    public tk2dTextMesh shareButtonText;
    public tk2dSprite quitButtonBg;
    public tk2dTextMesh quitButtonText;

    public ResultItemController resultItem;

    public tk2dSlicedSprite highscoreBg;
    public tk2dUIScrollableArea scrollUI;
    public Transform content;

    /// <summary>
    /// Holds the local table last loaded or built for the current game mode, overwritten on each
    /// load.
    /// </summary>
    Highscores highscores;

    //highscore encrypt
    const string sKey = "YOUR_32_CHAR_ENCRYPTION_KEY_HERE";
    /// <summary>
    /// The ASCII bytes of these strings are used directly, so each must be exactly 32 characters to
    /// give the 256-bit key and the IV for the 256-bit block size.
    /// </summary>
    const string sIV = "YOUR_32_CHAR_IV_PLACEHOLDER_HERE";


    bool hasInternet;
    /// <summary>
    /// Starts true so nothing waits before a check has begun; CoUploadDailyScore sets it to false,
    /// and CoCheckInternet sets it back to true on every path along with hasInternet.
    /// </summary>
    bool internetCheckDone = true;

    //game submit
    bool twitterWon = false;
    /// <summary>
    /// Captured in CoDisplay so the later Share button can build its message without the game
    /// result being passed in again.
    /// </summary>
    int twitterScore = 0;

    /// <summary>
    /// Nothing in this class sets these; the connection menu spawned in CoDisplay receives this
    /// controller through rMC and must set checkingCanConnectDone, or CoDisplay keeps waiting.
    /// </summary>
    public bool canConnect, checkingCanConnectDone;
    public GameObject connectionMenuPrefab, completeParticlePrefab, potionBookFloaterPrefab;

    /// <summary>
    /// Encrypts ASCII text with Rijndael in CBC mode, using a 256-bit key and a 256-bit block, and
    /// returns Base64. With zero padding, the text is filled with zero bytes up to a multiple of
    /// 32, so 40 bytes of text become 64 bytes of ciphertext and 88 Base64 characters. Text that
    /// already ends in zero bytes cannot be told apart from padding after decryption.
    /// </summary>
    private string EncryptRJ256(string prm_key, string prm_iv, string prm_text_to_encrypt)
    {
        RijndaelManaged myRijndael = new RijndaelManaged();    myRijndael.Padding = PaddingMode.Zeros;    myRijndael.Mode = CipherMode.CBC;    myRijndael.KeySize = 256;
        myRijndael.BlockSize = 256;

        byte[] key = Encoding.ASCII.GetBytes(prm_key);
        byte[] IV = Encoding.ASCII.GetBytes(prm_iv);

        ICryptoTransform encryptor = myRijndael.CreateEncryptor(key, IV);

        MemoryStream msEncrypt = new MemoryStream();
        CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write);

        byte[] toEncrypt = Encoding.ASCII.GetBytes(prm_text_to_encrypt);

        csEncrypt.Write(toEncrypt, 0, toEncrypt.Length);
        // Writes out the final padded block; without this call ToArray would miss the last 32-byte
        // block.
        csEncrypt.FlushFinalBlock();

        byte[] encrypted = msEncrypt.ToArray();

        return (Convert.ToBase64String(encrypted));
    }

    /// <summary>
    /// Slides the panel in or out with DOTween. Showing returns right away, while hiding also gives
    /// input back to the game and returns the panel to the pool.
    /// </summary>
    IEnumerator CoToggleMenu(bool display)
    {
        if (display)
        {
            // Targets half the screen height below the parent origin over one second; OutBack
            // makes it overshoot slightly before it settles.
            transform.DOLocalMove(new Vector3(0, -(UIUtility.GetScreenHeight() / 2), 0), 1.0f, false).SetEase(Ease.OutBack);
        }
        else
        {
            transform.DOLocalMove(new Vector3(0, 3000, 0), 0.5f, false).SetEase(Ease.InSine);
            // Waits 0.3 seconds of the 0.5-second exit tween, then re-enables the buttons and
            // dragging and despawns the panel before the tween has finished.
            yield return new WaitForSeconds(0.3f);
            UIUtility.ToggleButtons(true);
            GameController.Instance.interactionController.canDrag = true;
            PathologicalGames.PoolManager.Pools["Pool"].Despawn(transform);
        }
    }

    /// <summary>
    /// Stacks every panel element relative to one base order: background at the base, texts and
    /// buttons at +1 or +2, the ad badge and achievement boxes at +3 or +4, and the lock blockers
    /// at +5 or +6 so they cover achievements 1 and 2. With base 200, the blocker texts end at 206.
    /// </summary>
    private void MoveToLayer(int layer)
    {
        bg.SortingOrder = layer;
        achievementText.SortingOrder = layer + 1;
        resultText.SortingOrder = layer + 1;
        resultDescText.SortingOrder = layer + 1;
        // Placed above the highscore background (+1) and the rows spawned at +2, so status
        // messages stay readable over the table.
        errorText.SortingOrder = layer + 2;

        quitButtonBg.SortingOrder = layer + 1;
        quitButtonText.SortingOrder = layer + 2;

        restartButtonBg.SortingOrder = layer + 1;
        restartButtonText.SortingOrder = layer + 2;

        adCounterUI.SortingOrder = layer + 3;
        adCounterText.SortingOrder = layer + 4;


        shareButtonBg.SortingOrder = layer + 1;
        shareButtonText.SortingOrder = layer + 2;

        achievement0Box.SortingOrder = layer + 3;
        achievement0Text.SortingOrder = layer + 4;

        achievement1Box.SortingOrder = layer + 3;
        achievement1Text.SortingOrder = layer + 4;

        achievement2Box.SortingOrder = layer + 3;
        achievement2Text.SortingOrder = layer + 4;

        highscoreBg.SortingOrder = layer + 1;

        achievement1BlockerBox.SortingOrder = layer + 5;
        achievement1BlockerText.SortingOrder = layer + 6;

        achievement2BlockerBox.SortingOrder = layer + 5;
        achievement2BlockerText.SortingOrder = layer + 6;
    }

    /// <summary>
    /// Loads the saved table for the current mode, stored under "highscores" followed by the
    /// gameMode string, and spawns one pooled ResultItem row per score under the scroll content.
    /// Nothing is shown if no table has been saved for the mode.
    /// </summary>
    private void DisplayHighscoreTable()
    {
        if (!string.IsNullOrEmpty(ObscuredPrefs.GetString("highscores" + ObscuredPrefs.GetString("gameMode"))))
        {
            highscores = JsonConvert.DeserializeObject<Highscores>(ObscuredPrefs.GetString("highscores" + ObscuredPrefs.GetString("gameMode")));

            // Rows start at (600, -100) and step 180 down, so the third row sits at y -460; ranks
            // shown are 1-based.
            int positionX = 600;
            int positionY = -100;

            for (int i = 0; i < highscores.scores.Count; i++)
            {
                ResultItemController rIC = (PathologicalGames.PoolManager.Pools["Pool"].Spawn("ResultItem")).GetComponent<ResultItemController>();
                rIC.transform.parent = content;
                rIC.transform.localPosition = new Vector3(positionX, positionY, 101);
                // One order above the highscore background, so rows draw over it but under the
                // higher panel elements.
                rIC.MoveToLayer(highscoreBg.SortingOrder + 1);
                rIC.Display(i + 1, highscores.scores[i].score, highscores.scores[i].potionScore, GameController.Instance.potionNameGenerator.GetPotionNameLoc(highscores.scores[i].potionName, false), highscores.scores[i].potionIconData);
                positionY -= 180;
            }
            if (highscores.scores.Count > 0)
            {
                // Only called when rows exist, which lets the scroll area measure the newly added
                // content.
                scrollUI.CalculateContentLength(20);
            }
        }
    }

    /// <summary>
    /// Handles both modes. Outside "daily", a win inserts this run into the saved local top ten and
    /// shows it as the result row, a loss shows the lost text, and either way the saved table is
    /// then displayed. In "daily" mode, a win shows the row and uploads the score, which later
    /// loads the server table, while a loss only loads the server table.
    /// </summary>
    private void CreateHighscoreTable(bool win, int totalScore)
    {
        if (ObscuredPrefs.GetString("gameMode") != "daily")
        {
            if (win)
            {
                // The best potion's icon is found by matching score, name, customer like and
                // customer need against every created potion; if several match, the last one's
                // icon is used, and with no match the icon stays empty.
                PotionInfo pI = AchievementManager.Instance.GetBestPotionInfo();
                string iconData = string.Empty;

                //loop over potions
                foreach (PotionData p in GameController.Instance.createdPotions)
                {
                    if (p.potionInfo.potionScore == pI.potionScore && p.potionInfo.potionName == pI.potionName &&
                       p.potionInfo.customerLike == pI.customerLike && p.potionInfo.customerNeed == pI.customerNeed)
                    {
                        iconData = p.potionIcon;
                        print("BEST POTION: " + iconData);
                    }
                }

                //highscores already in preferences
                if (!string.IsNullOrEmpty(ObscuredPrefs.GetString("highscores" + ObscuredPrefs.GetString("gameMode"))))
                {
                    //deserialize
                    highscores = JsonConvert.DeserializeObject<Highscores>(ObscuredPrefs.GetString("highscores" + ObscuredPrefs.GetString("gameMode")));

                    //create new score object                    
                    int combinedScore = totalScore * 1000 + pI.potionScore;
                    // Combined score packs gold and potion score into one key: 42 gold with potion
                    // score 75 gives 42075, so gold decides the order and potion score only breaks
                    // ties while it stays below 1000.
                    highscores.scores.Add(new Score(totalScore, pI.potionScore, combinedScore, pI.potionName, string.Empty, iconData));

                    //custom sort
                    List<Score> sortScores = new List<Score>(highscores.scores);
                    // Selection sort in descending combined score: each pass takes the largest
                    // remaining entry and removes it from the working copy.
                    List<Score> sortedScores = new List<Score>();

                    for (int a = 0; a < highscores.scores.Count; a++)
                    {
                        int max = 0;
                        int maxId = 0;

                        for (int i = 0; i < sortScores.Count; i++)
                        {
                            // The strict comparison keeps the earliest of equal entries, so an
                            // older score ranks ahead of a new equal one. Entries at zero or below
                            // never beat the start value, so maxId 0 takes them in their existing
                            // order.
                            if (max < sortScores[i].combinedScore)
                            {
                                max = sortScores[i].combinedScore;
                                maxId = i;
                            }
                        }

                        sortedScores.Add(sortScores[maxId]);

                        sortScores.RemoveAt(maxId);
                    }

                    highscores.scores = new List<Score>(sortedScores);

                    //limit 10
                    if (highscores.scores.Count > 10)
                    {
                        // Only the eleventh entry is dropped; since each win adds one entry to a
                        // table already capped this way, the list stays at ten.
                        highscores.scores.RemoveAt(10);
                    }
                }
                else
                {
                    // First saved win for this mode creates a one-entry table.
                    highscores = new Highscores();
                    highscores.scores = new List<Score>();

                    int combinedScore = totalScore * 1000 + AchievementManager.Instance.GetBestPotionScore();
                    highscores.scores.Add(new Score(totalScore, pI.potionScore, combinedScore, pI.potionName, string.Empty, iconData));
                }
                //serialize and save
                string h = JsonConvert.SerializeObject(highscores);
                // Saved under the same mode-specific key that DisplayHighscoreTable reads, so the
                // table shown next already includes this run.
                ObscuredPrefs.SetString("highscores" + ObscuredPrefs.GetString("gameMode"), h);
                ObscuredPrefs.Save();

                //show result
                resultItem.gameObject.SetActive(true);
                resultDescText.gameObject.SetActive(false);
                // Drawn at the background order, on the assumption that MoveToLayer has already
                // run in CoDisplay before this method.
                resultItem.MoveToLayer(bg.SortingOrder);
                // Rank 0 marks the current run's row, as opposed to the 1-based table ranks.
                resultItem.Display(0, totalScore, pI.potionScore, GameController.Instance.potionNameGenerator.GetPotionNameLoc(pI.potionName, false), iconData);
            }
            else
            {
                resultItem.gameObject.SetActive(false);
                resultDescText.gameObject.SetActive(true);
                resultDescText.SetText(LanguageManager.GetText("result.lost"));
            }
            //show highscore table
            DisplayHighscoreTable();
        }
        else
        {
            // Daily mode keeps no local table; the server is the only source of the table here.
            if (win)
            {
                resultItem.gameObject.SetActive(true);
                resultDescText.gameObject.SetActive(false);
                resultItem.MoveToLayer(bg.SortingOrder);

                PotionInfo pI = AchievementManager.Instance.GetBestPotionInfo();
                string iconData = string.Empty;
                //loop over potions
                foreach (PotionData p in GameController.Instance.createdPotions)
                {
                    if (p.potionInfo.potionScore == pI.potionScore && p.potionInfo.potionName == pI.potionName &&
                        p.potionInfo.customerLike == pI.customerLike && p.potionInfo.customerNeed == pI.customerNeed)
                    {
                        iconData = p.potionIcon;
                        print(iconData);
                    }
                }

                int combinedScore = totalScore * 1000 + pI.potionScore;
                // The player name is shown in place of the potion name, matching how rows from the
                // daily server table are labelled.
                resultItem.Display(0, totalScore, pI.potionScore, ObscuredPrefs.GetString("username"), iconData);

                StartCoroutine(CoUploadDailyScore(totalScore, pI.potionScore, combinedScore, iconData));
            }
            else
            {
                resultItem.gameObject.SetActive(false);
                resultDescText.gameObject.SetActive(true);
                resultDescText.SetText(LanguageManager.GetText("result.lost"));

                //show daily highscores
                StartCoroutine(CoDisplayDailyScores());
            }
        }

    }

    /// <summary>
    /// Waits for the internet check, then sends this run to the daily score service and loads that
    /// day's server table once the request returns. Without internet it only shows an error and no
    /// table.
    /// </summary>
    IEnumerator CoUploadDailyScore(int score, int potionScore, int combinedScore, string potionIconData)
    {
        //first see if we have internet
        internetCheckDone = false;
        hasInternet = false;
        StartCoroutine(CoCheckInternet());
        // Polls once per frame until CoCheckInternet sets the flag; the flag was cleared just
        // above so a stale true cannot end the wait early.
        while (!internetCheckDone)
        {
            yield return null;
        }

        //we have internet, upload highscore
        if (hasInternet)
        {
            print("upload highscore");

            errorText.SetText(LanguageManager.GetText("error.upload"));

            // The stored daily time string decides which day the score is filed under, not the
            // device's current date.
            DateTime fixedDailyTime = Convert.ToDateTime(ObscuredPrefs.GetString("fixedDailyTime"));

            // Comma-separated fields: ID, score, potion score, combined score, username,
            // year-month-day with no zero padding, and icon data.
            string infoString = ObscuredPrefs.GetString("ID") + "," + score + "," + potionScore + "," + combinedScore + "," + ObscuredPrefs.GetString("username") + ","
                              + fixedDailyTime.Year + "-" + fixedDailyTime.Month + "-" + fixedDailyTime.Day + "," + potionIconData;

            // Base64 output can contain +, / and =, so it is URL-escaped before going into the
            // query string.
            string url = "http://www.game-studio.example/alchemist/uploadDailyScore.php?info=" + WWW.EscapeURL(EncryptRJ256(sKey, sIV, infoString));

            WWW www = new WWW(url);

            // The response is not inspected; the daily table is requested whether or not the
            // upload succeeded.
            yield return www;
            print("upload highscore done");
            StartCoroutine(CoDisplayDailyScores());
        }
        else //no internet, display popup
        {
            print("no internet");
            errorText.SetText(LanguageManager.GetText("error.nointernet"));
        }
        yield return null;
    }

    /// <summary>
    /// Downloads that day's table as JSON and spawns pooled rows the same way as the local table,
    /// using errorText as a status line that reads loading, empty, failed, or blank once rows are
    /// shown.
    /// </summary>
    IEnumerator CoDisplayDailyScores()
    {
        print("display highscores");
        errorText.SetText(LanguageManager.GetText("error.loading"));

        DateTime fixedDailyTime = Convert.ToDateTime(ObscuredPrefs.GetString("fixedDailyTime"));

        string url = "http://www.game-studio.example/alchemist/displayDailyScores.php?year=" + fixedDailyTime.Year + "&month=" + fixedDailyTime.Month + "&day=" + fixedDailyTime.Day;
        WWW www = new WWW(url);

        yield return www;

        //download finished
        if (www.error == null)
        {
            // Json.NET returns null for an empty or "null" body, which is treated as an empty
            // table.
            Highscores h = JsonConvert.DeserializeObject<Highscores>(www.text);

            //no scores
            if (h == null)
            {
                print("empty");
                errorText.SetText(LanguageManager.GetText("error.highscores.empty"));
            }
            else //display scores
            {
                int positionX = 600;
                int positionY = -100;

                for (int i = 0; i < h.scores.Count; i++)
                {
                    ResultItemController rIC = (PathologicalGames.PoolManager.Pools["Pool"].Spawn("ResultItem")).GetComponent<ResultItemController>();
                    rIC.transform.parent = content;
                    rIC.transform.localPosition = new Vector3(positionX, positionY, 101);
                    rIC.MoveToLayer(highscoreBg.SortingOrder + 1);
                    rIC.Display(i + 1, h.scores[i].score, h.scores[i].potionScore, h.scores[i].playername, h.scores[i].potionIconData);

                    // Resets the potion text scale on each spawned row so the player name, shown
                    // in that text, keeps its normal size.
                    rIC.potionText.scale = Vector3.one;

                    positionY -= 180;
                }

                if (h.scores.Count > 0)
                {
                    scrollUI.CalculateContentLength(20);
                    errorText.SetText(string.Empty);
                }
                else
                {
                    errorText.SetText(LanguageManager.GetText("error.highscores.empty"));
                }
            }
        }
        else //couldnt download
        {
            print("couldn load daily highscores");
            errorText.SetText(LanguageManager.GetText("error.highscores.load"));
        }

        yield return null;
    }

    /// <summary>
    /// First rejects devices with no network at all, then requests a web page and counts any
    /// request error as no internet. Every path sets internetCheckDone, which the polling loop in
    /// CoUploadDailyScore depends on to end.
    /// </summary>
    IEnumerator CoCheckInternet()
    {
        print("check inet");
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            hasInternet = false;
            internetCheckDone = true;
            Debug.Log("no network");
        }
        else
        {
            WWW www = new WWW("http://www.google.com");
            yield return www;
            // Reading the request result inside try makes any exception count as no internet
            // instead of leaving the done flag false.
            try
            {
                if (!string.IsNullOrEmpty(www.error))
                {
                    hasInternet = false;
                    internetCheckDone = true;
                }
                else
                {
                    hasInternet = true;
                    internetCheckDone = true;
                }
            }
            catch
            {
                hasInternet = false;
                internetCheckDone = true;
            }
        }
    }

    /// <summary>
    /// Shows the daily date and the three daily achievement texts, colouring completed ones. In the
    /// locked version it shows the blocker text over achievements 1 and 2; in the unlocked version
    /// it hides those blockers.
    /// </summary>
    private void DisplayAchievements()
    {
        // Falls back to the current date when no daily achievements are ready, so the header still
        // shows a date.
        DateTime fixedDailyTime = DateTime.Now;
        if (ObscuredPrefs.GetBool("DailyAchievementsReady"))
        {
            fixedDailyTime = Convert.ToDateTime(ObscuredPrefs.GetString("fixedDailyTime"));
        }
        // Day/month/year with no zero padding.
        achievementText.SetText(fixedDailyTime.Day + "/" + fixedDailyTime.Month + "/" + fixedDailyTime.Year);

        texts = new tk2dTextMesh[] { achievement0Text, achievement1Text, achievement2Text };
        tk2dSprite[] boxSprite = new tk2dSprite[] { achievement0Box, achievement1Box, achievement2Box };

        if (ObscuredPrefs.GetBool("DailyAchievementsReady"))
        {
            Color32 completedColor = new Color32(132, 249, 218, 255);
            Color32 openColor = new Color32(255, 255, 255, 255);

            for (int i = 0; i < texts.Length; i++)
            {
                // Each description is limited to three lines; a completed achievement then has it
                // replaced by the completion text.
                texts[i].SetTextWithMaxLines(AchievementManager.Instance.GetAchievementDescriptionForAchievement(ObscuredPrefs.GetString("achievement" + i)), 3);
                if (ObscuredPrefs.GetBool("achievement" + i + "Complete"))
                {
                    boxSprite[i].color = completedColor;
                    texts[i].SetText(LanguageManager.GetText("dailyachievement.complete"));
                }
                else
                {
                    boxSprite[i].color = openColor;
                }
            }
        }
        else
        {
            for (int i = 0; i < texts.Length; i++)
            {
                texts[i].text = LanguageManager.GetText("achievement.load.error");
                texts[i].Commit();
            }
        }

        //hide blocker boxes if full game version
        if (ObscuredPrefs.GetBool("isUnlocked"))
        {
            achievement1BlockerBox.gameObject.SetActive(false);
            achievement1BlockerText.gameObject.SetActive(false);

            achievement2BlockerBox.gameObject.SetActive(false);
            achievement2BlockerText.gameObject.SetActive(false);


        }
        else //set lock text
        {
            achievement1BlockerText.SetText(LanguageManager.GetText("achievement.blocker.desc"));
            achievement2BlockerText.SetText(LanguageManager.GetText("achievement.blocker.desc"));
        }
    }

    #region Buttons
    /// <summary>
    /// Called by the button through SendMessage. In the locked version each restart uses up one ad
    /// counter charge; CoDisplay hides the button once the counter reaches zero or below.
    /// </summary>
    private void Restart()
    {
        //use up one restart from the ad counter
        if (!ObscuredPrefs.GetBool("isUnlocked"))
        {
            ObscuredPrefs.SetInt("AdCounter", ObscuredPrefs.GetInt("AdCounter") - 1);
            ObscuredPrefs.Save();
        }

        GameController.Instance.Restart();
        StartCoroutine(CoToggleMenu(false));
    }

    /// <summary>
    /// Fades the ambient track out over one second and loads the main scene through the loading
    /// scene.
    /// </summary>
    public void Quit()
    {
        if (AudioController.IsPlaying("GameAmbient"))
        {
            AudioController.Stop("GameAmbient", 1.0f);
        }

        ObscuredPrefs.SetString("sceneToLoad", "MainScene");
        // The loading screen's order is set 50 above the topmost panel text, so it covers the
        // whole result panel.
        LoadManager.Instance.LoadScene("LoadScene", achievement2BlockerText.SortingOrder + 50);
    }

    private void Share()
    {
        StartCoroutine(CoShare());
    }

    /// <summary>
    /// Builds a share message from the stored result. If a potion was completed, it asks a web
    /// service for an image built from the best potion and its four cards and shares that image;
    /// otherwise it shares text only.
    /// </summary>
    private IEnumerator CoShare()
    {
        string shareMessage = "I've ";
        if (twitterWon)
        {
            shareMessage = shareMessage + "completed a game";
        }
        else
        {
            shareMessage = shareMessage + "lost a game";
        }

        shareMessage = shareMessage + " and earned " + twitterScore + " gold";

        if (AchievementManager.Instance.CheckIfHasCompletedAPotion())
        {
            shareMessage = shareMessage + " in @examplegame. Here's my best potion! www.game-site.example";

            PotionInfo pI = AchievementManager.Instance.GetBestPotionInfo();

            //loop over potions
            string potionData = string.Empty;
            foreach (PotionData p in GameController.Instance.createdPotions)
            {
                if (p.potionInfo.potionScore == pI.potionScore && p.potionInfo.potionName == pI.potionName &&
                    p.potionInfo.customerLike == pI.customerLike && p.potionInfo.customerNeed == pI.customerNeed)
                {
                    potionData = p.potionIcon;
                }
            }

            string buildString = string.Empty;
            buildString = buildString + "customerLike=" + pI.customerLike;
            buildString = buildString + "&customerNeed=" + pI.customerNeed;
            buildString = buildString + "&potionName=" + WWW.EscapeURL(GameController.Instance.potionNameGenerator.GetPotionNameLoc(pI.potionName, true));
            buildString = buildString + "&potionScore=" + pI.potionScore;
            buildString = buildString + "&totalScore=" + twitterScore;
            buildString = buildString + "&potionIconData=" + WWW.EscapeURL(potionData);

            // Reads card slots 0 to 3, so the best potion's cardInfos must hold at least four
            // entries.
            for (int i = 0; i < 4; i++)
            {
                buildString = buildString + "&card" + i + "Type=" + pI.cardInfos[i].cardType;
                buildString = buildString + "&card" + i + "LabelType=" + pI.cardInfos[i].cardLabelType;
                buildString = buildString + "&card" + i + "symbol0=" + pI.cardInfos[i].symbol0;
                buildString = buildString + "&card" + i + "symbol1=" + pI.cardInfos[i].symbol1;
                buildString = buildString + "&card" + i + "Value=" + pI.cardInfos[i].value;
            }

            string url = "http://www.game-studio.example/AlchemistTwitterImage/index.php?" + buildString;
            Debug.Log(url);

            WWW www = new WWW(url);
            yield return www;

            // Subscribed before the intent starts so the result is caught; the handler
            // unsubscribes itself, keeping one subscription per share.
            AndroidSocialGate.OnShareIntentCallback += OnShareIntentCallback;

            if (string.IsNullOrEmpty(www.error))
            {
                int width = www.texture.width;
                int height = www.texture.height;

                if (width == 8 && height == 8)
                {
                    Debug.Log("fall back image");
                    AndroidSocialGate.StartShareIntent("Twitter", shareMessage, "twi");
                }
                else
                {
                    AndroidSocialGate.StartShareIntent("Twitter", shareMessage, www.texture, "twi");
                }
            }
            else
            {
                Debug.Log("no image loaded");
                AndroidSocialGate.StartShareIntent("Twitter", shareMessage, "twi");
            }
        }
        else
        {
            shareMessage = shareMessage + " in @examplegame - www.game-site.example.";

            AndroidSocialGate.OnShareIntentCallback += OnShareIntentCallback;
            Debug.Log("no image loaded");
            AndroidSocialGate.StartShareIntent("Twitter", shareMessage, "twi");
        }
    }

    /// <summary>
    /// Runs once per share intent and removes itself from the event, so repeated shares do not
    /// stack handlers.
    /// </summary>
    private void OnShareIntentCallback(bool isSuccess, string msg)
    {
        AndroidSocialGate.OnShareIntentCallback -= OnShareIntentCallback;

        print("susscess: " + isSuccess + " message: " + msg);
    }

    #endregion

    #region Main display
    /// <summary>
    /// Entry point that shows the panel for a finished game. MoveToLayer runs first because the
    /// highscore rows and result row take their orders from the background's new order. On a win,
    /// it waits for the connection menu if that menu is shown before it submits scores, so the
    /// later steps in this coroutine run only after that wait ends.
    /// </summary>
    public IEnumerator CoDisplay(bool win, int totalScore)
    {
        //move to layer
        MoveToLayer(GameController.Instance.GetNextHighestSortLayer());

        //highscore table
        CreateHighscoreTable(win, totalScore);

        //display achievements
        DisplayAchievements();

        //texts
        resultText.SetText(LanguageManager.GetText("result.result"));

        twitterWon = win;
        twitterScore = totalScore;

        //register buttons
        quitButton.sendMessageTarget = gameObject;
        // These strings must match the method names exactly, since the buttons call them through
        // SendMessage; this also lets the private Restart and Share methods be reached.
        quitButton.SendMessageOnClickMethodName = "Quit";

        shareButton.sendMessageTarget = gameObject;
        shareButton.SendMessageOnClickMethodName = "Share";

        restartButton.sendMessageTarget = gameObject;
        restartButton.SendMessageOnClickMethodName = "Restart";

        //ad counter text
        adCounterText.SetText(ObscuredPrefs.GetInt("AdCounter").ToString());

        //localized text
        restartButtonText.SetText(LanguageManager.GetText("button.restart"));

        if (win)
        {
            AudioController.Play("gameWon");
        }
        else
        {
            AudioController.Play("gameFail");
        }

        //disable counter if full version
        if (ObscuredPrefs.GetBool("isUnlocked"))
        {
            // The unlocked version has unlimited restarts, so the counter badge is hidden.
            adCounterUI.gameObject.SetActive(false);
        }

        //disable restart if daily
        if (ObscuredPrefs.GetString("gameMode") == "daily")
        {
            // Daily games cannot be restarted; the share button moves to x 0 to stay centred when
            // the restart button is gone.
            restartButton.gameObject.SetActive(false);

            //move share button to center
            shareButton.transform.localPosition = new Vector3(0, shareButton.transform.localPosition.y, shareButton.transform.localPosition.z);
        }
        //restart only available if paid version or ad counter has at least 1 restart left
        else if (ObscuredPrefs.GetString("gameMode") != "daily" && !ObscuredPrefs.GetBool("isUnlocked") && ObscuredPrefs.GetInt("AdCounter") <= 0)
        {
            // A locked version with no charges left loses restart as well.
            restartButton.gameObject.SetActive(false);

            //move share button to center
            shareButton.transform.localPosition = new Vector3(0, shareButton.transform.localPosition.y, shareButton.transform.localPosition.z);
        }

        //start coroutine that makes us show up
        StartCoroutine(CoToggleMenu(true));

        //start coroutine that checks for completed daily tasks
        if (win && ObscuredPrefs.GetBool("DailyAchievementsReady"))
        {
            // Only run on a win with daily achievements loaded, since completion is checked
            // against those stored tasks.
            StartCoroutine(CoCheckDailyAchievementsComplete());
        }

        //play games services stuff
        if (win)
        {
            bool isConnected = false;
            if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
            {
                isConnected = true;
            }

            //show connection menu
            if (!isConnected)
            {
                if (!ObscuredPrefs.GetBool("autoConnectDisabled"))
                {
                    // Spawned off-screen at y 3000 under the same parent, and given this
                    // controller so it can report back through canConnect and
                    // checkingCanConnectDone.
                    ConnectionMenuController cMenu = Instantiate(connectionMenuPrefab).GetComponent<ConnectionMenuController>();
                    cMenu.transform.parent = gameObject.transform.parent;
                    cMenu.transform.localPosition = new Vector3(0, 3000, 0);
                    cMenu.rMC = this;

                    // Blocks the rest of the win handling, including achievements, the potion book
                    // and the rate prompt, until the menu reports back.
                    while (!checkingCanConnectDone)
                    {
                        yield return null;
                    }

                    if (canConnect)
                    {
                        // Scores are submitted only if the menu reported that a connection is
                        // possible; when auto connect is disabled, no scores are submitted.
                        HighscoreAchievementManager.Instance.SubmitScore(totalScore, HighscoreAchievementManager.ScoreType.Total);
                        HighscoreAchievementManager.Instance.SubmitScore(AchievementManager.Instance.GetBestPotionScore(), HighscoreAchievementManager.ScoreType.Potion);
                    }
                }
            }
            //we are connected, just submit scores
            else
            {
                HighscoreAchievementManager.Instance.SubmitScore(totalScore, HighscoreAchievementManager.ScoreType.Total);
                HighscoreAchievementManager.Instance.SubmitScore(AchievementManager.Instance.GetBestPotionScore(), HighscoreAchievementManager.ScoreType.Potion);
            }

            //unlock business achievement, for 100 gold
            if (totalScore >= 100)
            {
                // Reported on every win of 100 gold or more.
                HighscoreAchievementManager.Instance.ReportAchievement(HighscoreAchievementManager.AchievementType.business);
            }

            //unlock all recipes
            if (AchievementManager.Instance.CheckIfAllRecipesCreated())
            {
                HighscoreAchievementManager.Instance.ReportAchievement(HighscoreAchievementManager.AchievementType.recipes);
            }

            //add created potions to book, then show floater
            if (ObscuredPrefs.GetBool("isUnlocked"))
            {
                // Only the unlocked version adds potions to the book.
                bool showPotionBook = false;
                foreach (PotionData potData in GameController.Instance.createdPotions)
                {
                    //add to book, depending on if it's unlocked & depending on if it has already been unlocked
                    bool wasAdded = PotionManager.Instance.Add(potData.potionInfo, potData.recipeType, potData.potionType, potData.potionName, potData.potionIcon);
                    // The floater is shown if any potion was newly added, not once per potion.
                    if (wasAdded)
                    {
                        showPotionBook = true;
                    }
                }
                //show floater, after adding all potions
                if (showPotionBook)
                {
                    // Created once, after all potions are added.
                    Instantiate(potionBookFloaterPrefab);
                }
            }

            // Only wins count toward the rate prompt.
            CheckAppRated();
        }
    }


    /// <summary>
    /// Animates each daily achievement that AchievementManager reports as newly complete, stores
    /// each as complete and adds one to the running task count. It then submits that count if
    /// connected and reports the completionist achievement once all three are done.
    /// </summary>
    private IEnumerator CoCheckDailyAchievementsComplete()
    {
        // Waits past the one-second show tween so the effects play on a panel already in place.
        yield return new WaitForSeconds(1.2f);

        //copy from singleton manager
        List<int> achievementIds = new List<int>(AchievementManager.Instance.CheckAchievementsComplete());

        tk2dSprite[] boxes = new tk2dSprite[] { achievement0Box, achievement1Box, achievement2Box };
        texts = new tk2dTextMesh[] { achievement0Text, achievement1Text, achievement2Text };

        for (int i = 0; i < achievementIds.Count; i++)
        {
            //set daily achievement to complete
            ObscuredPrefs.SetBool("achievement" + achievementIds[i] + "Complete", true);
            //add scores
            ObscuredPrefs.SetInt("dailyTasksHighscore", ObscuredPrefs.GetInt("dailyTasksHighscore") + 1);
            // Saves after each achievement so completions already processed stay stored if later
            // ones are interrupted.
            ObscuredPrefs.Save();

            //instantiate and move complete particles to achievement
            GameObject completePart = Instantiate(completeParticlePrefab);
            // Each returned id indexes the box, text and item arrays, so ids must fall in 0 to 2.
            completePart.transform.position = boxes[achievementIds[i]].transform.position;
            // Particles draw 15 orders above the box, which is above the blockers at +5 and +6 of
            // the base order.
            completePart.GetComponent<SortingLayerExposed>().UpdateOrder(boxes[achievementIds[i]].SortingOrder + 15);

            //screenshake, audio responses
            GameController.Instance.ShakeScreen(10.0f, 0.3f);
            AudioController.Play("dailyTaskComplete");

            //animate achievement item with shake
            HOTween.Shake(achievementItems[achievementIds[i]], 0.5f, "localScale", new Vector3(1.2f, 1.2f, 0), 6, 0.5f);

            //change to completed color
            Color32 completeColor = new Color32(132, 249, 218, 255);
            texts[achievementIds[i]].SetText(LanguageManager.GetText("dailyachievement.complete"));
            HOTween.To(boxes[achievementIds[i]], 0.3f, "color", (Color)completeColor, false, EaseType.EaseOutSine, 0);

            // Staggers multiple completions by 0.2 seconds each.
            yield return new WaitForSeconds(0.2f);
        }

        //save to games services
        if (achievementIds.Count > 0)
        {
            // The tasks score is only sent when something new completed and the player is already
            // connected; no connection menu is shown here.
            bool isConnected = false;
            if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
            {
                isConnected = true;
            }
            //we are connected, just submit scores
            if (isConnected)
            {
                HighscoreAchievementManager.Instance.SubmitScore(ObscuredPrefs.GetInt("dailyTasksHighscore"), HighscoreAchievementManager.ScoreType.Tasks);
            }
        }

        //unlock achievement if all completed        
        bool dailyTasksCompleted = true;
        // Checks the saved flags of all three tasks, so tasks completed in earlier games also
        // count.
        for (int i = 0; i < 3; i++)
        {
            if (!ObscuredPrefs.GetBool("achievement" + i + "Complete"))
            {
                dailyTasksCompleted = false;
            }
        }
        if (dailyTasksCompleted)
        {
            HighscoreAchievementManager.Instance.ReportAchievement(HighscoreAchievementManager.AchievementType.completionist);
        }

    }

    /// <summary>
    /// Counts wins and, once 30 are reached and the player has neither rated nor declined, shows
    /// the rate popup. The popup is shown again on every later win until a choice resets the
    /// counter or sets hasRated.
    /// </summary>
    private void CheckAppRated()
    {
        ObscuredPrefs.SetInt("rateCounter", ObscuredPrefs.GetInt("rateCounter") + 1);
        ObscuredPrefs.Save();

        if (!ObscuredPrefs.GetBool("hasRated")
            && ObscuredPrefs.GetInt("rateCounter") >= 30)
        {
            string link = "market://details?id=YOUR_APP_ID";

            AndroidRateUsPopUp popup = AndroidRateUsPopUp.Create(LanguageManager.GetText("game.rate.title"), LanguageManager.GetText("game.rate.message"), link, LanguageManager.GetText("game.rate.rate"), LanguageManager.GetText("game.rate.remind"), LanguageManager.GetText("game.rate.decline"));
            popup.ActionComplete += onRatePopUpCloseAndroid;
        }
    }

    /// <summary>
    /// Logs the choice to GameAnalytics. Rating and declining both set hasRated so the popup never
    /// returns, while remind resets the counter so it returns after 30 more wins.
    /// </summary>
    void onRatePopUpCloseAndroid(AndroidDialogResult result)
    {
        switch (result)
        {
            case AndroidDialogResult.RATED:
                GameAnalytics.NewDesignEvent("rate:rate");
                ObscuredPrefs.SetBool("hasRated", true);
                ObscuredPrefs.Save();
                break;

            case AndroidDialogResult.REMIND:
                GameAnalytics.NewDesignEvent("rate:remind");
                ObscuredPrefs.SetInt("rateCounter", 0);
                ObscuredPrefs.Save();
                break;

            case AndroidDialogResult.DECLINE:
                GameAnalytics.NewDesignEvent("rate:decline");
                ObscuredPrefs.SetBool("hasRated", true);
                ObscuredPrefs.Save();
                break;
        }
    }
    #endregion
}
