// Stands in for the analytics SDK: SetUserEvent prints the event.
using System;

public class velnetraTalkingData
{
    private static velnetraTalkingData self = new velnetraTalkingData();
    public static velnetraTalkingData Self
    {
        get { return self; }
    }

    public void SetUserEvent(UserWant want, Player player, object data, string evt)
    {
        Console.WriteLine("[analytics stand-in] " + want + " uid " + (player == null ? 0 : player.Uid) + ": " + evt);
    }
}
