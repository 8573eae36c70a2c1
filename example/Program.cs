using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: builds the table scene, runs it at about 30 frames a second until the game asks for
/// another scene or input ends. Typed lines stand in for the mouse:
///   Type.method [N] [text]  calls that method on the Type numbered N (from 0, default 0; shown
///                    objects first, in scene order), as a button's wiring would; with a text, the
///                    method that takes one string gets the rest of the line
///   click N / hover N  NGUI's OnClick / OnHover(true) on my N-th hand tile (1 = leftmost)
///   pick N           NGUI's OnClick on the N-th shown tile of the choice row (1 = leftmost)
///   look             what the screen shows: active labels, each seat's tiles, the choice and ting rows
/// </summary>
public static class Program
{
    static TableScene scene;
    static GameObject hovered;

    public static void Main()
    {
        scene = TableScene.Build();
        ConcurrentQueue<string> input = new ConcurrentQueue<string>();
        bool ended = false;
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) input.Enqueue(line);
            Volatile.Write(ref ended, true);
        });
        reader.IsBackground = true;
        reader.Start();

        const float dt = 1f / 30f;
        Stopwatch clock = Stopwatch.StartNew();
        double next = 0;
        while (Application.loadedLevelName == "" && !(Volatile.Read(ref ended) && input.IsEmpty))
        {
            string line;
            while (input.TryDequeue(out line)) Do(line.Trim());
            Engine.Step(dt);
            next += dt;
            int wait = (int)((next - clock.Elapsed.TotalSeconds) * 1000);
            if (wait > 0) Thread.Sleep(wait);
        }
        if (Application.loadedLevelName != "") Console.WriteLine("-> scene " + Application.loadedLevelName);
        MessageLogic.Close();
    }

    static void Do(string line)
    {
        string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        try
        {
            if (w[0] == "look") Look();
            else if ((w[0] == "click" || w[0] == "hover") && w.Length > 1) Tile(w[0], int.Parse(w[1]));
            else if (w[0] == "pick" && w.Length > 1) Shown("UI/Oper/Select")[int.Parse(w[1]) - 1].gameObject.SendMessage("OnClick");
            else if (w[0].Contains('.')) Call(line, w);
            else Console.WriteLine("? Type.method [N] [text] | click N | hover N | pick N | look");
        }
        catch (Exception e)
        {
            Console.WriteLine("? " + (e.InnerException ?? e).Message);
        }
    }

    static void Call(string line, string[] w)
    {
        string[] p = w[0].Split('.');
        int n = 0;
        int words = w.Length > 1 && int.TryParse(w[1], out n) ? 2 : 1;
        string[] rest = line.Split(new[] { ' ' }, words + 1, StringSplitOptions.RemoveEmptyEntries);
        object[] args = rest.Length > words ? new object[] { rest[words] } : null;
        Type type = typeof(GameRun).Assembly.GetType(p[0]);
        Component c = scene.Find(type)[n];
        type.GetMethod(p[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
            args == null ? Type.EmptyTypes : new[] { typeof(string) }, null).Invoke(c, args);
    }

    static void Tile(string how, int n)
    {
        GameObject tile = scene.Hand(0)[n - 1].gameObject;
        if (hovered != null && hovered != tile) hovered.SendMessage("OnHover", false);
        if (how == "click") tile.SendMessage("OnClick");
        else tile.SendMessage("OnHover", true);
        hovered = tile;
    }

    static void Look()
    {
        foreach (GameObject g in scene.All())
        {
            UILabel l = g.GetComponent<UILabel>();
            if (l != null && l.enabled && g.activeInHierarchy && l.text.Trim() != "")
                Console.WriteLine(TableScene.PathOf(g.transform) + ": " + l.text);
        }
        foreach (string text in Engine.GuiLabels.Where(t => t != "")) Console.WriteLine("GUI: " + text);
        for (int seat = 0; seat < 4; seat++)
        {
            Console.WriteLine("seat " + seat + "  hand " + Tiles(scene.Hand(seat))
                + "  melds " + Tiles(scene.Row<CpgPai>(seat)) + "  discards " + Tiles(scene.Row<DachuPai>(seat))
                + "  flowers " + Tiles(scene.Row<BuhuaPai>(seat)));
        }
        GameObject ad = scene.Obj("Table/Ad");
        if (ad.activeInHierarchy)
        {
            Texture bg = ad.GetComponent<Renderer>().material.mainTexture;
            Console.WriteLine("table background " + bg.width + "x" + bg.height);
        }
        if (scene.Obj("UI/Oper/Select").activeInHierarchy) Console.WriteLine("choice " + Tiles(Shown("UI/Oper/Select")));
        if (scene.Obj("UI/Oper/Ting").activeInHierarchy)
            Console.WriteLine("ting " + string.Join("  ", Shown("UI/Oper/Ting").Select(m => m.PaiVal + " ("
                + scene.Obj("UI/Oper/Ting/num" + m.name.Substring(1)).GetComponent<UILabel>().text + " left)")));
        Majiang jin = scene.Obj("UI/Laizi/Jin").GetComponent<Majiang>();
        Console.WriteLine("wall " + scene.Row<DeskPai>(0).Count(m => m.Visible) + "  jin " + (jin.gameObject.activeInHierarchy ? jin.PaiVal.ToString() : "-"));
    }

    // The shown tiles of a row of the UI, left to right.
    static List<Majiang> Shown(string row)
    {
        return scene.Obj(row).GetComponentsInChildren<Majiang>().OrderBy(m => m.transform.localPosition.x).ToList();
    }

    // Face-down or not yet known tiles show as ##.
    static string Tiles(List<Majiang> row)
    {
        return "[" + string.Join(" ", row.Where(m => m.Visible)
            .Select(m => m.TurnRound || m.PaiVal == 0 ? "##" : m.PaiVal.ToString())) + "]";
    }
}
