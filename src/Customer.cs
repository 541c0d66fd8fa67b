/*
 * Drives one pooled customer through a visit. Create sets the order bubbles and places the
 * customer. A coroutine then walks it to the waiting spot or the counter, and CoSkip or CoMoveOut
 * walks it off and returns it to the pool. State is shared through GameController.Instance, which
 * holds the active and preview customer objects, the customer counter and the potion. It is also
 * shared through customerController, whose customers list Create reads at currentCustomer and then
 * advances. OnSpawned clears what the last use left behind. Looping sounds start quiet for a
 * preview and are raised to full volume when it steps forward.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using PathologicalGames;
using System.Collections.Generic;
using Holoville.HOTween;
using DG.Tweening;
using GAF.Core;

public class Customer : MonoBehaviour {

	/// <summary>
	/// Bubble roots are hidden and shown by scale rather than by enabling them: zero scale hides
	/// them, and tweens to Vector3.one pop them up.
	/// </summary>
	public Transform bubbleRequired;
	public tk2dSprite bubbleRequiredIcon;
	public tk2dSprite bubbleRequiredBubble;

	public Transform bubbleLike;
	public tk2dSprite bubbleBonusIcon;
	public tk2dSprite bubbleBonusBubble;

	/// <summary>
	/// Type keys such as "circle" or "skull"; they select the icon sprite and the bubble colour.
	/// </summary>
	public string currentRequiredType;
	public string currentBonusType;

	/// <summary>
	/// Read from customerController in Create; it decides which looping sound plays and which one
	/// is stopped on exit.
	/// </summary>
	public string customerType;
	
	public bool isPreview;
	public bool isFirstCustomer;
	/// <summary>
	/// Animated clip for this customer; on exit its asset name is used to find the TextureManager
	/// clips whose textures get released.
	/// </summary>
	public GAFMovieClip swf;
	public CustomerAnimationController customerAnimationController;

	public Transform potionAnchor;
	public Transform currentPotion;

	/// <summary>
	/// PoolManager calls this on each spawn, so a reused instance is returned to a blank state
	/// before Create configures it.
	/// </summary>
	void OnSpawned () {
		isPreview = false;
		isFirstCustomer = false;

		transform.localScale = new Vector3(0.7f, 0.7f, 1f);
		if(swf != null) {
			PoolManager.Pools["Pool"].Despawn(swf.transform, PoolManager.Pools["Pool"].transform);
		}
		swf = null;

		// The IsSpawned check avoids despawning a potion that the pool has already taken back.
		if (currentPotion != null && PoolManager.Pools["Pool"].IsSpawned (currentPotion)) {
			PoolManager.Pools["Pool"].Despawn(currentPotion, PoolManager.Pools["Pool"].transform);
		}
		currentPotion = null;
		GameController.Instance.potion = null;

		bubbleLike.localScale = Vector3.zero;
		bubbleRequired.localScale = Vector3.zero;
	}

	/// <summary>
	/// Configures a freshly spawned customer for one need, with requiredType and bonusType being
	/// the two halves of a "like/bonus" need string. The controller passes either preview or
	/// firstCustomer as true; with neither set, the object only becomes GameController.customer and
	/// does not move.
	/// </summary>
	public void Create (string requiredType, string bonusType, bool preview, bool firstCustomer, bool loadFromSave = false) {

		currentRequiredType = requiredType;
		currentBonusType = bonusType;
		isPreview = preview;
		isFirstCustomer = firstCustomer;

		transform.parent = GameController.Instance.customerAnchor;
		transform.localPosition = new Vector3(711, -154, 0);
		transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);

		// Each call consumes the next name of the shuffled list; CreateCustomers resets
		// currentCustomer to 0 and leaves 13 names, one per need it builds.
		customerType = GameController.Instance.customerController.customers[GameController.Instance.customerController.currentCustomer];

		GameController.Instance.customerController.currentCustomer++;

		// animation test start idle
		StartCoroutine(customerAnimationController.CoPlayAnimation(CustomerAnimationController.CustomerAnimation.idle, CustomerAnimationController.WalkState.toFront));

		GameController.Instance.customerID++;

		// Only two types have looping sounds. A preview starts them at 0.5 or 0.7 volume, and
		// CoMoveToFront later raises the playing instance to 1. Nothing starts while the "Sound"
		// category is at zero.
		switch (customerType) {
		case "KOBESCH":
			if(isPreview) {
				if(AudioController.GetCategoryVolume("Sound") != 0f) {
					AudioController.Play("Kobesch_drops", 0.5f).FadeIn(1f);
				}
			} else {
				if(AudioController.GetCategoryVolume("Sound") != 0f) {
					AudioController.Play("Kobesch_drops", 1f).FadeIn(1f);
				}
			}
			break;
		case "REPTILE":
			if(isPreview) {
				if(AudioController.GetCategoryVolume("Sound") != 0f) {
					AudioController.Play("Reptile_flies", 0.7f).FadeIn(1f);
				}
			} else {
				if(AudioController.GetCategoryVolume("Sound") != 0f) {
					AudioController.Play("Reptile_flies", 1f).FadeIn(1f);
				}
			}
			break;
		}

		// A skull need is drawn on a black bubble and every other type on a white one.
		if ( currentRequiredType == "skull") {
			bubbleRequiredBubble.color = new Color32 ( 0, 0, 0, 255);
		}else {
			bubbleRequiredBubble.color = new Color32 ( 255, 255, 255, 255);
		}

		if ( currentBonusType == "skull") {
			bubbleBonusBubble.color = new Color32 ( 0, 0, 0, 255);
		}else {
			bubbleBonusBubble.color = new Color32 ( 255, 255, 255, 255);
		}

		// Sprite names are built by suffixing the type, so "circle" selects "cardArrowIconcircle".
		bubbleRequiredIcon.SetSprite ("cardArrowIcon" + currentRequiredType);
		bubbleBonusIcon.SetSprite ("cardArrowIcon" + currentBonusType);

		// The first customer goes straight to the counter, snapping there when restored from a
		// save; a preview walks to the waiting spot instead.
		if (isFirstCustomer) {
			GameController.Instance.customer = gameObject;

			// animation test move in
			if (!loadFromSave) {			
				StartCoroutine (CoMoveToFront ());
			} else {
				StartCoroutine (CoMoveToFrontFromLoad ());
			}

		} else if ( isPreview ) {
			GameController.Instance.customerPreview = gameObject;
			// animation test move in
			StartCoroutine (CoMoveToPreview ());
		} else {
			GameController.Instance.customer = gameObject;
		}
	}

	/// <summary>
	/// Grows from 0.5 to 0.7 scale while walking to the waiting spot. The 3-second wait matches the
	/// tween length, so the idle pose and bubble start on arrival. A preview shows only the
	/// required bubble.
	/// </summary>
	public IEnumerator CoMoveToPreview () {
	
		// animation test walk
		StartCoroutine(customerAnimationController.CoPlayAnimation(CustomerAnimationController.CustomerAnimation.walk, CustomerAnimationController.WalkState.toPreview));

		HOTween.To(transform, 3f, "localScale", new Vector3(0.7f, 0.7f, 0.7f), false, EaseType.EaseInOutSine, 0);
		HOTween.To(transform, 3f, "localPosition", new Vector3(565, -96, 0), false, EaseType.EaseInOutSine, 0);
		
		yield return new WaitForSeconds(3f);

		// animation test idle
		StartCoroutine(customerAnimationController.CoPlayAnimation(CustomerAnimationController.CustomerAnimation.idle, CustomerAnimationController.WalkState.toFront));
		AudioController.Play("textBubble");
		HOTween.To(bubbleRequired, 0.5f, "localScale", Vector3.one, false, EaseType.EaseOutBack, 0);
		bubbleRequired.localPosition = new Vector3(74, 107, 0);
		yield return null;
	}

	/// <summary>
	/// Both the first customer and a promoted preview come to the counter through this coroutine.
	/// It clears isPreview, restores full sound volume and shows the required bubble: a preview
	/// already shows it, and the first customer grows it from zero.
	/// </summary>
	public IEnumerator CoMoveToFront () {

		isPreview = false;
		
		switch (customerType) {
		case "KOBESCH":
			if(AudioController.GetCategoryVolume("Sound") != 0f) {
				// Only the first playing instance is raised from preview volume to 1, over one
				// second.
				List<AudioObject> drops = AudioController.GetPlayingAudioObjects("Kobesch_drops");
				if(drops.Count > 0) {
					HOTween.To(drops[0], 1f, "volume", 1f, false, EaseType.EaseInSine, 0);
				}
			}
			break;
		case "REPTILE":
			if(AudioController.GetCategoryVolume("Sound") != 0f) {
				List<AudioObject> drops = AudioController.GetPlayingAudioObjects("Reptile_flies");
				if(drops.Count > 0) {
					HOTween.To(drops[0], 1f, "volume", 1f, false, EaseType.EaseInSine, 0);
				}
			}
			break;
		}

		HOTween.To(bubbleRequired, 0.5f, "localScale", Vector3.one, false, EaseType.EaseOutBack, 0);

		// animation test walk
		StartCoroutine(customerAnimationController.CoPlayAnimation(CustomerAnimationController.CustomerAnimation.walk, CustomerAnimationController.WalkState.toFront));
		
		// The bubble, position and scale tweens all last 3 seconds to match the wait below, so the
		// like bubble appears only once the customer has arrived.
		bubbleRequired.transform.DOLocalMove(Vector3.zero, 3f).SetEase(Ease.InOutSine);
		transform.DOLocalMove(new Vector3(0, 0, 0), 3f).SetEase(Ease.InOutSine);
		transform.DOScale(Vector3.one, 3f).SetEase(Ease.InOutSine);
		
		yield return new WaitForSeconds(3f);

		AudioController.Play("textBubble");

		HOTween.To(bubbleLike, 0.5f, "localScale", Vector3.one, false, EaseType.EaseOutBack, 0);


		// animation test idle
		StartCoroutine(customerAnimationController.CoPlayAnimation(CustomerAnimationController.CustomerAnimation.idle, CustomerAnimationController.WalkState.toFront));
	
		GameController.Instance.uiController.TogglePause (true);
	}

	/// <summary>
	/// Zero-length tweens snap the customer to the counter at full scale, and the two bubbles then
	/// pop 0.1 seconds apart.
	/// </summary>
	public IEnumerator CoMoveToFrontFromLoad () {

		bubbleRequired.transform.DOLocalMove(Vector3.zero, 0f).SetEase(Ease.InOutSine);
		transform.DOLocalMove(new Vector3(0, 0, 0), 0f).SetEase(Ease.InOutSine);
		transform.DOScale(Vector3.one, 0f).SetEase(Ease.InOutSine);

		// animation test idle
		StartCoroutine(customerAnimationController.CoPlayAnimation(CustomerAnimationController.CustomerAnimation.idle, CustomerAnimationController.WalkState.toFront));
		AudioController.Play("textBubble");
		HOTween.To(bubbleRequired, 0.5f, "localScale", Vector3.one, false, EaseType.EaseOutBack, 0);
		
		yield return new WaitForSeconds(0.1f);
		AudioController.Play("textBubble");
		HOTween.To(bubbleLike, 0.5f, "localScale", Vector3.one, false, EaseType.EaseOutBack, 0);
		
		yield return null;
	}

	/// <summary>
	/// Skip exit: fades the looping sound over one second, hides both bubbles and walks right to x
	/// 2000 over 2 seconds. It then releases the clip and returns this object to the pool.
	/// </summary>
	public IEnumerator CoSkip () {

		switch (customerType) {
		case "KOBESCH":
			if(AudioController.GetCategoryVolume("Sound") != 0f) {
				AudioController.Stop("Kobesch_drops", 1f);
			}
			break;
		case "REPTILE":
			if(AudioController.GetCategoryVolume("Sound") != 0f) {
				AudioController.Stop("Reptile_flies", 1f);
			}
			break;
		}

		// animation test walk
		StartCoroutine(customerAnimationController.CoPlayAnimation(CustomerAnimationController.CustomerAnimation.walk, CustomerAnimationController.WalkState.toOut));

		HOTween.To(bubbleLike, 0.5f, "localScale", Vector3.zero, false, EaseType.EaseOutBack, 0);
		HOTween.To(bubbleRequired, 0.5f, "localScale", Vector3.zero, false, EaseType.EaseOutBack, 0);

		// move customer
		foreach(Renderer render in swf.GetComponentsInChildren<Renderer>()) {
			render.sortingOrder = 6;
		}
		transform.DOLocalMove(new Vector3(2000, 0, 0), 2f).SetEase(Ease.InOutSine);

		
		yield return new WaitForSeconds(2f);

		// The asset is read before despawning because swf is cleared right after.
		var assetToRemove = swf.asset;
		PoolManager.Pools["Pool"].Despawn(swf.transform, PoolManager.Pools["Pool"].transform);
		swf = null;
		// Matches are collected first and removed in a second loop, since removing from a List
		// inside its own foreach throws InvalidOperationException.
		List<GAFInternal.Assets.GAFAnimationAssetInternal> assetsToRemove = new List<GAFInternal.Assets.GAFAnimationAssetInternal>();
		foreach(var clip in TextureManager.Instance.clips) {
			if(clip.name == assetToRemove.name) {
				clip.dropLoadedTexturesReferences();
				assetsToRemove.Add(clip);
			}
		}
		
		foreach(var asset in assetsToRemove) {
			TextureManager.Instance.clips.Remove(asset);
		}
		// Once the texture references are dropped, UnloadUnusedAssets lets Unity free textures
		// that nothing else holds.
		Resources.UnloadUnusedAssets();
		
		// Despawning returns this object to the pool, and the next Spawn runs OnSpawned to clear
		// it.
		PoolManager.Pools["Pool"].Despawn(this.gameObject.transform, PoolManager.Pools["Pool"].transform);



	}

	/// <summary>
	/// Normal exit with the same cleanup as CoSkip, but it walks left to x -2000 and waits 3
	/// seconds. It leaves bubble scale and sorting order untouched.
	/// </summary>
	public IEnumerator CoMoveOut () {
	
		switch (customerType) {
		case "KOBESCH":
			if(AudioController.GetCategoryVolume("Sound") != 0f) {
				AudioController.Stop("Kobesch_drops", 1f);
			}
			break;
		case "REPTILE":
			if(AudioController.GetCategoryVolume("Sound") != 0f) {
				AudioController.Stop("Reptile_flies", 1f);
			}
			break;
		}

		// animation test walk
		StartCoroutine(customerAnimationController.CoPlayAnimation(CustomerAnimationController.CustomerAnimation.walk, CustomerAnimationController.WalkState.toOut));

		transform.DOLocalMove(new Vector3(-2000, 0, 0), 2f).SetEase(Ease.InOutSine);

		yield return new WaitForSeconds(3f);

		var assetToRemove = swf.asset;
		PoolManager.Pools["Pool"].Despawn(swf.transform, PoolManager.Pools["Pool"].transform);
		swf = null;
		List<GAFInternal.Assets.GAFAnimationAssetInternal> assetsToRemove = new List<GAFInternal.Assets.GAFAnimationAssetInternal>();
		foreach(var clip in TextureManager.Instance.clips) {
			if(clip.name == assetToRemove.name) {
				clip.dropLoadedTexturesReferences();
				assetsToRemove.Add(clip);
			}
		}
		
		foreach(var asset in assetsToRemove) {
			TextureManager.Instance.clips.Remove(asset);
		}
		Resources.UnloadUnusedAssets();
		
		PoolManager.Pools["Pool"].Despawn(this.gameObject.transform, PoolManager.Pools["Pool"].transform);
	}
}
