/*
 * Builds the room list from the rooms settings array when the class is first used and keeps the
 * room the server last confirmed. Rooms are found by index, and the entry check compares a
 * player's first balance with a room's first minimum.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 房间表（config/game.json 的 rooms）和当前房间（服务器 2_11）
/// </summary>
public static class Room
{
    public static CurrRoomInfo currRoomInfo = new CurrRoomInfo();
    public static List<RoomType> RoomList = Load(GameConfig.Settings["rooms"]);

    static List<RoomType> Load(JsonData rooms)
    {
        List<RoomType> list = new List<RoomType>();
        for (int i = 0; i < rooms.Count; i++)
        {
            RoomType room = new RoomType();
            room.RoomIndex = (int)rooms[i]["index"];
            room.RoomState = (int)rooms[i]["state"];
            JsonData limits = rooms[i]["limitMin"];
            room.LimitCoin = new CoinLimit[limits.Count];
            for (int j = 0; j < limits.Count; j++)
            {
                room.LimitCoin[j] = new CoinLimit();
                room.LimitCoin[j].limitMin = (long)limits[j];
            }
            list.Add(room);
        }
        return list;
    }

    public static RoomType GetRoomTypeByRoomIndex(int roomIndex)
    {
        // Null when no room has that index.
        return RoomList.Find(r => r.RoomIndex == roomIndex);
    }

    public static bool checkCanEnterRoom(Player player, RoomType room, bool tips)
    {
        // For example, with a first limit of 1000, m_Coin0 999 gives false and 1000 gives true.
        return player.m_Coin0 >= room.LimitCoin[0].limitMin;
    }
}
