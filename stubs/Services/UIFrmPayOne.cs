// Stands in for the billing frame (quick charge): it shows the offer and always answers unpaid;
// nothing is bought and no coins change.
using System;
using UnityEngine;

public class UIFrmPayOne : UIFrmBase
{
    public void Show(Player player, int currFrom, RoomType room)
    {
        ShowText(string.Format("充值：本房间至少需要{0}金币（未支付）", room.LimitCoin[0].limitMin));
        Console.WriteLine("[billing stand-in] pay offer for uid " + player.Uid + " from " + currFrom + ": unpaid");
    }
}
