/*
 * Keeps the potion book across scene loads. The collection lives in protected preferences as
 * JSON; Add puts a potion in the book, marked new, only when the book does not hold a potion of
 * that name yet.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using CodeStage.AntiCheat.ObscuredTypes;

public class PotionCollection
{
	public List<PotionData> potions = new List<PotionData>();
}

public class PotionManager : MonoBehaviour {
	public static PotionManager Instance { get; private set; }

	public PotionCollection potionCollection = new PotionCollection();

	void Awake() {
		if(Instance != null && Instance != this) {
			Destroy(gameObject);
			return;
		}

		DontDestroyOnLoad(gameObject);
		Instance = this;

		if(!string.IsNullOrEmpty(ObscuredPrefs.GetString("potionCollection"))) {
			potionCollection = JsonConvert.DeserializeObject<PotionCollection>(ObscuredPrefs.GetString("potionCollection"));
		}
	}

	void OnDestroy() {
		if(Instance == this) {
			Instance = null;
		}
	}

	public bool Add(PotionInfo potionInfo, string recipeType, string potionType, string potionName, string potionIcon) {
		if(potionCollection.potions.Exists(p => p.potionName == potionName)) {
			return false;
		}

		PotionData potion = new PotionData();
		potion.potionInfo = potionInfo;
		potion.recipeType = recipeType;
		potion.potionType = potionType;
		potion.potionName = potionName;
		potion.potionIcon = potionIcon;
		potion.isNew = true;
		potionCollection.potions.Add(potion);

		ObscuredPrefs.SetString("potionCollection", JsonConvert.SerializeObject(potionCollection));
		ObscuredPrefs.Save();

		return true;
	}
}
