/*
 * Holds the one shared server stream and writes whole frames to it; sending with no connection
 * does nothing.
 */
using System.IO;
using System.Net.Sockets;

/// <summary>
/// 与游戏服务器的唯一连接：写消息头，发送整帧
/// </summary>
public static class MessageManage
{
    //MessageLogic.Connect 打开，MessageLogic.Close 关闭；null = 未连接
    public static NetworkStream Stream;

    public static void InitMessageHead(MessageDate msg, byte cmd, byte scmd)
    {
        msg.MessageCmd = cmd;
        msg.MessageSCmd = scmd;
    }

    public static void SendMessage(MessageDate msg)
    {
        // The field is read once, so the check and the write use the same stream.
        NetworkStream stream = Stream;
        if (stream == null)
        {
            return;
        }
        byte[] frame = msg.GetFrame();
        try
        {
            stream.Write(frame, 0, frame.Length);
        }
        catch (IOException)
        {
            //服务器已断开：这帧丢掉，读线程会通知 Pump 关闭连接
        }
    }
}
