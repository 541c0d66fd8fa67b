/*
 * Turns finger gestures into card moves. A tap can skip a running potion animation. A drag picks
 * up a card, makes it follow the finger and slides the play-area cards apart to open a gap under
 * it. On release the card goes to the game controller's drop routine or tweens back to where it
 * was picked up. The canDrag, dragging and needToResetDrag flags gate each drag phase, and the
 * game controller's playCards list, playCardsPositions table and newCardPosInPlayCards index are
 * shared state read and written here.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using DG.Tweening;

public class InteractionController : MonoBehaviour 
{
	public GameController GC;

	/// <summary>
	/// True only between a drag start on a card and its release; the Updated and Ended phases do
	/// nothing without it.
	/// </summary>
	private bool dragging;
	public bool canDrag;
	/// <summary>
	/// Set while the finger is over the drop area, so that leaving it triggers one re-layout of the
	/// play cards rather than one per frame.
	/// </summary>
	private bool canResetCardPos;
	
	private GameObject dragObj;
	public GameObject gameCamera;

	/// <summary>
	/// World offset between the card and the finger at pickup, added back on each update so the
	/// card keeps the spot where it was grabbed instead of jumping its centre under the finger.
	/// </summary>
	private Vector3 offSet;

	/// <summary>
	/// Local position at pickup, used to tween the card back if it is released away from the drop
	/// area.
	/// </summary>
	private float cardOrgX;
	private float cardOrgY;

	/// <summary>
	/// Blocks new drags after a gesture arrived while dragging was not allowed; it clears only when
	/// such a gesture ends while interactionPhaseActive is false.
	/// </summary>
	private bool needToResetDrag;
	private bool interactionPhaseActive;

	private float lastMousePosX;
	private float lastMousePosY;

	private float mouseStartX;

	private Vector2 dir;
	
	private FingerGestures.SwipeDirection swipeDir;

	public GameObject dropArea;
	public bool tutorialBlock;

	// Utility functions
	private Card GetCardFromGameObject(GameObject obj)
	{
		return obj.GetComponent<Card>();
	}

	/// <summary>
	/// Tweens a released card back to its saved local position with z set to 0. It plays the drop
	/// sound when the 0.2 s tween ends, then 0.1 s later allows dragging again and clears
	/// interactionPhaseActive.
	/// </summary>
	IEnumerator CoResetCardPos(GameObject card, float cardX, float cardY) {

		canDrag = false;

		GetCardFromGameObject(card).ToggleDragShadow(false);

		card.transform.DOLocalMove(new Vector3(cardX, cardY, 0f), 0.2f).SetEase(Ease.InOutSine);

		yield return new WaitForSeconds(0.2f);
		AudioController.Play("dropCard");

		yield return new WaitForSeconds(0.1f);
		canDrag = true;
		interactionPhaseActive = false;
	}

	/// <summary>
	/// Slides every play card back to the layout for the current card count and resets the insert
	/// index to the end of the row.
	/// </summary>
	IEnumerator CoResetAllCardPosInPlayArea()
	{
		GC.newCardPosInPlayCards = GC.playCards.Count;

		if (GC.playCards.Count > 0)
            AudioController.Play("moveCards");
        
        foreach (Card card in GC.playCards)
        {
            card.HasMovedLeft = false;
            card.HasMovedRight = false;
            for (int i = 0; i < GC.playCards.Count; i++)
            {
                // Killing the running tween first keeps a half-finished slide from fighting the
                // new one.
                HOTween.Kill(GC.playCards[i].gameObject.transform);
                // Row Count - 1 of playCardsPositions gives the x of each of Count cards; y is
                // kept and z set to 0.
                HOTween.To(GC.playCards[i].gameObject.transform, 0.3F, "localPosition", new Vector3(GC.playCardsPositions[GC.playCards.Count - 1][i], GC.playCards[i].gameObject.transform.localPosition.y, 0), false, EaseType.EaseInOutSine, 0);
            }
        }
        yield return null;
	}
	
	/// <summary>
	/// Stores, as the insert index for the dragged card, the number of play cards whose world x is
	/// not greater than pos. Example: cards at x -2, 0 and 2 with pos 1 give 3 - 1 = 2, a slot
	/// between the second and third card.
	/// </summary>
	void CheckNewCardPos(float pos)
	{
		GC.newCardPosInPlayCards = GC.playCards.Count;
		
		foreach (Card card in GC.playCards) 
		{
			if (pos < card.gameObject.transform.position.x)
				GC.newCardPosInPlayCards -= 1;
		}
	}

	/// <summary>
	/// Skips the potion animation only while it is still running and skipping is allowed;
	/// canSkipAnimation is cleared first, so a second tap does nothing.
	/// </summary>
	private void OnTap(TapGesture gesture)
	{
		if (GC.potionAnimationDone == false && GC.canSkipAnimation)
		{
			GC.canSkipAnimation = false;
			GC.StopCoroutine(GC.potionAnimationCoRoutine);
			GC.SkipPotionAnimation();
		}
	}

	private void OnDrag( DragGesture gesture )
	{
		if (canDrag && !needToResetDrag && !tutorialBlock)
        {
            if (gesture.Phase == ContinuousGesturePhase.Started)
            {
                dragObj = gesture.Selection;
                if (dragObj != null && dragObj.tag == "card")
                {
					GC.uiController.TogglePause(false);

                    dragging = true;

                    GetCardFromGameObject(dragObj).ToggleDragShadow(true);
                    // Puts the card on the next highest sort layer so it draws above everything
                    // while dragged.
                    GetCardFromGameObject(dragObj).MoveCardToLayer(GC.GetNextHighestSortLayer());

                    cardOrgX = dragObj.transform.localPosition.x;
                    cardOrgY = dragObj.transform.localPosition.y;

                    offSet = dragObj.transform.position - gameCamera.GetComponent<Camera>().ScreenToWorldPoint(gesture.Position);
                    
					// Local z goes to 3 for the drag; the return tween and the play-area tweens
					// set z back to 0.
					dragObj.transform.localPosition = new Vector3(dragObj.transform.localPosition.x, dragObj.transform.localPosition.y, 3f);
					AudioController.Play("takeCard");
                }
            }
            else if (gesture.Phase == ContinuousGesturePhase.Updated)
            {
                if (dragging)
                {
                    Vector3 mousePos = gameCamera.GetComponent<Camera>().ScreenToWorldPoint(gesture.Position);
                    mousePos += offSet;
                    
                    // Eases toward the target instead of snapping. At 60 frames per second, 17 *
                    // deltaTime moves the card about 28 percent of the remaining distance each
                    // frame, and z is kept.
                    dragObj.transform.position = Vector3.Lerp(dragObj.transform.position, new Vector3(mousePos.x, mousePos.y, dragObj.transform.position.z), 17 * Time.deltaTime);
                    
                    //Move cards if item is being dragged over them in players play area
                    if (gesture.Selection != null && gesture.Selection == dropArea) 
                    {
                        canResetCardPos = true;
                        if (GC.playCards.Count > 0)
                        {	
                            for (int i = 0; i < GC.playCards.Count; i++)
                            {
                                // Cards right of the finger move one slot right in the layout for
                                // Count + 1 cards, opening a gap. Example: with 3 cards and the
                                // finger left of card 1, card 1 goes to slot 2 of the 4-card row.
                                // HasMovedRight stops the tween from restarting each frame.
                                if (mousePos.x < GC.playCards[i].gameObject.transform.position.x)	//Player Dragging to the left off dragged card
                                {
                                    if (GC.playCards[i].HasMovedRight == false) {
                                        if (!AudioController.IsPlaying("moveCards"))
                                            AudioController.Play("moveCards");
                                        
                                        GC.playCards[i].HasMovedRight = true;
                                        GC.playCards[i].HasMovedLeft = false;
                                        CheckNewCardPos(mousePos.x);
                                        
                                        HOTween.To(GC.playCards[i].gameObject.transform, 0.3F, "localPosition", new Vector3(GC.playCardsPositions[GC.playCards.Count][i + 1], GC.playCards[i].gameObject.transform.localPosition.y, 0), false, EaseType.EaseOutQuad, 0);
                                    } 
                                }
                                else if (mousePos.x > GC.playCards[i].gameObject.transform.position.x)	//Player Dragging to the Right off dragged card
                                {
                                    // Cards left of the finger keep their own index in the Count +
                                    // 1 layout, and HasMovedLeft likewise limits this to one tween
                                    // per crossing.
                                    if (GC.playCards[i].HasMovedLeft == false) 
                                    {
                                        GC.playCards[i].HasMovedLeft = true;
                                        GC.playCards[i].HasMovedRight = false;
                                        CheckNewCardPos(mousePos.x);
                                        
                                        HOTween.To(GC.playCards[i].gameObject.transform, 0.3F, "localPosition", new Vector3(GC.playCardsPositions[GC.playCards.Count][i], GC.playCards[i].gameObject.transform.localPosition.y, 0), false, EaseType.EaseOutQuad, 0);
                                        
                                        if (!AudioController.IsPlaying("moveCards"))
                                            AudioController.Play("moveCards");
                                    } 
                                }
                            }
                        }
                    }
                    else if(canResetCardPos)
                    {
                        // The finger has left the drop area after being over it, so the normal
                        // layout is restored once.
                        canResetCardPos = false;
                        StartCoroutine(CoResetAllCardPosInPlayArea());
                    }
                }
            }
            else if(gesture.Phase == ContinuousGesturePhase.Ended)
            {
                if (dragging)
                {
					GC.uiController.TogglePause(true);
                    
                    // Over the drop area the card passes to the game controller; anywhere else it
                    // returns to its pickup spot. Dragging stays off until something sets canDrag
                    // again.
                    if(gesture.Selection == dropArea)
                    {
                        StartCoroutine(GC.CoMoveCardToDropArea(dragObj));
                        canDrag = false;
                        dragging = false;
                    }
                    else
                    {
                        StartCoroutine(CoResetCardPos(dragObj, cardOrgX, cardOrgY));
                        canDrag = false;
                        dragging = false;
                    }
                }
            }
        }
        else
        {
            // This branch runs for any gesture while dragging is blocked. A gesture during an
            // active interaction phase blocks later drags until a gesture ends with the phase
            // inactive.
            if(interactionPhaseActive)
                needToResetDrag = true;
            
            if(gesture.Phase == ContinuousGesturePhase.Ended && !interactionPhaseActive)
                needToResetDrag = false;
        }
	}
}
