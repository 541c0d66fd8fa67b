/*
 * Draws a sliced background with its text one sorting order above.
 */
using UnityEngine;

public class AchievementUIController : MonoBehaviour {
	public tk2dSlicedSprite bg;
	public tk2dTextMesh text;

	public void MoveToLayer(int layer) {
		bg.SortingOrder = layer;
		text.SortingOrder = layer + 1;
	}
}
