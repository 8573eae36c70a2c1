/// <summary>
/// 网站回复：result "0" 成功，arr0 为操作
/// </summary>
public class BaseJsonObj
{
    public string result;
    public string msg;
    public string arr0;
}
