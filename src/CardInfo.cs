/// <summary>
/// Plain card record holding a type, a label type, two symbols and a value, all assigned by its
/// constructor.
/// </summary>
public class CardInfo
{
    public string cardType;
    public string cardLabelType;
    public string symbol0;
    public string symbol1;
    public int value;

    public CardInfo(string cT, string cLT, string s0, string s1, int v)
    {
        cardType = cT;
        cardLabelType = cLT;
        symbol0 = s0;
        symbol1 = s1;
        value = v;
    }
}
