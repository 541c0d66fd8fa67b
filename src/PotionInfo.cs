/*
 * Plain data record for a potion, its cards, name and score.
 */
using System.Collections.Generic;

public class PotionInfo
{
    public List<CardInfo> cardInfos = new List<CardInfo>();

    public string customerNeed;
    public string customerLike;
    public string potionName;
    public int potionScore;
}
