/*
 * Rebuilds a running game from the saved state into the GameController singleton. It first copies
 * score, turns, metrics, customer data, skip flags and the four decks. It then spawns pooled card
 * backs as four staircase stacks and lays each flipped card on top of its stack, or on the empty
 * slot. Next it places the played cards in the play area and rebuilds the current and next
 * customer UI. The order matters: the decks must be copied before the stacks are built, and the
 * stacks must be built before the flipped cards, because those read the top card of each stack.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using PathologicalGames;

public class GameStateCreator : MonoBehaviour{
	
	public void CreateGameState(){
		GameController gc = GameController.Instance;
		// The saved state must be loaded before gameState is read on the next line.
		SaveStateManager.Instance.LoadGameState();
		GameState currentSaveData = SaveStateManager.Instance.gameState;
		//Copy all values from SaveData to the different fields
		gc.totalScore = currentSaveData.gameData.score;
		gc.turnCount = currentSaveData.gameData.turnCount;
		gc.turnScore = currentSaveData.gameData.turnScore;
		gc.uiController.UpdateDeckDisplay();
		// Each list is wrapped in a new List, so later edits by the game do not change the lists
		// held by the save object.
		AchievementManager.Instance.Metrics = new List<string>(currentSaveData.gameData.metrics);
		gc.customerNeeds = new List<string>(currentSaveData.gameData.customerNeeds);
		gc.customerController.currentCustomer = currentSaveData.gameData.currentCustomer;
		gc.customerController.customers = new List<string>(currentSaveData.gameData.customers);
		gc.canSkipQuest = currentSaveData.gameData.canSkipQuest;
		gc.justSkippedQuest = currentSaveData.gameData.skippedQuest;
		gc.createdPotions = new List<PotionData>(currentSaveData.gameData.createdPotions);
		gc.circleDeck = new List<string>(currentSaveData.gameData.circleDeck);
		gc.squareDeck = new List<string>(currentSaveData.gameData.squareDeck);
		gc.triangleDeck = new List<string>(currentSaveData.gameData.triangleDeck);
		gc.xDeck = new List<string>(currentSaveData.gameData.xDeck);
		List<List<Card>> stackReference = CreateCardStacks(gc);
		//Create all the card added to the hand and the card you can flip
		for(int i = 0; i < currentSaveData.gameData.flippedCards.Count; i++){
			// A cardString of "empty" marks a saved slot with no flipped card, and that slot is
			// skipped.
			if(currentSaveData.gameData.flippedCards[i].cardString != "empty"){
				int index = currentSaveData.gameData.flippedCards[i].stackIndex;
				// When the stack still has backs, the face card copies the top back's position,
				// rotation and sorting order before it flips. An empty stack places it on the slot
				// with a new top layer.
				if(stackReference[index].Count > 0){
					Card previousCard = stackReference[index][stackReference[index].Count - 1];
					Card card = PoolManager.Pools["Pool"].Spawn("card").GetComponent<Card>();
					card.Create(currentSaveData.gameData.flippedCards[i].cardString, index);
					card.gameObject.transform.parent = gc.cardsAnchor;
					card.gameObject.transform.localPosition = previousCard.transform.localPosition;
					card.gameObject.transform.localRotation = previousCard.transform.localRotation;
					card.MoveCardToLayer(previousCard.card.SortingOrder);
					card.stackIndex = index;
					gc.flippedCards.Add(card);
					StartCoroutine(card.CoFlipCard());
				}
				else{
					Card card = PoolManager.Pools["Pool"].Spawn("card").GetComponent<Card>();
					card.Create(currentSaveData.gameData.flippedCards[i].cardString, index);
					card.gameObject.transform.parent = gc.cardsAnchor;
					card.gameObject.transform.localPosition = gc.playerCardsSlots[index].transform.localPosition;
					card.gameObject.transform.localRotation = gc.playerCardsSlots[index].transform.localRotation;
					card.MoveCardToLayer(gc.GetNextHighestSortLayer());
					card.stackIndex = index;
					gc.flippedCards.Add(card);
					StartCoroutine(card.CoFlipCard());
				}
			}
		}
		//Create all the cards that were played to the cauldron
		if(currentSaveData.gameData.playedCards.Count > 0){
			for(int i = 0; i < currentSaveData.gameData.playedCards.Count; i++){
				Card card = PoolManager.Pools["Pool"].Spawn("card").GetComponent<Card>();
				card.Create(currentSaveData.gameData.playedCards[i].cardString, currentSaveData.gameData.playedCards[i].stackIndex);
				// The saved value is set after Create, and UpdateValues then runs with that value.
				card.value = currentSaveData.gameData.playedCards[i].value;
				card.UpdateValues();
				card.currentCardPosInPlayArea = currentSaveData.gameData.playedCards[i].currentCardPosInPlayArea;
				card.gameObject.transform.parent = gc.playCardsAnchor;
				card.MoveCardToLayer(gc.GetNextHighestSortLayer());
				card.stackIndex = currentSaveData.gameData.playedCards[i].stackIndex;
				gc.playCards.Add(card);
				card.ShowCard();
			}
		}
		//Position the cards in the play area correctly, with the saved current position
		for(int i = 0; i < gc.playCards.Count; i++){
			// The position table is picked by the count of played cards, then by card index: with
			// three played cards, card i takes x from playCardsPositions[2][i].
			gc.playCards[i].gameObject.transform.localPosition = new Vector3(gc.playCardsPositions[gc.playCards.Count - 1][i], 0f, 0f);
		}
		gc.uiController.UpdateDeckDisplay();
		gc.uiController.UpdateScoreDisplay();
		gc.uiController.UpdateSkullUI();
		gc.firstDealDone = true;
		//Create the customer UI
		gc.activeCustomerLike = currentSaveData.gameData.currentCustomerLike;
		gc.activeCustomerBonus = currentSaveData.gameData.currentCustomerBonus;
		gc.currentCustomer = PoolManager.Pools["Pool"].Spawn("CustomerUI").gameObject.GetComponent<Customer>();
		gc.currentCustomer.Create(currentSaveData.gameData.currentCustomerLike, currentSaveData.gameData.currentCustomerBonus, false, true, true);
		gc.firstCustomer = false;
		// With no queued needs there is no next customer, and skipping is turned off.
		if(gc.customerNeeds.Count == 0){//No active customer needs
			gc.canSkipQuest = false;
			gc.nextCustomer = null;
		}
		else{//Display the next quest in the UI
			// Each queued need holds two parts split on '/', passed to Create in the same like and
			// bonus order as the current customer. An entry without '/' makes question[1] throw.
			string[] question = gc.customerNeeds[0].Split('/');
			gc.nextCustomer = PoolManager.Pools["Pool"].Spawn("CustomerUI").gameObject.GetComponent<Customer>();
			gc.nextCustomer.Create(question[0], question[1], true, false, false);
		}
		// The skip button shows canSkipQuest after it may have been forced off above.
		gc.uiController.ToggleSkipButton(gc.canSkipQuest);
		GameController.Instance.canPause = true;
		// The round-finish check runs last, once all cards and customers are restored.
		gc.CheckIfRoundFinished ();
	}

	// Builds the four face-down stacks from gc's decks and returns them (also used for a new deal).
	public List<List<Card>> CreateCardStacks(GameController gc){
		//Create the cards staircases based on the amout of cards left in the respective deck
		int startPos = 0;//Holds the position offset on the y-axis for the next card
		// Index i is the same in stackReference, decks and playerCardsSlots (0 circle, 1 square, 2
		// triangle, 3 x), and saved stackIndex values point into this order.
		List<List<Card>> stackReference = new List<List<Card>>{gc.playerCardsCircle, gc.playerCardsSquare, gc.playerCardsTriangle, gc.playerCardsX};
		gc.decks = new List<List<string>>{gc.circleDeck, gc.squareDeck, gc.triangleDeck, gc.xDeck};
		for(int i = 0; i < 4; i++){
			// Each stack starts at its own slot, so for any deck the third card (j = 2) sits 12
			// units above the slot.
			startPos = 0;
			for(int j = 0; j < gc.decks[i].Count; j++){
				Card card = PoolManager.Pools["Pool"].Spawn("cardBack").GetComponent<Card>();
				switch(i){
				case 0:
					card.card.SetSprite("cardBackCircle");
					break;
				case 1:
					card.card.SetSprite("cardBackSquare");
					break;
				case 2:
					card.card.SetSprite("cardBackTriangle");
					break;
				case 3:
					card.card.SetSprite("cardBackX");
					break;
				}
				card.gameObject.transform.parent = gc.cardsAnchor;
				card.gameObject.transform.localPosition = new Vector3(gc.playerCardsSlots[i].transform.localPosition.x, gc.playerCardsSlots[i].transform.localPosition.y + (startPos + 25), -1);
				// Every card back takes the next highest sort layer, so later cards in a stack
				// draw above earlier ones.
				card.MoveCardToLayer(gc.GetNextHighestSortLayer());
				// Random.Range with ints excludes the maximum, so each card tilts to a whole angle
				// from -4 to 3 degrees over one second.
				card.gameObject.transform.DOLocalRotate(new Vector3(0,0,Random.Range(-4,4)), 1, RotateMode.Fast).SetEase(Ease.OutQuad);
				card.gameObject.transform.localPosition = new Vector3(gc.playerCardsSlots[i].transform.localPosition.x, gc.playerCardsSlots[i].transform.localPosition.y + startPos, gc.playerCardsSlots[i].transform.localPosition.z);
				startPos += 6;
				stackReference[i].Add(card);
				gc.uiController.UpdateDeckDisplay();
			}
		}
		
		return stackReference;
	}
}
