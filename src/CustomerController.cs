/*
 * Builds a round's customer order and need list, then moves customers through the counter one need
 * at a time. CreateCustomers runs first: it fills GC.customerNeeds with "like/bonus" strings and,
 * outside the tutorial, asks DeckCreator to build the decks, which then calls CreateNextCustomer.
 * Each CoCreateNextCustomer pass serves the head need, sends the current customer out and promotes
 * the preview. It then spawns a preview for the following need, saves and checks for the end of
 * the round.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

public class CustomerController : MonoBehaviour {

	public GameController GC;

	/// <summary>
	/// Thirteen likes, three of each shape plus one skull, paired by index with the bonus list.
	/// </summary>
	private List<string> customerLikes = new List<string>( new string[] {"circle", "circle", "circle", "square", "square", "square", "triangle", "triangle", "triangle", "x", "x", "x", "skull"});

	/// <summary>
	/// Only 12 entries; CreateCustomers makes 13 by turning one slot into "skull" and appending the
	/// displaced value. For example, index 4 holds "x", so slot 4 becomes "skull" and "x" goes to
	/// the end, where it pairs with the skull like.
	/// </summary>
	private List<string> customerBonus = new List<string>( new string[] {"square", "x", "triangle", "circle", "x", "triangle", "square", "x", "circle", "circle", "square", "triangle"});
	
	/// <summary>
	/// Index into customers; Customer.Create reads it and then increments it.
	/// </summary>
	public int currentCustomer = 0;

	public List<string> customers  = new List<string>( new string[] {"KOBESCH", "PIMO", "VAMPIRE", "REPTILE", "SNORC", "KNIGHT", "DWARF", "REDELF", "OWLLADY", "GOBLIN", "ORC", "GIRL", "DEATHKNIGHT", "PRINCE" });

	public void CreateCustomers () {
		customers = new List<string>( new string[] {"KOBESCH", "PIMO", "VAMPIRE", "REPTILE", "SNORC", "KNIGHT", "DWARF", "REDELF", "OWLLADY", "GOBLIN", "ORC", "GIRL", "DEATHKNIGHT", "PRINCE" });
		currentCustomer = 0;
		customers.Shuffle();
		// Dropping one random name leaves 13, one per like.
		customers.RemoveAt(Random.Range(0, customers.Count));

		List<string> bonusCopy = new List<string> (customerBonus);
		var index = Random.Range (0, customerBonus.Count);
		// Daily mode takes the skull slot from GC.seededRand instead of Unity's generator.
		if (ObscuredPrefs.GetString ("gameMode") == "daily") {
			index = GC.seededRand.Next (0, customerBonus.Count);
		}
		var beforeSkull = bonusCopy [index];
		bonusCopy [index] = "skull";
		bonusCopy.Add (beforeSkull);

		for (int i = 0; i < customerLikes.Count; i++) {
			var customerCreateString = customerLikes [i] + "/" + bonusCopy [i];
			GC.customerNeeds.Add (customerCreateString);
		}

		GC.customerNeeds = GC.deckCreator.ShuffleList (GC.customerNeeds);

		// The tutorial skips deck building and replaces the needs with two fixed ones.
		if (ObscuredPrefs.GetString ("gameMode") != "tutorial") {
			GC.deckCreator.CreateDeck ();
		} else {
			GC.customerNeeds.Clear();
			GC.customerNeeds.Add("circle/square");
			GC.customerNeeds.Add("triangle/x");
		}
	}

	public void CreateNextCustomer () {
		StartCoroutine(CoCreateNextCustomer());
	}

	/// <summary>
	/// Waits through the first customer's 3-second walk-in, then offers the skip tutorial when no
	/// flipped card matches the active like and skipping is allowed. The firstCustomer check runs
	/// before the first yield, so it sees the flag before CoCreateNextCustomer clears it.
	/// </summary>
	IEnumerator CoCheckSkipTutorialCards () {
		if(GC.firstCustomer) {
			yield return new WaitForSeconds(3f);
		}
		bool canPlay = false;
		foreach(Card card in GC.flippedCards) {
			if(card.type == GC.activeCustomerLike) {
				canPlay = true;
			}
		}

		if (!canPlay && GC.canSkipQuest) {
			GC.tutorialController.StartCoroutine (GC.tutorialController.CoDisplaySkipTutorial ());
		}
	}

	IEnumerator CoCreateNextCustomer () {

		// this gets current customer needs

		var currentCustomerNeed = GC.customerNeeds[0].Split(new char[] {'/'});
		// Needs at least one entry in customerNeeds; "circle/square" gives like "circle" and bonus
		// "square".
		GC.activeCustomerLike = currentCustomerNeed[0];
		GC.activeCustomerBonus = currentCustomerNeed[1];

		StartCoroutine (CoCheckSkipTutorialCards ());

		if (GC.firstCustomer) { //if this is the first customer, don't move out previous customer

			GC.currentCustomer = PathologicalGames.PoolManager.Pools ["Pool"].Spawn ("CustomerUI").gameObject.GetComponent<Customer> ();
			GC.currentCustomer.Create (currentCustomerNeed [0], currentCustomerNeed [1], false, true);
			GC.firstCustomer = false;
			yield return new WaitForSeconds (0.5f);
			StartCoroutine (CoUpdateSkipButtonDelayed (3f));
		} else { // otherwise move out the current customer and bring the preview customer to the front

			// A value of 1 sends the customer out through the skip exit. The preview is promoted
			// half a second later while the exit keeps running on the old customer.
			if (GC.justSkippedQuest == 1) {
				StartCoroutine (GC.currentCustomer.CoSkip ());
			} else {
				StartCoroutine (GC.currentCustomer.CoMoveOut ());
			}
			yield return new WaitForSeconds (0.5f);
			GC.currentCustomer = GC.nextCustomer;
			StartCoroutine(GC.nextCustomer.CoMoveToFront ());
			yield return new WaitForSeconds (1f);
		} 
		// remove the current customers needs
		GC.customerNeeds.RemoveAt (0);
		// if customerneeds is empty, no further customer is previewed
		if (GC.customerNeeds.Count == 0) {
			// With no needs left there is no preview, and skipping is turned off.
			GC.canSkipQuest = false;
			GC.nextCustomer = null;

			if (ObscuredPrefs.GetString ("gameMode") != "tutorial") {
				// skip is locked at this point
				GC.uiController.ToggleSkipButton (GC.canSkipQuest);
			}
		} else {

			// The head is now the following need, since the served one was removed above.
			var customerNeedNext = GC.customerNeeds [0].Split (new char[] {'/'});
			GC.nextCustomer = PathologicalGames.PoolManager.Pools ["Pool"].Spawn ("CustomerUI").gameObject.GetComponent<Customer> ();
			GC.nextCustomer.Create (customerNeedNext [0], customerNeedNext [1], true, false);
			StartCoroutine (CoUpdateSkipButtonDelayed (2.5f));
		}

		if (ObscuredPrefs.GetString ("gameMode") != "tutorial") {
			// Saving waits until the first deal is done.
			if (GC.firstDealDone) {
				SaveStateManager.Instance.SaveGameState ();
			}
			GC.CheckIfRoundFinished ();
		} else {
			// Tutorial steps 35 and 41 advance here: 35 jumps to 46 and 41 moves to 42, and
			// dragging is blocked before the next step runs.
			if (GC.tutorialController.tutorialStep == 35 || GC.tutorialController.tutorialStep == 41) {
				print ("CHECK: " + GC.tutorialController.tutorialStep);
				if (GC.tutorialController.tutorialStep == 35) {
					GC.tutorialController.tutorialStep = 46;
				} else {
					GC.tutorialController.tutorialStep += 1;
				}
				GC.interactionController.canDrag = false;
				GC.tutorialController.StartCoroutine (GC.tutorialController.CoNextTutorialStep ());
			}
		}
		
	}

	/// <summary>
	/// canSkipQuest is read when the delay ends, not when the call is scheduled.
	/// </summary>
	IEnumerator CoUpdateSkipButtonDelayed(float time) {
		yield return new WaitForSeconds(time);
		GC.uiController.ToggleSkipButton (GC.canSkipQuest);
	}
}
