/*
 * Runs the in-game heads-up display. It fits the layout to the screen height, wires the pause and
 * skip-quest buttons, and redraws deck counts, skull markers and scores from GameController state.
 * It keeps no copy of those numbers, so other code calls the Update methods after each change.
 * Pause spawns the pause menu from the pool. SkipQuest re-queues the current customer's need
 * before creating the next customer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using PathologicalGames;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using CodeStage.AntiCheat.ObscuredTypes;
public class UIController : MonoBehaviour
{
	public Transform shopBg;
	public Transform WL;
	public Transform WR;
	public tk2dUIItem pauseButton;
	public GameObject rope;
	
	public GameController GC;	

	public List<tk2dSprite> deckCircleSkulls;	
	public List<tk2dSprite> deckSquareSkulls;	
	public List<tk2dSprite> deckTriangleSkulls;	
	public List<tk2dSprite> deckXSkulls;	
	
	public tk2dTextMesh turnScoreText;
	public tk2dSprite turnScoreUI;
	public tk2dTextMesh totalScoreText;		
	public tk2dTextMesh highScoreText;	
	
	public tk2dTextMesh circleDeckText;
	public tk2dTextMesh suqareDeckText;
	public tk2dTextMesh triangleDeckText;
	public tk2dTextMesh xDeckText;

	public tk2dUIItem btnSkipQuest;
	public tk2dTextMesh btnSkipText;
	public tk2dSprite btnSkipQuestSprite;

	/// <summary>
	/// Heights are compared exactly, so any other height keeps the scene's default layout. The skip
	/// button starts hidden at scale 0, nudged 10 units down, and GC.skipButtonVisible is cleared
	/// to match.
	/// </summary>
	private void Awake()
	{
		if(UIUtility.GetScreenHeight() == 2272)
		{						
			GameController.Instance.playfieldAnchor.localPosition = new Vector3(0, -345, 0);						
		}
		else if(UIUtility.GetScreenHeight() == 1024 || UIUtility.GetScreenHeight() == 2048)
		{									
			GameController.Instance.playfieldAnchor.localPosition = new Vector3(0, -130, 0);
			rope.transform.localPosition = new Vector3(-486, -176, 0);
		}
		else if(UIUtility.GetScreenHeight() == 1920)				
		{
			shopBg.localPosition = new Vector3(0, 140, 0);
			rope.gameObject.SetActive(false);
		}

		// tk2dUIItem calls these methods by their message names, so renaming Pause or SkipQuest
		// breaks the buttons.
		pauseButton.sendMessageTarget = gameObject;
		pauseButton.SendMessageOnClickMethodName = "Pause";
		
		btnSkipQuest.sendMessageTarget = gameObject;
		btnSkipQuest.SendMessageOnClickMethodName = "SkipQuest";
		btnSkipQuestSprite.transform.localPosition = new Vector3(btnSkipQuestSprite.transform.localPosition.x, btnSkipQuestSprite.transform.localPosition.y - 10, 0);
		btnSkipQuestSprite.transform.localScale = Vector3.zero;
		GC.skipButtonVisible = false;
	}

	/// <summary>
	/// Opening tweens WL to x = -800 and WR to x = 800. Closing brings them to x = 20 and x = -20.
	/// </summary>
	public void ToggleWindow(bool open)
	{
		if(open)
		{
			HOTween.To(WL.transform, 1, "localPosition", new Vector3(-800, 0, 0), false, EaseType.EaseOutSine, 0);
			HOTween.To(WR.transform, 1, "localPosition", new Vector3(800, 0, 0), false, EaseType.EaseOutSine, 0);
		}
		else
		{
			HOTween.To(WL.transform, 1, "localPosition", new Vector3(20, 0, 0), false, EaseType.EaseInSine, 0);			
			HOTween.To(WR.transform, 1, "localPosition", new Vector3(-20, 0, 0), false, EaseType.EaseInSine, 0);			
		}
	}

	public void Pause()
	{
		if(GameController.Instance.canPause)
		{
			// The spawned menu is renamed "PauseMenu" so AndroidBackButtonController can find it
			// by name. It starts 3000 units up under scalerAnchor before Display is called.
			PauseMenuController pauseMenu = PoolManager.Pools["Pool"].Spawn("PauseMenu").GetComponent<PauseMenuController>();				
			pauseMenu.transform.parent = GameController.Instance.scalerAnchor;
			pauseMenu.transform.localPosition = new Vector3(0,3000,0);
			pauseMenu.name = "PauseMenu";
			pauseMenu.Display();
		}		
	}	

	/// <summary>
	/// Returns 1 if any flipped card came from this stack, otherwise 0; several flipped cards from
	/// one stack still count as 1.
	/// </summary>
	private int CheckFlippedCard(int stackIndex)
	{
		int amount = 0;
		foreach(Card card in GC.flippedCards)
		{		
			if(card.stackIndex == stackIndex)
				amount = 1;
		}
		return amount;
	}

	/// <summary>
	/// Each label shows the cards left in its deck plus one when a card from that stack is flipped.
	/// Stack indexes 0 to 3 are circle, square, triangle and X.
	/// </summary>
	public void UpdateDeckDisplay()
	{		
		//CircleDeck
		int circleCards = GC.playerCardsCircle.Count + CheckFlippedCard(0);
		if(circleCards < 0)
			circleCards = 0;

		circleDeckText.text = circleCards.ToString();
		circleDeckText.Commit();		
		//SquareDeck
		int squareCards = GC.playerCardsSquare.Count + CheckFlippedCard(1);
		if(squareCards < 0)
			squareCards = 0;

		suqareDeckText.text = squareCards.ToString();
		suqareDeckText.Commit();		
		//TriangleDeck
		int triangleCards = GC.playerCardsTriangle.Count + CheckFlippedCard(2);
		if(triangleCards < 0)
			triangleCards = 0;

		triangleDeckText.text = triangleCards.ToString();
		triangleDeckText.Commit();		
		//XDeck
		int xCards = GC.playerCardsX.Count + CheckFlippedCard(3);
		if(xCards < 0)
			xCards = 0;
		
		xDeckText.text = xCards.ToString();
		xDeckText.Commit();				
	}

	/// <summary>
	/// For each of the four decks, counts the cards whose type is "skull". It colours that many of
	/// the first three markers dark, up to three, and the rest faded. Each sprite list needs at
	/// least three entries.
	/// </summary>
	public void UpdateSkullUI()
	{
		List<List<tk2dSprite>> sprites = new List<List<tk2dSprite>>{deckCircleSkulls, deckSquareSkulls, deckTriangleSkulls, deckXSkulls};		
		
		List<int> skulls = new List<int>();
		
		Color32 skullInDeckColor = new Color32(36,2,9,255);
		Color32 skullGoneColor = new Color32(178,62,87,255);

		for(int i = 0; i < 4; i++)
		{
			//reset			
			skulls = new List<int>{0,0,0};
			//count skulls
			int amount = 0;
			foreach(string card in GameController.Instance.decks[i])
			{
				// The type is the text before the first '/' in the part before '#', so "skull/2#a"
				// gives "skull".
				string[] front = card.Split('#');
				string[] items = front[0].Split('/');
            	string item = items[0];
				if(item == "skull")
					amount++;
			}

			if(amount >= 1)
				skulls[0] = 1;

			if(amount >= 2)
				skulls[1] = 1;

			if(amount >= 3)
				skulls[2] = 1;
			//set uis
			for(int j = 0; j < skulls.Count; j++)
			{				
				if(skulls[j] == 1)
					sprites[i][j].color = skullInDeckColor;
				else
					sprites[i][j].color = skullGoneColor;
			}
		}
	}
	/// <summary>
	/// The turn score picks one of seven badge sprites, for scores of up to 0, up to 1, 2–3, 4–6,
	/// 7–10, 11–15 and above 15. A score of 5 picks scoreUi3. The badge shakes only when the sprite
	/// actually changes.
	/// </summary>
	public void UpdateScoreDisplay()
	{
		Color32 black = new Color32(0,0,0,255);
		
		turnScoreText.text = GC.turnScore.ToString();
		turnScoreText.Commit();

		if(GC.turnScore <= 0)
		{
			turnScoreText.color = black;

			if(turnScoreUI.CurrentSprite.name != "scoreUi0")
				StartCoroutine(CoShakeScoreUI());
			turnScoreUI.SetSprite("scoreUi0");
		}
		else
		{
			turnScoreText.color = black;

			if(GC.turnScore <= 1)			
			{
				if(turnScoreUI.CurrentSprite.name != "scoreUi1")
					StartCoroutine(CoShakeScoreUI());
				turnScoreUI.SetSprite("scoreUi1");
			}
			else if(GC.turnScore > 1 && GC.turnScore <= 3)
			{
				if(turnScoreUI.CurrentSprite.name != "scoreUi2")
					StartCoroutine(CoShakeScoreUI());
				turnScoreUI.SetSprite("scoreUi2");
			}
			else if(GC.turnScore > 3 && GC.turnScore <= 6)
			{
				if(turnScoreUI.CurrentSprite.name != "scoreUi3")
					StartCoroutine(CoShakeScoreUI());
				turnScoreUI.SetSprite("scoreUi3");
			}			
			else if(GC.turnScore > 6 && GC.turnScore <= 10)
			{
				if(turnScoreUI.CurrentSprite.name != "scoreUi4")
					StartCoroutine(CoShakeScoreUI());
				turnScoreUI.SetSprite("scoreUi4");
			}
			else if(GC.turnScore > 10 && GC.turnScore <= 15)
			{
				if(turnScoreUI.CurrentSprite.name != "scoreUi5")
					StartCoroutine(CoShakeScoreUI());
				turnScoreUI.SetSprite("scoreUi5");
			}
			else if(GC.turnScore > 15)
			{
				if(turnScoreUI.CurrentSprite.name != "scoreUi6")
					StartCoroutine(CoShakeScoreUI());
				turnScoreUI.SetSprite("scoreUi6");
			}

		}

		totalScoreText.text = GC.totalScore.ToString();
		totalScoreText.Commit();				

		// The high score comes from prefs, not from GC, so it shows the last saved value.
		highScoreText.text = ObscuredPrefs.GetInt("highscore").ToString();
		highScoreText.Commit();

	}

	/// <summary>
	/// Squeezes the badge to 0.9 in 0.1 s, then springs it back to full size over 1 s with an
	/// elastic ease.
	/// </summary>
	private IEnumerator CoShakeScoreUI()
	{
		turnScoreUI.transform.DOScale(new Vector3(0.9f,0.9f,0.9f), 0.1f).SetEase(Ease.OutQuad);
		yield return new WaitForSeconds(0.1f);
		turnScoreUI.transform.DOScale(Vector3.one, 1f).SetEase(Ease.OutElastic);
	}

	public void ToggleSkipButton(bool isVisible)
	{
		if(isVisible)		
			HOTween.To(btnSkipQuestSprite.transform, 0.3f, "localScale", Vector3.one, false, EaseType.EaseOutBack, 0);
		else		
			HOTween.To(btnSkipQuestSprite.transform, 0.3f, "localScale", Vector3.zero, false, EaseType.EaseInBack, 0);
	}

	/// <summary>
	/// Runs only while GC.canSkipQuest is true and the game mode is not "tutorial". The current
	/// need is re-added as "like/bonus", and the customer entry at currentCustomer − 2 is appended
	/// again, so currentCustomer must be at least 2. The final toggle hides the button because
	/// canSkipQuest is now false.
	/// </summary>
	public void SkipQuest()
	{
		if(GC.canSkipQuest && ObscuredPrefs.GetString("gameMode") != "tutorial")
		{
			TogglePause(false);
			GC.canSkipQuest = false;						
			AudioController.Play("skip");
			GC.justSkippedQuest = 1;
			GC.customerNeeds.Add(GC.activeCustomerLike + "/" + GC.activeCustomerBonus);							
			GC.customerController.customers.Add(GC.customerController.customers[GC.customerController.currentCustomer - 2]);			
			GC.customerController.CreateNextCustomer();
			//isVisible
			ToggleSkipButton(GC.canSkipQuest);
		}
	}

	/// <summary>
	/// Enables or disables the pause button's collider, and taps are ignored while it is disabled.
	/// </summary>
	public void TogglePause(bool active)
	{		
		pauseButton.GetComponent<BoxCollider>().enabled = active;
	}
}
