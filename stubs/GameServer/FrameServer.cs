// Stands in for the game server and the web server. No game rules: it sends the frames a script
// names, records and prints every frame the client sends, serves files and answers web calls with
// plain JSON built from the request.
// Frame: int32 length (cmd + scmd + body), byte cmd, byte scmd, body; little-endian.
// Script lines: send CMD SCMD FIELD... (b:1 byte, i:14 int32, l:5 int64, s:text int32 byte count +
// UTF-8 running to the next field, bytes:1,2,3 raw); expect CMD SCMD; wait SECONDS; # comment.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;

public class FrameServer
{
    public int TcpPort;
    public int HttpPort;
    public int ExpectTimeoutMs = 10000;
    // Client frames as received: [0] = cmd, [1] = scmd, then the body.
    public List<byte[]> Received = new List<byte[]>();

    string filesDir;
    TcpListener listener;
    HttpListener http;
    NetworkStream client;
    int expectFrom;
    object gate = new object();

    // Port 0 = any free port (read TcpPort/HttpPort after Start).
    public FrameServer(int tcpPort, int httpPort, string filesDir)
    {
        TcpPort = tcpPort;
        HttpPort = httpPort;
        this.filesDir = filesDir;
    }

    public void Start()
    {
        listener = new TcpListener(IPAddress.Loopback, TcpPort);
        listener.Start();
        TcpPort = ((IPEndPoint)listener.LocalEndpoint).Port;
        if (HttpPort == 0)
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            HttpPort = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
        }
        http = new HttpListener();
        http.Prefixes.Add("http://127.0.0.1:" + HttpPort + "/");
        http.Start();
        new Thread(AcceptClients) { IsBackground = true }.Start();
        new Thread(AnswerHttp) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        listener.Stop();
        http.Close();
        lock (gate)
        {
            if (client != null)
            {
                client.Close();
            }
        }
    }

    // Blocks until a client is connected.
    public void WaitClient()
    {
        lock (gate)
        {
            while (client == null)
            {
                if (!Monitor.Wait(gate, ExpectTimeoutMs))
                {
                    throw new TimeoutException("no client connected");
                }
            }
        }
    }

    public void Play(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#"))
        {
            return;
        }
        string[] w = line.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
        switch (w[0])
        {
            case "send":
                Send(byte.Parse(w[1]), byte.Parse(w[2]), w.Length > 3 ? w[3] : string.Empty);
                break;
            case "expect":
                Expect(byte.Parse(w[1]), byte.Parse(w[2]));
                break;
            case "wait":
                Thread.Sleep((int)(float.Parse(w[1], CultureInfo.InvariantCulture) * 1000));
                break;
            default:
                throw new ArgumentException("unknown script line: " + line);
        }
    }

    void Send(byte cmd, byte scmd, string fields)
    {
        MemoryStream body = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(body);
        foreach (Match m in Regex.Matches(fields, @"(bytes|b|i|l|s):(.*?)(?= (?:bytes|b|i|l|s):|$)"))
        {
            string val = m.Groups[2].Value;
            switch (m.Groups[1].Value)
            {
                case "b": writer.Write(byte.Parse(val)); break;
                case "i": writer.Write(int.Parse(val)); break;
                case "l": writer.Write(long.Parse(val)); break;
                case "s":
                    byte[] text = Encoding.UTF8.GetBytes(val);
                    writer.Write(text.Length);
                    writer.Write(text);
                    break;
                default:
                    foreach (string b in val.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        writer.Write(byte.Parse(b));
                    }
                    break;
            }
        }
        byte[] data = body.ToArray();
        MemoryStream frame = new MemoryStream();
        writer = new BinaryWriter(frame);
        writer.Write(data.Length + 2);
        writer.Write(cmd);
        writer.Write(scmd);
        writer.Write(data);
        WaitClient();
        lock (gate)
        {
            client.Write(frame.ToArray(), 0, (int)frame.Length);
        }
        Console.WriteLine(">> " + cmd + " " + scmd + " [" + string.Join(",", data) + "]");
    }

    void Expect(byte cmd, byte scmd)
    {
        lock (gate)
        {
            while (true)
            {
                for (int i = expectFrom; i < Received.Count; i++)
                {
                    if (Received[i][0] == cmd && Received[i][1] == scmd)
                    {
                        expectFrom = i + 1;
                        return;
                    }
                }
                if (!Monitor.Wait(gate, ExpectTimeoutMs))
                {
                    throw new TimeoutException("client did not send " + cmd + " " + scmd);
                }
            }
        }
    }

    void AcceptClients()
    {
        try
        {
            while (true)
            {
                NetworkStream stream = listener.AcceptTcpClient().GetStream();
                Console.WriteLine("client connected");
                lock (gate)
                {
                    client = stream;
                    Monitor.PulseAll(gate);
                }
                new Thread(ReadFrames) { IsBackground = true }.Start(stream);
            }
        }
        catch (Exception)
        {
            // stopped
        }
    }

    void ReadFrames(object arg)
    {
        BinaryReader reader = new BinaryReader((Stream)arg);
        try
        {
            while (true)
            {
                int len = reader.ReadInt32();
                byte[] frame = reader.ReadBytes(len);
                if (frame.Length < len || len < 2)
                {
                    break;
                }
                Console.WriteLine("<< " + frame[0] + " " + frame[1] + " [" + string.Join(",", new ArraySegment<byte>(frame, 2, len - 2)) + "]");
                lock (gate)
                {
                    Received.Add(frame);
                    Monitor.PulseAll(gate);
                }
            }
        }
        catch (Exception)
        {
            // connection closed
        }
        Console.WriteLine("client closed");
    }

    void AnswerHttp()
    {
        try
        {
            while (true)
            {
                Answer(http.GetContext());
            }
        }
        catch (Exception)
        {
            // stopped
        }
    }

    void Answer(HttpListenerContext ctx)
    {
        string path = ctx.Request.Url.AbsolutePath;
        Console.WriteLine("http " + ctx.Request.HttpMethod + " " + ctx.Request.Url.PathAndQuery);
        byte[] body = new byte[0];
        if (path.StartsWith("/files/") || path.StartsWith("/ad/"))
        {
            string file = Path.Combine(filesDir, Uri.UnescapeDataString(path.Substring(1)));
            if (File.Exists(file))
            {
                body = File.ReadAllBytes(file);
            }
            else
            {
                ctx.Response.StatusCode = 404;
            }
        }
        else
        {
            Dictionary<string, string> json = new Dictionary<string, string>();
            json["result"] = "0";
            json["msg"] = "ok";
            json["arr0"] = ctx.Request.QueryString["oper"] ?? string.Empty;
            foreach (string key in ctx.Request.QueryString.AllKeys)
            {
                if (key != null && !json.ContainsKey(key))
                {
                    json[key] = ctx.Request.QueryString[key];
                }
            }
            body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(json));
            ctx.Response.ContentType = "application/json; charset=utf-8";
        }
        ctx.Response.OutputStream.Write(body, 0, body.Length);
        ctx.Response.Close();
    }
}
