/*
 * Sets the sorting order of this GameObject's Renderer; LoadManager uses it to put the overlay
 * particles above the overlay's sprites.
 */
using UnityEngine;

public class SortingLayerExposed : MonoBehaviour
{
	public void UpdateOrder(int order)
	{
		GetComponent<Renderer>().sortingOrder = order;
	}
}
