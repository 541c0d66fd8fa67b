/*
 * Holds the texts of one language. LoadLanguageFile reads the text resource
 * Resources/Languages/<Language>.txt (UTF-8, one key=value per line, split at the first '=';
 * blank lines and lines starting with '#' are skipped; "\n" in a value becomes a line break) and
 * replaces the texts loaded before. GetText returns the text for a key, or the key itself when the
 * loaded language has no such key (or no language was loaded yet).
 */
using UnityEngine;
using System.Collections.Generic;

public static class LanguageManager {
	public static Language CurrentLanguage { get; private set; }

	private static Dictionary<string, string> texts = new Dictionary<string, string>();

	public static void LoadLanguageFile(Language language) {
		texts = ReadLanguageFile(language);
		CurrentLanguage = language;
	}

	private static Dictionary<string, string> ReadLanguageFile(Language language) {
		Dictionary<string, string> loadedTexts = new Dictionary<string, string>();

		TextAsset languageFile = Resources.Load<TextAsset>("Languages/" + language.ToString());

		// A missing file leaves the language without texts, so every key shows as itself.
		if(languageFile != null && languageFile.text != null) {
			string[] lines = languageFile.text.Split('\n');

			for(int i = 0; i < lines.Length; i++) {
				string line = lines[i].TrimEnd('\r');

				if(i == 0) {
					line = line.TrimStart('\uFEFF');
				}

				if(line.Trim().Length == 0 || line.StartsWith("#")) {
					continue;
				}

				int separatorIndex = line.IndexOf('=');

				if(separatorIndex <= 0) {
					continue;
				}

				string key = line.Substring(0, separatorIndex).Trim();
				string value = line.Substring(separatorIndex + 1).Replace("\\n", "\n");

				loadedTexts[key] = value;
			}
		}

		return loadedTexts;
	}

	public static string GetText(string key) {
		string text;

		if(key != null && texts.TryGetValue(key, out text)) {
			return text;
		}

		return key;
	}

	// The text in the given language, whichever language is loaded (e.g. English for sharing).
	public static string GetText(string key, Language language) {
		string text;

		if(language != CurrentLanguage && key != null && ReadLanguageFile(language).TryGetValue(key, out text)) {
			return text;
		}

		return language == CurrentLanguage ? GetText(key) : key;
	}
}
