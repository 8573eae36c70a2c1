// Stands in for the game server and the web server: the console around FrameServer.
// dotnet run --project stubs/GameServer -- SCRIPT [--files DIR]
// Ports come from config/game.json ("port", "web"). Waits for the client, plays SCRIPT, then typed lines.
using System;
using System.IO;
using System.Text.Json;
using System.Threading;

static class Program
{
    static void Main(string[] args)
    {
        string script = null;
        string files = Directory.GetCurrentDirectory();
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--files")
            {
                files = args[++i];
            }
            else
            {
                script = args[i];
            }
        }
        JsonElement cfg = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "config", "game.json"))).RootElement;
        FrameServer server = new FrameServer(cfg.GetProperty("port").GetInt32(), new Uri(cfg.GetProperty("web").GetString()).Port, files);
        server.ExpectTimeoutMs = Timeout.Infinite;
        server.Start();
        Console.WriteLine("game server stand-in on 127.0.0.1:" + server.TcpPort + ", web on " + server.HttpPort + ", files from " + files);
        server.WaitClient();
        if (script != null)
        {
            foreach (string line in File.ReadAllLines(script))
            {
                Play(server, line);
            }
        }
        string typed;
        while ((typed = Console.ReadLine()) != null)
        {
            Play(server, typed);
        }
        Thread.Sleep(Timeout.Infinite);
    }

    static void Play(FrameServer server, string line)
    {
        try
        {
            server.Play(line);
        }
        catch (Exception e)
        {
            Console.WriteLine("script: " + e.Message);
        }
    }
}
