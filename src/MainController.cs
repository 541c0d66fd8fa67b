/*
 * Runs the title screen. Start wires each button to a handler by method name, sets the localized
 * labels, shifts the layout for some screen heights, and shows or hides the lock icons, the ad
 * counter and the new-potion badge from the stored unlock flag. Every handler first disables all
 * buttons. It then either opens an overlay menu (settings or the unlock offer) or stores a target
 * scene under "sceneToLoad" and calls LoadManager to load "LoadScene". Play spends one stored ad
 * credit per start unless the game is unlocked, and opens the unlock offer when no credits are
 * left.
 */
using System;
using System.Collections;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using Holoville.HOTween;
using UnityEngine;

public class MainController : MonoBehaviour
{
    public tk2dUIItem btnPlay;

    public tk2dUIItem btnDaily;

    public tk2dUIItem btnSettings;

    public tk2dUIItem btnTrophy;

    public tk2dUIItem btnUnlock;

    public tk2dUIItem btnRestore;

    public tk2dUIItem btnPotionBook;

    public tk2dTextMesh btnPlayText;

    public tk2dTextMesh btnDailyText;

    public tk2dTextMesh btnUnlockText;

    public tk2dTextMesh btnRestoreText;

    public DailyController dailyController;

    public tk2dTextMesh headlineText;

    public GameObject settingsMenuPrefab;

    public Transform startAnchor;

    public GameObject unlockMenuPrefab;

    public tk2dSprite lockIconDaily;

    public tk2dSprite lockIconPotionBook;

    /// <summary>
    /// Shows the remaining play credits stored under "AdCounter".
    /// </summary>
    public tk2dTextMesh adCounter;

    public tk2dSprite adCounterUI;

    public Transform mainUI;

    public Transform TableUI;

    public Transform bgWall;

    public Transform pipe;

    public Transform pipe2;

    public Transform pipe3;

    public GAF.Core.GAFMovieClip alchi;

    public GameObject videoAdErrorMenuPrefab;

    public GameObject PotionUI;

    public tk2dTextMesh newPotionAmount;

    public GameObject fadePrefab;

