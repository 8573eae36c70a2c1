/*
 * Holds one message as a command byte, a sub-command byte and a body, writing values to the body
 * and reading them back in the same order from ReadPos. Ints are little-endian and strings carry
 * their UTF-8 byte count first. GetFrame puts a length and both command bytes in front for
 * sending, and a read past the body throws EndOfStreamException.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// 一条消息：命令号、子命令号和消息体（小端；字符串 = int32 字节数 + UTF-8）
/// </summary>
public class MessageDate
{
    public byte MessageCmd;
    public byte MessageSCmd;
    public int ReadPos;
    List<byte> date = new List<byte>();

    public MessageDate()
    {
    }

    public MessageDate(byte cmd, byte scmd, byte[] frame, int start)
    {
        MessageCmd = cmd;
        MessageSCmd = scmd;
        for (int i = start; i < frame.Length; i++)
        {
            date.Add(frame[i]);
        }
    }

    public void WriteDate(byte val)
    {
        date.Add(val);
    }

    public void WriteDate(int val)
    {
        Put(val, 4);
    }

    public void WriteDate(string val)
    {
        byte[] b = Encoding.UTF8.GetBytes(val);
        Put(b.Length, 4);
        date.AddRange(b);
    }

    public byte ReadByte()
    {
        return (byte)Get(1);
    }

    public int ReadInt32()
    {
        return (int)Get(4);
    }

    public long ReadInt64()
    {
        return Get(8);
    }

    public string ReadString()
    {
        int len = ReadInt32();
        // The decoded length is checked first, so a negative or oversized length throws
        // EndOfStreamException before GetRange runs.
        Need(len);
        string val = Encoding.UTF8.GetString(date.GetRange(ReadPos, len).ToArray());
        ReadPos += len;
        return val;
    }

    public void ReadDate(ref byte[] val)
    {
        for (int i = 0; i < val.Length; i++)
        {
            val[i] = ReadByte();
        }
    }

    /// <summary>
    /// 整帧：int32 长度（命令号 + 子命令号 + 消息体），命令号，子命令号，消息体
    /// </summary>
    public byte[] GetFrame()
    {
        List<byte> frame = new List<byte>();
        // The length counts the two command bytes and the body but not its own four bytes; a
        // 6-byte body gives 8 and a 12-byte frame.
        int len = date.Count + 2;
        for (int i = 0; i < 4; i++)
        {
            frame.Add((byte)(len >> (8 * i)));
        }
        frame.Add(MessageCmd);
        frame.Add(MessageSCmd);
        frame.AddRange(date);
        return frame.ToArray();
    }

    void Put(long val, int n)
    {
        for (int i = 0; i < n; i++)
        {
            date.Add((byte)(val >> (8 * i)));
        }
    }

    long Get(int n)
    {
        Need(n);
        long val = 0;
        for (int i = 0; i < n; i++)
        {
            val |= (long)date[ReadPos + i] << (8 * i);
        }
        ReadPos += n;
        if (n == 4)
        {
            // Casting the four bytes back to int restores the sign, so FF FF FF FF reads as -1,
            // not 4294967295.
            val = (int)val;
        }
        return val;
    }

    //消息体比读的短
    void Need(int n)
    {
        if (n < 0 || ReadPos + n > date.Count)
        {
            throw new EndOfStreamException("message " + MessageCmd + "_" + MessageSCmd + " is too short");
        }
    }
}
