/*
 * A chat frame that is fetched through UIManage.GetFrm. NoChat only records the mute state and the
 * Player who set it.
 */
using UnityEngine;

public class UIFrmGameChat : UIFrmBase
{
    public static UIFrmGameChat Self
    {
        get { return UIManage.Self.GetFrm<UIFrmGameChat>(); }
    }

    /// <summary>
    /// 禁言状态：1 禁言，0 可以说话
    /// </summary>
    private int chatState = 0;
    private Player chatBy = null;

    public void NoChat(int state, Player by)
    {
        chatState = state;
        chatBy = by;
    }
}
