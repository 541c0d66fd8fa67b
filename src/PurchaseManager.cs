/*
 * Sells the full version through the store. One persistent instance asks the store for the
 * unlock's localized price when it starts (empty while the store knows none). Unlock buys the
 * unlock and Restore restores earlier purchases; the caller disables all buttons first, and they
 * work again once the store has answered. Only a purchase the store accepts, or a restore that
 * finds the unlock, sets and saves "isUnlocked".
 */
using UnityEngine;
using System;
using Billing;
using CodeStage.AntiCheat.ObscuredTypes;

public class PurchaseManager : MonoBehaviour {
	public static PurchaseManager Instance { get; private set; }

	public string localizedPrice = string.Empty;

	private const string unlockProductID = "YOUR_UNLOCK_PRODUCT_ID";

	void Awake() {
		if(Instance != null && Instance != this) {
			Destroy(gameObject);
			return;
		}

		DontDestroyOnLoad(gameObject);
		Instance = this;
	}

	void OnDestroy() {
		if(Instance == this) {
			Instance = null;
		}
	}

	void Start() {
		localizedPrice = Store.GetLocalizedPrice(unlockProductID) ?? string.Empty;
	}

	public void Unlock() {
		Store.Purchase(unlockProductID, OnPurchaseResult);
	}

	public void Restore() {
		Store.Restore(OnRestoreResult);
	}

	void OnPurchaseResult(bool accepted, string message) {
		if(accepted) {
			Debug.Log("Purchase accepted: " + unlockProductID);
			SetUnlocked();
		} else {
			Debug.Log("Purchase not completed: " + message);
		}
		UIUtility.ToggleButtons(true);
	}

	void OnRestoreResult(string[] productIDs) {
		if(Array.IndexOf(productIDs, unlockProductID) >= 0) {
			Debug.Log("Purchase restored: " + unlockProductID);
			SetUnlocked();
		} else {
			Debug.Log("Nothing to restore");
		}
		UIUtility.ToggleButtons(true);
	}

	void SetUnlocked() {
		ObscuredPrefs.SetBool("isUnlocked", true);
		ObscuredPrefs.Save();
	}
}
