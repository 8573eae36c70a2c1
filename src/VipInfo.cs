/// <summary>
/// A plain holder of one public int field, VipLevel.
/// </summary>
public class VipInfo
{
    public int VipLevel;
}
