/*
 * Shows a localized pop-up when a video advert fails. Start routes the close button to Close,
 * toggles buttons off and slides the menu to the origin. Close slides it up, toggles buttons back
 * on and destroys it.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class VideoAdErrorMenuController : MonoBehaviour
{
    public tk2dUIItem closeButton;
    public tk2dTextMesh descText;

    private void Close()
    {
        StartCoroutine(CoToggleMenu(false));
    }

    private void Start()
    {
        closeButton.sendMessageTarget = this.gameObject;
        closeButton.SendMessageOnClickMethodName = "Close";
        descText.SetText(LanguageManager.GetText("videoAdError"));
        UIUtility.ToggleButtons(false);
        StartCoroutine(CoToggleMenu(true));
    }

    public IEnumerator CoToggleMenu(bool display)
    {
        if (display)
        {
            transform.DOLocalMove(new Vector3(0f, 0f, 0f), 1, false).SetEase(Ease.OutBack);
        }
        else
        {
            transform.DOLocalMove(new Vector3(0f, 2000f, 0f), 0.4f, false).SetEase(Ease.OutBack);
            // Waits past the 0.4-second slide so the menu is out of view before buttons return and
            // it is destroyed.
            yield return new WaitForSeconds(0.5f);
            UIUtility.ToggleButtons(true);
            GameObject.Destroy(this.gameObject);
        }
    }
}
