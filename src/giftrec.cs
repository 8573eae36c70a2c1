/// <summary>
/// A plain record of two public string fields, id and num.
/// </summary>
public class giftrec
{
    public string id;
    public string num;
}