    /// <summary>
    /// Awake assigns this and OnDestroy clears it, so it is null while no main menu exists.
    /// </summary>
    public static MainController Instance { get; private set; }

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
        }

        Instance = this;

        // Each loop starts only when it is not already playing and the Music category volume is
        // non-zero, and it fades in over one second.
        if (!AudioController.IsPlaying("MainAmbient") && AudioController.GetCategoryVolume("Music") != 0f)
        {
            AudioController.Play("MainAmbient").FadeIn(1f);
        }

        if (!AudioController.IsPlaying("burner") && AudioController.GetCategoryVolume("Music") != 0f)
        {
            AudioController.Play("burner").FadeIn(1f);
        }

        if (!AudioController.IsPlaying("theme") && AudioController.GetCategoryVolume("Music") != 0f)
        {
            // The fourth argument comes from Random.Range(100, 250), which for ints yields a value
            // from 100 to 249.
            AudioController.Play("theme", 1f, 0f, UnityEngine.Random.Range(100, 250)).FadeIn(1f);
        }
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    private void Start()
    {
        // tk2d buttons call their handler by SendMessage, so each string must match a method on
        // this component exactly. Renaming a handler without updating its string leaves the button
        // with nothing to call.
        this.btnPlay.sendMessageTarget = base.gameObject;
        this.btnPlay.SendMessageOnClickMethodName = "Play";
        this.btnDaily.sendMessageTarget = base.gameObject;
        this.btnDaily.SendMessageOnClickMethodName = "Daily";
        this.btnSettings.sendMessageTarget = base.gameObject;
        this.btnSettings.SendMessageOnClickMethodName = "Settings";
        this.btnTrophy.sendMessageTarget = base.gameObject;
        this.btnTrophy.SendMessageOnClickMethodName = "Trophy";
        this.btnUnlock.sendMessageTarget = base.gameObject;
        this.btnUnlock.SendMessageOnClickMethodName = "Unlock";
        btnRestore.sendMessageTarget = base.gameObject;
        btnRestore.SendMessageOnClickMethodName = "Restore";
        btnPotionBook.sendMessageTarget = base.gameObject;
        btnPotionBook.SendMessageOnClickMethodName = "PotionBook";
        this.headlineText.SetText(LanguageManager.GetText("dailytasks"));
        this.btnDailyText.SetText(LanguageManager.GetText("button.daily"));

        // If a daily game was recorded for today, the daily button shows the highscores label
        // instead. Convert.ToDateTime parses with the current culture and throws FormatException
        // on a stored value it cannot parse.
        if (!String.IsNullOrEmpty(ObscuredPrefs.GetString("fixedDailyGameTime")))
	    {
            DateTime dailyGameDate = Convert.ToDateTime(ObscuredPrefs.GetString("fixedDailyGameTime"));
            // UTC is converted to local time and only .Date is compared, so any stored time on
            // today's local calendar day matches.
            DateTime now = DateTime.UtcNow.ToLocalTime();

            if (dailyGameDate.Date == now.Date)
            {
                this.btnDailyText.SetText(LanguageManager.GetText("button.daily.highscores"));
            }
        }

        this.btnPlayText.SetText(LanguageManager.GetText("button.play"));
        this.btnRestoreText.SetText(LanguageManager.GetText("button.restore"));
        // GetInt returns 0 for a key that was never set, so a new player sees 0.
        adCounter.SetText(ObscuredPrefs.GetInt("AdCounter").ToString());

        int screenHeight = UIUtility.GetScreenHeight();

        // These offsets apply only to the listed screen heights; any other height keeps the
        // positions set in the scene.
        if (screenHeight == 2272)
        {
            mainUI.localPosition = new Vector3(0f, -260f, 0f);
            bgWall.localPosition = new Vector3(bgWall.localPosition.x, bgWall.localPosition.y - 100f, 0f);
            TableUI.localPosition = new Vector3(TableUI.localPosition.x, TableUI.localPosition.y - 100f, 0f);
        }

        if (screenHeight == 2048 || screenHeight == 1024)
        {
            mainUI.transform.localPosition = new Vector3(0f, -100f, 0f);
        }

        // Puts every renderer inside the animated clip on sorting order 6, so the whole clip draws
        // on one fixed layer.
        foreach (Renderer renderer in alchi.GetComponentsInChildren<Renderer>())
        {
            renderer.sortingOrder = 6;
        }

        // default to false
        btnRestore.gameObject.SetActive(false);

        // Unlocked players get no unlock button, lock icons or ad counter, and instead see a badge
        // counting potions still flagged new.
        if (ObscuredPrefs.GetBool("isUnlocked"))
        {
            btnUnlock.gameObject.SetActive(false);
            lockIconDaily.gameObject.SetActive(false);
            adCounterUI.gameObject.SetActive(false);
            lockIconPotionBook.gameObject.SetActive(false);
            PotionUI.SetActive(true);

            int counter = 0;
            string[] potionTypes = {"pair", "double", "tripple", "mix", "set"};

            // Counts potions whose recipeType is one of the five listed strings and whose isNew is
            // true. For example, two new "pair" potions plus one new potion of any other type give
            // 2. A count of 0 hides the badge.
            foreach (PotionData data in PotionManager.Instance.potionCollection.potions)
            {
                if (potionTypes.Contains(data.recipeType) && data.isNew == true)
                {
                    counter++;
                }
            }

            if (counter > 0)
            {
                newPotionAmount.SetText(counter.ToString());
            }
            else
            {
                PotionUI.SetActive(false);
            }
        }
        else
        {
            PotionUI.SetActive(false);

            // Shows the store's localized price once it is known; otherwise it shows the generic
            // buy label.
            if (string.IsNullOrEmpty(PurchaseManager.Instance.localizedPrice))
            {
                this.btnUnlockText.SetText(LanguageManager.GetText("unlock.button.buy"));
            }
            else
            {
                this.btnUnlockText.SetText(PurchaseManager.Instance.localizedPrice);
            }
        }

        // The loading overlay is hidden only after all setup above is done. The coroutine runs on
        // LoadManager, not on this object.
        LoadManager.Instance.StartCoroutine(LoadManager.Instance.CoHideLoadOverlay(350));
    }

    private void OnLongPress(LongPressGesture gesture)
    {
    }

    /// <summary>
    /// Disables all buttons first so a second tap cannot start twice. The game mode is saved as
    /// normal before any branch.
    /// </summary>
    private void Play()
    {
        UIUtility.ToggleButtons(false);
        ObscuredPrefs.SetString("gameMode", "normal");
        ObscuredPrefs.Save();

        if (ObscuredPrefs.GetBool("isUnlocked"))
        {
            StartCoroutine(CoStartAnim());
        }
        else if (ObscuredPrefs.GetInt("AdCounter") <= 0)
        {
            UnlockMenuController unlockMenu = Instantiate(unlockMenuPrefab).GetComponent<UnlockMenuController>();
            unlockMenu.transform.parent = dailyController.mainAnchor;
            unlockMenu.transform.localPosition = new Vector3(0f, 1500f, 0f);
            unlockMenu.Display(UnlockMenuController.UnlockType.normal);
        }
        else
        {
            // Spends one credit and saves it before the start animation, so a stored 3 becomes 2.
            // The on-screen counter is not refreshed here.
            ObscuredPrefs.SetInt("AdCounter", ObscuredPrefs.GetInt("AdCounter") - 1);
            ObscuredPrefs.Save();
            StartCoroutine(CoStartAnim());
        }
    }

    /// <summary>
    /// Unlocked players open the daily challenge directly; everyone else gets the unlock offer of
    /// daily type.
    /// </summary>
    private void Daily()
    {
        UIUtility.ToggleButtons(false);
        if (ObscuredPrefs.GetBool("isUnlocked"))
        {
            this.dailyController.Load();
            return;
        }

        UnlockMenuController unlockMenu = Instantiate(unlockMenuPrefab).GetComponent<UnlockMenuController>();
        unlockMenu.transform.parent = dailyController.mainAnchor;
        unlockMenu.transform.localPosition = new Vector3(0f, 1500f, 0f);
        unlockMenu.Display(UnlockMenuController.UnlockType.daily);
    }

    private void Settings()
    {
        UIUtility.ToggleButtons(false);
        SettingsMenuController settingsMenu = Instantiate(settingsMenuPrefab).GetComponent<SettingsMenuController>();
        settingsMenu.transform.parent = startAnchor;
        settingsMenu.transform.localPosition = new Vector3(0f, 2000f, 0f);
        settingsMenu.Display();
    }

    /// <summary>
    /// Fades out the burner loop over one second, then leaves for the trophy screen.
    /// </summary>
    private void Trophy()
    {
        if (AudioController.IsPlaying("burner"))
        {
            AudioController.Stop("burner", 1f);
        }

        UIUtility.ToggleButtons(false);
        // The real destination travels through the "sceneToLoad" pref, which must be written
        // before LoadScene is called with "LoadScene".
        ObscuredPrefs.SetString("sceneToLoad", "TrophyScene");
        LoadManager.Instance.LoadScene("LoadScene", 250);
    }

    private void PotionBook()
    {
        UIUtility.ToggleButtons(false);

        // Unlocked players go to the potion book scene the same way Trophy does; others get the
        // unlock offer of potionBook type.
        if (ObscuredPrefs.GetBool("isUnlocked"))
        {
            if (AudioController.IsPlaying("burner"))
            {
                AudioController.Stop("burner", 1f);
            }

            ObscuredPrefs.SetString("sceneToLoad", "PotionBookScene");
            LoadManager.Instance.LoadScene("LoadScene", 250);
            return;
        }

        UnlockMenuController unlockMenu = Instantiate(unlockMenuPrefab).GetComponent<UnlockMenuController>();
        unlockMenu.transform.parent = dailyController.mainAnchor;
        unlockMenu.transform.localPosition = new Vector3(0f, 1500f, 0f);
        unlockMenu.Display(UnlockMenuController.UnlockType.potionBook);
    }

    private void Unlock()
    {
        UIUtility.ToggleButtons(false);
        PurchaseManager.Instance.Unlock();
    }

    private void Restore()
    {
        UIUtility.ToggleButtons(false);
        PurchaseManager.Instance.Restore();
    }

    /// <summary>
    /// Plays the transition into a game. It stops the burner, mutes the character's sound, starts
    /// the fade, and tweens the menu, table and pipes downward over 2.8 to 3 s while the wall moves
    /// to y = 0. After 2.7 s, just before the 2.8 s tweens end, it stops the ambient loop and loads
    /// the game scene through LoadScene.
    /// </summary>
    public IEnumerator CoStartAnim()
    {
        if (AudioController.IsPlaying("burner"))
        {
            AudioController.Stop("burner", 2f);
        }

        // CoFade runs in parallel: it waits 1 s, then darkens over 2 s, so it is still fading when
        // the scene load is called at 2.7 s.
        StartCoroutine(CoFade());
        alchi.GetComponent<AlchiSoundController>().mute = true;
        AudioController.Play("gameStart");

        // Targets are relative to the current positions. For example, a menu at y = -260 ends at y
        // = -2642.
        HOTween.To(mainUI, 2.8f, "localPosition", new Vector3(mainUI.localPosition.x, mainUI.localPosition.y - 2382f, mainUI.localPosition.z), false, EaseType.EaseInOutSine, 0f);
        HOTween.To(TableUI, 2.8f, "localPosition", new Vector3(TableUI.localPosition.x, TableUI.localPosition.y - 2382f, TableUI.localPosition.z), false, EaseType.EaseInOutSine, 0f);
        HOTween.To(bgWall, 2.8f, "localPosition", new Vector3(bgWall.localPosition.x, 0f, bgWall.localPosition.z), false, EaseType.EaseInOutSine, 0f);
        HOTween.To(this.pipe, 2.9f, "localPosition", new Vector3(this.pipe.localPosition.x, this.pipe.localPosition.y - 2500f, this.pipe.localPosition.z), false, EaseType.EaseInOutSine, 0f);
        HOTween.To(this.pipe2, 2.9f, "localPosition", new Vector3(this.pipe2.localPosition.x, this.pipe2.localPosition.y - 2700f, this.pipe2.localPosition.z), false, EaseType.EaseInOutSine, 0f);
        HOTween.To(this.pipe3, 3f, "localPosition", new Vector3(this.pipe3.localPosition.x, this.pipe3.localPosition.y - 4500f, this.pipe3.localPosition.z), false, EaseType.EaseInOutSine, 0f);

        yield return new WaitForSeconds(2.7f);

        if (AudioController.IsPlaying("MainAmbient"))
        {
            AudioController.Stop("MainAmbient", 1f);
        }

        ObscuredPrefs.SetString("sceneToLoad", "GameScene");
        LoadManager.Instance.LoadScene("LoadScene", 250);
    }


    /// <summary>
    /// After a one-second delay, spawns the fade overlay at the origin. It starts as transparent
    /// black on sorting order 100 so it draws above the menu, and its alpha is tweened to 1 over 2
    /// s.
    /// </summary>
    public IEnumerator CoFade()
    {
        yield return new WaitForSeconds(1f);

        GameObject fadeOverlay = Instantiate(fadePrefab);
        fadeOverlay.transform.localPosition = new Vector3(0f, 0f, 0f);

        tk2dSlicedSprite fadeSprite = fadeOverlay.GetComponent<tk2dSlicedSprite>();
        fadeSprite.color = new Color(0f, 0f, 0f, 0f);
        fadeSprite.SortingOrder = 100;

        HOTween.To(fadeSprite, 2f, "color", new Color(0f, 0f, 0f, 1f), false, EaseType.EaseInOutSine, 0f);
    }

}
