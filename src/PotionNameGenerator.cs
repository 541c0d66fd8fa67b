/*
 * Names a potion after its recipe and its two most frequent ingredient types. The name is kept as
 * "recipe/type/type" (or "recipe/type/empty"), so it reads in any language: GetPotionNameLoc
 * gives it in the current language, or in English for sharing.
 */
using UnityEngine;
using System.Collections.Generic;

public class PotionNameGenerator : MonoBehaviour {

	public string GetPotionName(string recipeType, List<string> potionTypes) {
		string mainType = potionTypes.Count > 0 ? potionTypes[0] : "empty";
		string secondType = potionTypes.Count > 1 ? potionTypes[1] : "empty";

		return recipeType + "/" + mainType + "/" + secondType;
	}

	public string GetPotionNameLoc(string potionName, bool english) {
		string[] parts = (potionName ?? string.Empty).Split('/');

		if(parts.Length < 3) {
			return potionName;
		}

		Language language = english ? Language.English : LanguageManager.CurrentLanguage;
		string recipe = LanguageManager.GetText("potion.recipe." + parts[0], language);
		string mainColor = LanguageManager.GetText("potion.color." + parts[1], language);

		if(parts[2] == "empty") {
			return string.Format(LanguageManager.GetText("potion.name.one", language), mainColor, recipe);
		}

		return string.Format(LanguageManager.GetText("potion.name.two", language), mainColor, LanguageManager.GetText("potion.color." + parts[2], language), recipe);
	}
}
