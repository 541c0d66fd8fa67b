/*
 * Plain data record for a created potion: its PotionInfo, recipe, main type, name, icon data
 * ("type/type" or "type/empty") and whether the potion book shows it as new.
 */
public class PotionData
{
	public PotionInfo potionInfo;
	public string potionIcon;
	public string recipeType;
	public string potionType;
	public string potionName;
	public bool isNew;
}
