/// <summary>
/// Tags a sub item as either a Clip or an Item.
/// </summary>
public enum AudioSubItemType
{
    Clip,
    Item
}
