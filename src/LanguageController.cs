/*
 * Loads the language file for the currentLanguage chosen in the Inspector, once, at Start.
 */
using UnityEngine;

public class LanguageController : MonoBehaviour
{
    public Language currentLanguage;

    void Start()
    {
		LanguageManager.LoadLanguageFile(currentLanguage);
	}
}
