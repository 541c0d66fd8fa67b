/*
 * Runs the settings menu panel. Display must be called first: it points each button's click
 * message at this object's handlers, labels the sound, music and power-save buttons from the
 * booleans stored in ObscuredPrefs, and slides the panel into view. Each toggle handler flips its
 * stored boolean, updates its label, applies the effect (frame rate or audio category volume) and
 * saves. Display passes false to UIUtility.ToggleButtons, and Close passes true again just before
 * the panel destroys itself.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;

public class SettingsMenuController : MonoBehaviour {

    public tk2dUIItem closeButton;
    public tk2dUIItem soundButton;
    public tk2dUIItem musicButton;
    public tk2dUIItem powerSaveButton;
    public tk2dUIItem tutorialButton;
    public tk2dTextMesh soundButtonText;
    public tk2dTextMesh musicButtonText;
    public tk2dTextMesh powerSaveButtonText;
    public tk2dTextMesh settingsText;

    public void Display()
    {
        UIUtility.ToggleButtons(false);

        closeButton.sendMessageTarget = gameObject;
        // Clicks are delivered by method name, so these strings must match the handler method
        // names below exactly.
        closeButton.SendMessageOnClickMethodName = "Close";

        soundButton.sendMessageTarget = gameObject;
        soundButton.SendMessageOnClickMethodName = "Sound";

        musicButton.sendMessageTarget = gameObject;
        musicButton.SendMessageOnClickMethodName = "Music";

        powerSaveButton.sendMessageTarget = gameObject;
        powerSaveButton.SendMessageOnClickMethodName = "PowerSave";

        tutorialButton.sendMessageTarget = gameObject;
        tutorialButton.SendMessageOnClickMethodName = "Tutorial";

        // The labels show the stored settings, so the menu opens showing the current state.
        if (ObscuredPrefs.GetBool("sound"))
        {
            soundButtonText.SetText(LanguageManager.GetText("button.sound.on"));
        }
        else
        {
            soundButtonText.SetText(LanguageManager.GetText("button.sound.off"));
        }

        if (ObscuredPrefs.GetBool("music"))
        {
            musicButtonText.SetText(LanguageManager.GetText("button.music.on"));
        }
        else
        {
            musicButtonText.SetText(LanguageManager.GetText("button.music.off"));
        }

        if (ObscuredPrefs.GetBool("powerSave"))
        {
            powerSaveButtonText.SetTextWithMaxLines(LanguageManager.GetText("button.powersave.on"), 1);
        }
        else
        {
            powerSaveButtonText.SetTextWithMaxLines(LanguageManager.GetText("button.powersave.off"), 1);
        }

        settingsText.SetText(LanguageManager.GetText("button.settings"));

        // When showing, the coroutine does not yield, so the slide-in tween starts straight away.
        StartCoroutine(CoToggleMenu(true));

        gameObject.name = "SettingsMenu";
    }

    void PowerSave()
    {
        // Turning power save on caps the frame rate at 30, and turning it off restores 60.
        if (ObscuredPrefs.GetBool("powerSave"))
        {
            ObscuredPrefs.SetBool("powerSave", false);
            Application.targetFrameRate = 60;
        }
        else
        {
            ObscuredPrefs.SetBool("powerSave", true);
            Application.targetFrameRate = 30;
        }

        // Reads back the value just written so the label always matches what is stored.
        if (ObscuredPrefs.GetBool("powerSave"))
        {
            powerSaveButtonText.SetTextWithMaxLines(LanguageManager.GetText("button.powersave.on"), 1);
        }
        else
        {
            powerSaveButtonText.SetTextWithMaxLines(LanguageManager.GetText("button.powersave.off"), 1);
        }

        // Writes the change to storage immediately, as each toggle handler does.
        ObscuredPrefs.Save();
    }

    void Close()
    {
        // Destruction happens inside the coroutine, after the slide-out animation has played.
        StartCoroutine(CoToggleMenu(false));
    }

    void Music()
    {
        if (ObscuredPrefs.GetBool("music"))
        {
            ObscuredPrefs.SetBool("music", false);
            musicButtonText.SetText(LanguageManager.GetText("button.music.off"));
            // Muting sets the category volume to zero and does not stop any clips.
            AudioController.SetCategoryVolume("Music", 0.0f);
        }
        else
        {
            ObscuredPrefs.SetBool("music", true);
            musicButtonText.SetText(LanguageManager.GetText("button.music.on"));
            AudioController.SetCategoryVolume("Music", 1.0f);
            // Each track starts only if it is not already playing, so repeated toggles do not
            // stack duplicate instances. Each one fades in over one second.
            if (!AudioController.IsPlaying("MainAmbient") && AudioController.GetCategoryVolume("Music") != 0.0f)
            {
                AudioController.Play("MainAmbient").FadeIn(1);
            }
            if (!AudioController.IsPlaying("burner") && AudioController.GetCategoryVolume("Music") != 0.0f)
            {
                AudioController.Play("burner").FadeIn(1);
            }
            if (!AudioController.IsPlaying("theme") && AudioController.GetCategoryVolume("Music") != 0.0f)
            {
                // Random.Range on integers excludes its upper bound, so the value passed here is
                // between 100 and 249.
                AudioController.Play("theme", 1, 0, Random.Range(100, 250)).FadeIn(1);
            }
        }

        ObscuredPrefs.Save();
    }

    void Sound()
    {
        if (ObscuredPrefs.GetBool("sound"))
        {
            ObscuredPrefs.SetBool("sound", false);
            soundButtonText.SetText(LanguageManager.GetText("button.sound.off"));
            AudioController.SetCategoryVolume("Sound", 0.0f);
        }
        else
        {
            ObscuredPrefs.SetBool("sound", true);
            soundButtonText.SetText(LanguageManager.GetText("button.sound.on"));
            AudioController.SetCategoryVolume("Sound", 1.0f);
        }

        ObscuredPrefs.Save();
    }

    void Tutorial()
    {
        // Stops these two tracks before leaving for the tutorial.
        if (AudioController.IsPlaying("burner"))
            AudioController.Stop("burner", 1.0f);

        if (AudioController.IsPlaying("MainAmbient"))
            AudioController.Stop("MainAmbient", 1.0f);

        // Stores the mode and target scene, then loads "LoadScene" instead of going to "GameScene"
        // directly.
        ObscuredPrefs.SetString("gameMode", "tutorial");
        ObscuredPrefs.Save();
        ObscuredPrefs.SetString("sceneToLoad", "GameScene");
        LoadManager.Instance.LoadScene("LoadScene", 250);
    }

    public IEnumerator CoToggleMenu(bool display)
    {
        if (display)
        {
            // Slides the panel to minus half the screen height. For example, a height of 1136
            // gives y = -568. OutBack overshoots slightly, then settles.
            transform.DOLocalMove(new Vector3(0, -(UIUtility.GetScreenHeight() / 2), 0), 0.5f).SetEase(Ease.OutBack);
        }
        else
        {
            transform.DOLocalMove(new Vector3(0, 3000, 0), 0.25f).SetEase(Ease.InSine);
            // Waiting 0.3 seconds lets the 0.25 second slide-out finish before the object is
            // destroyed.
            yield return new WaitForSeconds(0.3f);
            UIUtility.ToggleButtons(true);
            Destroy(gameObject);
        }
    }
}
