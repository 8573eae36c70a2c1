/// <summary>
/// Holds the single int constant Tips, which equals 2.
/// </summary>
public static class UIType
{
    public const int Tips = 2;
}
