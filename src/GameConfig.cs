using System;
using System.IO;
using LitJson;

/// <summary>
/// 设置文件 config/game.json
/// </summary>
public static class GameConfig
{
    public static JsonData Settings = JsonMapper.ToObject(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "config", "game.json")));
    public static string Host = (string)Settings["host"];
    public static int Port = (int)Settings["port"];
    public static string WebUrl = (string)Settings["web"];
    public static int MyUid = (int)Settings["uid"];
    public static int GameId = (int)Settings["GameId"];
    public static string GameName = (string)Settings["GameName"];
    public static string ImgDataPath = (string)Settings["ImgDataPath"];
    public static string URL_GameAdPic = (string)Settings["URL_GameAdPic"];
    public static SrcItemConfig SrcItemList = new SrcItemConfig(Settings["items"]);
    public static ShopList ShopList = new ShopList(Settings["shop"]);
}
