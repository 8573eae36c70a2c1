/*
 * Every instance adds itself to the static friend list when constructed, and FindFriend returns
 * the first one whose uid matches, or null.
 */
using System.Collections.Generic;

/// <summary>
/// 我的好友，新建的好友加入列表
/// </summary>
public class MyFriendStore
{
    public static List<MyFriendStore> myfriendlist = new List<MyFriendStore>();

    public string nick;
    public string uid;
    public int isFriend;

    public MyFriendStore(int type)
    {
        myfriendlist.Add(this);
    }

    public static MyFriendStore FindFriend(string uid)
    {
        return myfriendlist.Find(one => one.uid == uid);
    }
}
