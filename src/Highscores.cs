/*
 * Plain score records: Highscores holds a list of Score entries, and each Score keeps gold, potion
 * score, combined score, potion name, player name and icon data exactly as passed to its
 * constructor.
 */
using System.Collections.Generic;

public class Highscores
{
	public List<Score> scores = new List<Score>();
}

public class Score
{
	public int score;
	public int potionScore;
	public int combinedScore;
	public string potionName;
	public string playername;
	public string potionIconData;

	public Score(int score, int potionScore, int combinedScore, string potionName, string playername, string potionIconData)
	{
		this.score = score;
		this.potionScore = potionScore;
		this.combinedScore = combinedScore;
		this.potionName = potionName;
		this.playername = playername;
		this.potionIconData = potionIconData;
	}
}
