/*
 * Runs a scripted tutorial as a numbered sequence of steps kept in tutorialStep. Start hides the
 * score and skull displays, spawns the guide character and runs CoNextTutorialStep, but only when
 * the ObscuredPrefs key "gameMode" is "tutorial". Each step spawns pooled text bubbles and arrows,
 * flips cards, switches card colliders and dragging through GC, and finally sets canContinue.
 * OnTap clears the bubbles and starts the next step only while canContinue is true. Outside
 * tutorial mode, CoDisplaySkipTutorial shows a hint bubble at most three times in total, and a tap
 * dismisses it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using PathologicalGames;

using UnityEngine;

using Holoville.HOTween;

using CodeStage.AntiCheat.ObscuredTypes;

public class TutorialController : MonoBehaviour 
{
	/// <summary>
	/// Game controller that every step acts through: deck, dealing, flipped cards, customers,
	/// interaction flags and UI.
	/// </summary>
	public GameController GC;
	/// <summary>
	/// Gate for OnTap. Each step clears it on entry, so taps during its waits are ignored. Steps
	/// that show a bubble set it true about a second after the bubble is requested.
	/// </summary>
	bool canContinue;
	
	/// <summary>
	/// Spawned bubbles and arrows, kept so they can be removed as a group; both lists are emptied
	/// once removal starts.
	/// </summary>
	private List<TextBubble> activeTextBubbles = new List<TextBubble>();
	private List<TutorialArrow> activeTutorialArrows = new List<TutorialArrow>();

	/// <summary>
	/// The skull and total-score displays are hidden in Start and shown again at step 45;
	/// scoreDisplay is only shown at step 7. Bubble positions are worked out from
	/// tutorialBubbleAnchor's world y, for example y - 340.
	/// </summary>
	public GameObject circleSkullDisplay, 
	squareSkullDisplay, 
	triangleSkullDisplay, 
	xSkullDisplay, 
	totalScoreDisplay,
	totalScoreDisplayBg,
	scoreDisplay, 
	tutorialBubbleAnchor;
	
	/// <summary>
	/// Assigned in Start from the pool, then slid off screen and despawned at step 29.
	/// </summary>
	public AlchiTutorialController alchiTutorialController;

	/// <summary>
	/// Starts at 1. Step numbers without their own case (1, 2, 4, 13, 15, 16, 24–26, 37–40, 44)
	/// fall to the default branch: a bubble placed at y - 340.
	/// </summary>
	public int tutorialStep = 1;

	/// <summary>
	/// Waits for delay, spawns a bubble from the "Pool" pool under GC.scalerAnchor, and only then
	/// records it in activeTextBubbles. Every caller passes a delay of 0 and does not wait for this
	/// coroutine.
	/// </summary>
	IEnumerator CoCreateTextBubble (string text, Vector3 position, float delay = 0f)
	{
		yield return new WaitForSeconds(delay);
		TextBubble tb = PoolManager.Pools["Pool"].Spawn("TextBubble").GetComponent<TextBubble>();
		tb.transform.parent = GC.scalerAnchor;
		
		tb.CreateTextBubble(text, new Color32(142, 131, 102, 255), position);
		
		AudioController.Play("textBubble");
		
		activeTextBubbles.Add(tb);
	}

	/// <summary>
	/// The arrow is placed at a world position, then turned about z: down 0, up 180, left 90, right
	/// -90. Any other string leaves its localRotation as it was. PointTo is called after the
	/// rotation is set.
	/// </summary>
	void CreateArrow (string dir, Vector3 position)
	{
		TutorialArrow a = PoolManager.Pools["Pool"].Spawn("TutorialArrow").GetComponent<TutorialArrow>();
		a.transform.parent = GC.scalerAnchor;
		a.transform.position = position;
		activeTutorialArrows.Add(a);
		
		switch (dir) {
		case "up":
			a.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 180f));
			break;
		case "down":
			a.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
			break;
		case "left":
			a.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 90f));
			break;
		case "right":
			a.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -90f));
			break;
		}
		
		a.PointTo();
	}
	
	/// <summary>
	/// Each arrow runs CoRemove on its own component, and the list is cleared at once, so the
	/// arrows finish disappearing after this returns.
	/// </summary>
	public void RemoveAllTutorialArrows ()
	{
		foreach (TutorialArrow a in activeTutorialArrows) {
			a.StartCoroutine(a.CoRemove());
		}
		
		activeTutorialArrows.Clear();
	}

	/// <summary>
	/// Unlike arrows, bubble removal coroutines run on this controller.
	/// </summary>
	public void RemoveAllTextBubbles ()
	{
		foreach (TextBubble b in activeTextBubbles) {
			StartCoroutine(b.CoRemove());
		}
		
		activeTextBubbles.Clear();
	}
	
	/// <summary>
	/// In tutorial mode a tap advances one step; for example, at step 10 it removes bubbles, sets
	/// 11 and runs that step. Arrows are left in place, so the arrow from step 5 remains through
	/// step 6 until step 7 clears it. At step 46 the tap also clears arrows and jumps back to step
	/// 36, replaying the steps from there. Outside tutorial mode a tap only dismisses the skip hint
	/// and lifts tutorialBlock.
	/// </summary>
	void OnTap(TapGesture gesture)
	{
		if (canContinue && ObscuredPrefs.GetString("gameMode") == "tutorial") {
			if (tutorialStep != 46) {
				RemoveAllTextBubbles();

				tutorialStep++;
				StartCoroutine(CoNextTutorialStep());
			}
			else {
				RemoveAllTextBubbles();
				
				RemoveAllTutorialArrows();

				tutorialStep = 36;
				StartCoroutine(CoNextTutorialStep());
			}
		}
		else if (canContinue && ObscuredPrefs.GetString("gameMode") != "tutorial") {
			RemoveAllTextBubbles();
			
			canContinue = false;
			GC.interactionController.tutorialBlock = false;
		}
	}
	
	/// <summary>
	/// Tweens the guide 1500 units left in local space over 2 seconds with ease-in. The matching
	/// 2-second wait lets the slide finish before the guide is despawned back under the pool's
	/// transform.
	/// </summary>
	IEnumerator CoMoveAlchiOut()
	{
		HOTween.To(this.alchiTutorialController.transform, 2f, "localPosition", new Vector3(this.alchiTutorialController.transform.localPosition.x - 1500f, this.alchiTutorialController.transform.localPosition.y, this.alchiTutorialController.transform.localPosition.z), false, EaseType.EaseInSine, 0f);
		yield return new WaitForSeconds(2f);
		PoolManager.Pools["Pool"].Despawn(this.alchiTutorialController.transform, PoolManager.Pools["Pool"].transform);
	}

	/// <summary>
	/// Runs only outside tutorial mode while the saved counter is below 3. The counter is
	/// incremented and saved before the bubble appears, so values 0, 1 and 2 each show the hint
	/// once. Interaction stays blocked until OnTap, which becomes possible 2 seconds later. When
	/// the condition fails, it just yields one frame.
	/// </summary>
	public IEnumerator CoDisplaySkipTutorial ()
	{
		if (ObscuredPrefs.GetInt("skipTutorialCounter") < 3 && ObscuredPrefs.GetString("gameMode") != "tutorial") {
			GC.interactionController.tutorialBlock = true;
			
			ObscuredPrefs.SetInt("skipTutorialCounter", ObscuredPrefs.GetInt("skipTutorialCounter") + 1);
			ObscuredPrefs.Save();
			
			StartCoroutine(CoCreateTextBubble(LanguageManager.GetText("tutorial.skipTutorial"), new Vector3(0f, this.tutorialBubbleAnchor.transform.position.y - 340f, 0f), 0f));
			yield return new WaitForSeconds(2f);
			canContinue = true;
		}

		yield return null;
	}

	/// <summary>
	/// The button and displays hidden here are restored by step 45. The guide is placed at the
	/// origin of customerAnchor on layer 4, and the sequence begins with the current tutorialStep,
	/// initially 1.
	/// </summary>
	void Start ()
	{
		#region Tutorial
		if (ObscuredPrefs.GetString("gameMode") == "tutorial") 
		{
			GC.uiController.btnSkipQuest.gameObject.SetActive(false);
			
			this.circleSkullDisplay.SetActive(false);
			this.squareSkullDisplay.SetActive(false);
			this.triangleSkullDisplay.SetActive(false);
			this.xSkullDisplay.SetActive(false);
		
			this.totalScoreDisplay.SetActive(false);
			this.totalScoreDisplayBg.SetActive(false);
			
			this.scoreDisplay.SetActive(false);
			
			this.alchiTutorialController = PoolManager.Pools["Pool"].Spawn("AlchiTutorial").GetComponent<AlchiTutorialController>();
			this.alchiTutorialController.MoveToLayer(4);
			this.alchiTutorialController.transform.parent = GameController.Instance.customerAnchor;
			this.alchiTutorialController.transform.localPosition = new Vector3(0f, 0f, 0f);
			
			StartCoroutine(CoNextTutorialStep());
		}
		#endregion
	}

	/// <summary>
	/// Most cases follow one pattern: disable dragging, wait 0.5 s, request a bubble keyed
	/// "tutorial.step.N", wait 1 s, then allow taps. Bubble heights differ: +300 for steps 5–6,
	/// -790 for 8–10, +200 for 18–21, and -340 otherwise.
	/// </summary>
	public IEnumerator CoNextTutorialStep ()
	{
		print ("Tutorial Step: " + tutorialStep);
		
		canContinue = false;

		switch (tutorialStep) {
		// Builds the deck and starts dealing on GC. The 4-second wait holds the first bubble back
		// until after the deal has begun.
		case 3:
			GC.deckCreator.CreateDeck();
			
			GC.StartCoroutine(GC.CoDealCards());
			GC.firstDealDone = true;

			yield return new WaitForSeconds(4f);
			
			StartCoroutine(CoCreateTextBubble(LanguageManager.GetText("tutorial.step." + tutorialStep), new Vector3(0f, this.tutorialBubbleAnchor.transform.position.y - 340f, 0f), 0f));
			
			yield return new WaitForSeconds(1f);

			canContinue = true;
		
			break;
		case 5:
			GC.interactionController.canDrag = false;
			
			yield return new WaitForSeconds(0.5f);

			StartCoroutine(CoCreateTextBubble(LanguageManager.GetText("tutorial.step." + tutorialStep), new Vector3(0f, this.tutorialBubbleAnchor.transform.position.y + 300f, 0f), 0f));

			// Points down at the drop area; this arrow stays through step 6.
			CreateArrow("down", GC.interactionController.dropArea.transform.position);
			
			yield return new WaitForSeconds(1f);

			canContinue = true;
			
			break;
		case 6:
			GC.interactionController.canDrag = false;
			
			yield return new WaitForSeconds(0.5f);

			StartCoroutine(CoCreateTextBubble(LanguageManager.GetText("tutorial.step." + tutorialStep), new Vector3(0f, this.tutorialBubbleAnchor.transform.position.y + 300f, 0f), 0f));
			
			yield return new WaitForSeconds(1f);
			
			canContinue = true;
			
			break;
		case 7:
			// An interactive step: dragging is enabled and canContinue stays false, so taps do
			// nothing. Leaving this step, like steps 11, 17, 22, 27, 35, 41 and 42, depends on
			// another caller changing the public tutorialStep and running CoNextTutorialStep.
			RemoveAllTutorialArrows();
			scoreDisplay.SetActive(true);
			this.tutorialBubbleAnchor.SetActive(true);

			canContinue = false;

			GC.interactionController.canDrag = true;
			
			break;
		case 8:
		case 9:
		case 10:
			GC.interactionController.canDrag = false;
			
			yield return new WaitForSeconds(0.5f);

			StartCoroutine(CoCreateTextBubble(LanguageManager.GetText("tutorial.step." + tutorialStep), new Vector3(0f, this.tutorialBubbleAnchor.transform.position.y - 790f, 0f), 0f));
			
			yield return new WaitForSeconds(1f);

			canContinue = true;
		
			break;
		case 11:
			// No bubble is shown. The turn check runs on GC, and taps stay disabled.
			GC.interactionController.canDrag = false;
			
			GC.StartCoroutine(GC.CoCheckIfTurnComplete());
			break;
		case 12:

			GC.interactionController.canDrag = false;
			
			yield return new WaitForSeconds(0.5f);

			StartCoroutine(CoCreateTextBubble(LanguageManager.GetText("tutorial.step." + tutorialStep), new Vector3(0f, this.tutorialBubbleAnchor.transform.position.y - 340f, 0f), 0f));
			
			// Flips deck cards 0 to 3 with shrinking gaps of 0.3, 0.2 and 0.1 s.
			GC.FlipCardFromDeck(0);
			
			yield return new WaitForSeconds(0.3f);

			GC.FlipCardFromDeck(1);

			yield return new WaitForSeconds(0.2f);

			GC.FlipCardFromDeck(2);
			
			yield return new WaitForSeconds(0.1f);
			
			GC.FlipCardFromDeck(3);
			
			yield return new WaitForSeconds(0.1f);
			
			// After the flips, the colliders of flippedCards[1] and [3] are switched off, while
			// [0] and [2] are not changed.
			GC.flippedCards[1].GetComponent<BoxCollider>().enabled = false;
			GC.flippedCards[3].GetComponent<BoxCollider>().enabled = false;
			
			yield return new WaitForSeconds(1f);

			canContinue = true;
		
			break;
		case 14:
			GC.interactionController.canDrag = false;
			
			yield return new WaitForSeconds(0.5f);

			StartCoroutine(CoCreateTextBubble(LanguageManager.GetText("tutorial.step." + tutorialStep), new Vector3(0f, this.tutorialBubbleAnchor.transform.position.y - 340f, 0f), 0f));

			// Points 100 units left of the last card in playerCardsCircle. The list must be
			// non-empty, since Count - 1 is used as the index.
			CreateArrow("down", new Vector3(GC.playerCardsCircle[GC.playerCardsCircle.Count - 1].transform.position.x - 100f, GC.playerCardsCircle[GC.playerCardsCircle.Count - 1].transform.position.y, 0f));
			
			yield return new WaitForSeconds(1f);

			canContinue = true;
		
			break;
		case 17:
			
			canContinue = false;
			
			GC.interactionController.canDrag = true;
			
			RemoveAllTutorialArrows();
		
			break;
		case 19:
			GC.interactionController.canDrag = false;
			
			yield return new WaitForSeconds(0.5f);

			StartCoroutine(CoCreateTextBubble(LanguageManager.GetText("tutorial.step." + tutorialStep), new Vector3(0f, this.tutorialBubbleAnchor.transform.position.y + 200f, 0f), 0f));
			
			yield return new WaitForSeconds(1f);
			
			canContinue = true;

			// Here canContinue is set before the arrow is created. The arrow sits 20 units below
			// the last card in playerCardsX, which therefore must have at least one entry.
			CreateArrow("down", new Vector3(GC.playerCardsX[GC.playerCardsX.Count - 1].transform.position.x, GC.playerCardsX[GC.playerCardsX.Count - 1].transform.position.y - 20f, 0f));

			break;
		case 18:
		case 20:
		case 21:
			GC.interactionController.canDrag = false;
			
			yield return new WaitForSeconds(0.5f);

			StartCoroutine(CoCreateTextBubble(LanguageManager.GetText("tutorial.step." + tutorialStep), new Vector3(0f, this.tutorialBubbleAnchor.transform.position.y + 200f, 0f), 0f));
			
			yield return new WaitForSeconds(1f);
			
			canContinue = true;
			
			break;
		case 22:
			// Turns flippedCards[0] and [1] back on, clears the arrow from step 19, and hands
			// control to dragging.
			GC.flippedCards[0].GetComponent<BoxCollider>().enabled = true;
			GC.flippedCards[1].GetComponent<BoxCollider>().enabled = true;
			
			canContinue = false;

			GC.interactionController.canDrag = true;

			RemoveAllTutorialArrows();
			
			break;
		case 23:
			GC.interactionController.canDrag = false;
			
			yield return new WaitForSeconds(0.5f);

			StartCoroutine(CoCreateTextBubble(LanguageManager.GetText("tutorial.step." + tutorialStep), new Vector3(0f, this.tutorialBubbleAnchor.transform.position.y - 340f, 0f), 0f));
			
			// Same four timed flips as step 12, but no colliders are changed afterwards.
			GC.FlipCardFromDeck(0);
			
			yield return new WaitForSeconds(0.3f);
			
			GC.FlipCardFromDeck(1);
			
			yield return new WaitForSeconds(0.2f);
			
			GC.FlipCardFromDeck(2);
			
			yield return new WaitForSeconds(0.1f);
			
			GC.FlipCardFromDeck(3);
			
			yield return new WaitForSeconds(0.1f);

			yield return new WaitForSeconds(1f);
			
			canContinue = true;
			
			break;
		case 27:
			canContinue = false;
			
			GC.interactionController.canDrag = true;
			
			break;
		case 28:
			GC.interactionController.canDrag = false;
			
			yield return new WaitForSeconds(0.5f);

			StartCoroutine(CoCreateTextBubble(LanguageManager.GetText("tutorial.step." + tutorialStep), new Vector3(0f, this.tutorialBubbleAnchor.transform.position.y - 340f, 0f), 0f));
			
			GC.FlipCardFromDeck(0);
			
			yield return new WaitForSeconds(0.3f);
			
			GC.FlipCardFromDeck(1);
			
			yield return new WaitForSeconds(0.2f);
			
			GC.FlipCardFromDeck(2);
			
			yield return new WaitForSeconds(0.1f);
			
			GC.FlipCardFromDeck(3);
			
			yield return new WaitForSeconds(0.1f);

			yield return new WaitForSeconds(1f);
			
			canContinue = true;
			
			break;
		case 29:
			GC.interactionController.canDrag = false;
			// The guide starts sliding out while customers are created. The 2-second wait matches
			// the slide before the next bubble appears.
			this.StartCoroutine(this.CoMoveAlchiOut());
			
			GC.customerController.CreateCustomers();
			
			GC.customerController.CreateNextCustomer();
			
			yield return new WaitForSeconds(2f);
			
			StartCoroutine(CoCreateTextBubble(LanguageManager.GetText("tutorial.step." + tutorialStep), new Vector3(0f, this.tutorialBubbleAnchor.transform.position.y - 340f, 0f), 0f));
			
			yield return new WaitForSeconds(1f);

			canContinue = true;
			
			break;
		case 30:
			GC.interactionController.canDrag = false;
			
			yield return new WaitForSeconds(0.5f);
			
			StartCoroutine(CoCreateTextBubble(LanguageManager.GetText("tutorial.step." + tutorialStep), new Vector3(0f, this.tutorialBubbleAnchor.transform.position.y - 340f, 0f), 0f));

			// Points at the current customer's required-icon bubble from 100 units above, so
			// GC.currentCustomer must be set by now.
			CreateArrow("down", new Vector3(GC.currentCustomer.bubbleRequiredIcon.transform.position.x, GC.currentCustomer.bubbleRequiredIcon.transform.position.y + 100f, 0f));
			
			yield return new WaitForSeconds(1f);
			
			canContinue = true;
			
			break;
		case 32:
			GC.interactionController.canDrag = false;
			
			yield return new WaitForSeconds(0.5f);
			
			StartCoroutine(CoCreateTextBubble(LanguageManager.GetText("tutorial.step." + tutorialStep), new Vector3(0f, this.tutorialBubbleAnchor.transform.position.y - 340f, 0f), 0f));
			
			// The step-30 arrow is removed before an up arrow is placed 100 units below the bonus
			// icon.
			RemoveAllTutorialArrows();
			
			CreateArrow("up", new Vector3(GC.currentCustomer.bubbleBonusIcon.transform.position.x, GC.currentCustomer.bubbleBonusIcon.transform.position.y - 100f, 0f));
			
			yield return new WaitForSeconds(1f);
			
			canContinue = true;
			
			break;
		case 31:
		case 33:
		case 34:
			GC.interactionController.canDrag = false;
			
			yield return new WaitForSeconds(0.5f);
			
			StartCoroutine(CoCreateTextBubble(LanguageManager.GetText("tutorial.step." + tutorialStep), new Vector3(0f, this.tutorialBubbleAnchor.transform.position.y - 340f, 0f), 0f));

			yield return new WaitForSeconds(1f);
				
			canContinue = true;
			
			break;
		case 35:
			RemoveAllTutorialArrows();
			
			// Of cards 0 to 3, only flippedCards[0] keeps its collider switched on before dragging
			// resumes.
			GC.flippedCards[1].GetComponent<BoxCollider>().enabled = false;
			GC.flippedCards[2].GetComponent<BoxCollider>().enabled = false;
			GC.flippedCards[3].GetComponent<BoxCollider>().enabled = false;

			canContinue = false;
			
			GC.interactionController.canDrag = true;
			
			break;
		case 36:
			GC.interactionController.canDrag = false;
			
			yield return new WaitForSeconds(0.5f);
			
			StartCoroutine(CoCreateTextBubble(LanguageManager.GetText("tutorial.step." + tutorialStep), new Vector3(0f, this.tutorialBubbleAnchor.transform.position.y - 340f, 0f), 0f));
			
			GC.FlipCardFromDeck(0);
			
			yield return new WaitForSeconds(0.3f);
			
			GC.FlipCardFromDeck(1);
			
			yield return new WaitForSeconds(0.2f);
			
			GC.FlipCardFromDeck(2);
			
			yield return new WaitForSeconds(0.1f);
			
			GC.FlipCardFromDeck(3);
			
			yield return new WaitForSeconds(0.1f);

			yield return new WaitForSeconds(1f);
			
			canContinue = true;
			
			break;
		case 41:
			// Of cards 0 to 3, only flippedCards[2] keeps its collider switched on here.
			GC.flippedCards[0].GetComponent<BoxCollider>().enabled = false;
			GC.flippedCards[1].GetComponent<BoxCollider>().enabled = false;
			GC.flippedCards[3].GetComponent<BoxCollider>().enabled = false;
			 
			canContinue = false;
			
			GC.interactionController.canDrag = true;
			
			break;
		case 42:
			// Switches the collider on for every card in flippedCards.
			foreach (Card c in GC.flippedCards) {
				c.GetComponent<BoxCollider>().enabled = true;
			}
			
			canContinue = false;
			
			GC.interactionController.canDrag = true;
			
			break;
		case 43:
			canContinue = false;
			
			GC.interactionController.canDrag = false;
			
			// Moves the customer out on GC's coroutine, then shows the bubble after 1 second.
			GC.StartCoroutine(GC.currentCustomer.CoMoveOut());
		
			yield return new WaitForSeconds(1f);

			StartCoroutine(CoCreateTextBubble(LanguageManager.GetText("tutorial.step." + tutorialStep), new Vector3(0f, this.tutorialBubbleAnchor.transform.position.y - 340f, 0f), 0f));

			yield return new WaitForSeconds(1f);

			canContinue = true;			
			
			break;
		case 45:
			// Ends the tutorial: clears the customer, saves "normal" as gameMode, restores the
			// hidden UI and restarts the game. No bubble is shown and canContinue stays false.
			GC.currentCustomer = null;
			
			ObscuredPrefs.SetString("gameMode", "normal");
			ObscuredPrefs.Save();
			
			GC.uiController.btnSkipQuest.gameObject.SetActive(true);
			
			this.circleSkullDisplay.SetActive(true);
			this.squareSkullDisplay.SetActive(true);
			this.triangleSkullDisplay.SetActive(true);
			this.xSkullDisplay.SetActive(true);
			
			this.totalScoreDisplay.SetActive(true);
			this.totalScoreDisplayBg.SetActive(true);
			
			GC.Restart();
			
			break;
		case 46:
			canContinue = false;
			
			GC.interactionController.canDrag = false;
			
			GC.uiController.btnSkipQuest.gameObject.SetActive(true);
			
			// Enables quest skipping and refreshes the skip button, then points an arrow at it
			// from 150 units above.
			GC.canSkipQuest = true;
			
			GC.uiController.ToggleSkipButton(GC.canSkipQuest);
			
			CreateArrow("down", new Vector3(GC.uiController.btnSkipQuest.transform.position.x, GC.uiController.btnSkipQuest.transform.position.y + 150f, 0f));
			
			yield return new WaitForSeconds(1f);

			StartCoroutine(CoCreateTextBubble(LanguageManager.GetText("tutorial.step." + tutorialStep), new Vector3(0f, this.tutorialBubbleAnchor.transform.position.y - 340f, 0f), 0f));
			
			yield return new WaitForSeconds(1f);

			canContinue = true;
			
			break;
		// Used for every step number not matched above, with the same bubble timing as the
		// numbered steps.
		default:
			GC.interactionController.canDrag = false;
			
			yield return new WaitForSeconds(0.5f);

			StartCoroutine(CoCreateTextBubble(LanguageManager.GetText("tutorial.step." + tutorialStep), new Vector3(0f, this.tutorialBubbleAnchor.transform.position.y - 340f, 0f), 0f));
			
			yield return new WaitForSeconds(1f);

			canContinue = true;
			
			break;
		}
	}
}
