/// <summary>
/// An enum of three item codes: CANDLE 4, KULOU 5, ROSE 6.
/// </summary>
public enum U_ITEM
{
    CANDLE = 4,
    KULOU = 5,
    ROSE = 6,
}
