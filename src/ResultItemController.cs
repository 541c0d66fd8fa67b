/*
 * One line of a highscore table: rank, gold, the best potion's score, a name and the potion's
 * icon. The icon data is "type/type" or "type/empty"; the second icon hides for "empty".
 */
using UnityEngine;

public class ResultItemController : MonoBehaviour
{
	public tk2dSprite bg;
	public tk2dTextMesh rankText;
	public tk2dTextMesh scoreText;
	public tk2dTextMesh potionScoreText;
	public tk2dTextMesh potionText;
	public tk2dSprite goldIcon;
	public tk2dSprite potionIcon;
	public tk2dSprite potionIconSec;

	public void MoveToLayer(int layer)
	{
		bg.SortingOrder = layer;
		goldIcon.SortingOrder = layer + 1;
		potionIcon.SortingOrder = layer + 1;
		potionIconSec.SortingOrder = layer + 2;
		rankText.SortingOrder = layer + 1;
		scoreText.SortingOrder = layer + 1;
		potionScoreText.SortingOrder = layer + 1;
		potionText.SortingOrder = layer + 1;
	}

	public void Display(int rank, int score, int potionScore, string name, string potionIconData)
	{
		// Rank 0 is the player's own result line, which shows no rank.
		rankText.SetText(rank > 0 ? rank + "." : string.Empty);
		scoreText.SetText(score.ToString());
		potionScoreText.SetText(potionScore.ToString());
		potionText.SetTextWithMaxLines(name, 1);

		string[] icons = potionIconData.Split('/');
		potionIcon.SetSprite(icons[0]);
		potionIconSec.gameObject.SetActive(icons.Length > 1 && icons[1] != "empty");
		if (potionIconSec.gameObject.activeSelf)
			potionIconSec.SetSprite(icons[1]);
	}
}
