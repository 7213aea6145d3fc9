// Stand-in host: does the Unity engine's part of the program. It builds the scenes (Scenes.cs),
// runs the frame loop and delivers a player's input, read as commands from standard input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static class Program
{
    const float FrameTime = 1f / 30f;

    /// <summary>
    /// Where the commands print; tests that run the host in their own process point it elsewhere.
    /// </summary>
    public static TextWriter Out = Console.Out;

    public static void Main()
    {
        Console.InputEncoding = Encoding.UTF8;
        Console.OutputEncoding = Encoding.UTF8;
        Out = Console.Out;
        Start();
        string line;
        while ((line = Console.ReadLine()) != null && Command(line))
        {
            Out.Flush();
        }
        Engine.Quit();
    }

    public static void Start()
    {
        Scenes.Install();
        SceneManager.LoadScene("Loading");
    }

    /// <summary>
    /// Runs one command line; false once it is "quit".
    /// </summary>
    public static bool Command(string line)
    {
        int hash = line.IndexOf('#');
        string[] args = (hash >= 0 ? line.Substring(0, hash) : line).Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (args.Length == 0) return true;
        if (args[0] == "quit") return false;
        try
        {
            Run(args);
        }
        catch (Exception e)
        {
            Out.WriteLine("error " + (e is TargetInvocationException ? e.InnerException : e));
        }
        return true;
    }

    static void Run(string[] args)
    {
        switch (args[0])
        {
            case "seed":
                UnityEngine.Random.InitState(int.Parse(args[1]));
                break;
            case "wait":
                for (int i = Mathf.RoundToInt(float.Parse(args[1]) / FrameTime); i > 0; i--) Engine.Step(FrameTime);
                break;
            case "tap":
                Tap(new Vector2(float.Parse(args[1]), float.Parse(args[2])));
                break;
            case "tapcell":
                Tap(Camera.main.WorldToScreenPoint(CellWorldPos(int.Parse(args[1]), int.Parse(args[2]))));
                break;
            case "click":
                var target = Split(args[1], out string method);
                var m = target.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                m.Invoke(target, args.Length > 2 ? new object[] { int.Parse(args[2]) } : null);
                break;
            case "press":
                var owner = Split(args[1], out string field);
                var value = owner.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
                (value as Button ?? ((Component)value).GetComponent<Button>()).onClick.Invoke();
                break;
            case "key":
                Engine.Key(Enum.Parse<KeyCode>(args[1]));
                Engine.Step(FrameTime);
                break;
            case "focus":
                Engine.Focus(bool.Parse(args[1]));
                break;
            case "screen":
                PrintScreen();
                break;
            case "board":
                PrintBoard();
                break;
            default:
                Out.WriteLine("error unknown command " + args[0]);
                break;
        }
    }

    static void Tap(Vector2 screen)
    {
        Engine.Click(screen);
        Engine.Step(FrameTime);
    }

    /// <summary>
    /// "Type.Member": the first live component of that type on an active object.
    /// </summary>
    static Component Split(string arg, out string member)
    {
        int dot = arg.LastIndexOf('.');
        member = arg.Substring(dot + 1);
        string type = arg.Substring(0, dot);
        return Live().FirstOrDefault(c => c.GetType().Name == type)
            ?? throw new Exception("no active " + type);
    }

    static IEnumerable<Component> Live()
    {
        return Engine.LiveObjects.Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<Component>());
    }

    static Vector3 CellWorldPos(int column, int row)
    {
        var logic = UnityEngine.Object.FindObjectOfType<PopstarLogic>();
        float size = logic.CellSize;
        var local = new Vector2(column * size - logic.RowCount * size * 0.5f + size * 0.5f,
            row * size - logic.RolumnCount * size * 0.5f + size * 0.5f);
        return logic.BlockParent.TransformPoint(local);
    }

    static void PrintScreen()
    {
        Out.WriteLine("scene " + SceneManager.GetActiveScene().name);
        foreach (var panel in Live().OfType<Panel>()) Out.WriteLine("panel " + panel.GetType().Name);
        var popups = PopupWindowUI.instance;
        if (popups != null && popups.IsShowing()) Out.WriteLine("popup " + popups.CurrentVisiblePopUp.GetType().Name);
        foreach (var text in Live().OfType<Text>().Where(t => !string.IsNullOrEmpty(t.text)))
            Out.WriteLine("text " + PathOf(text.transform) + " = " + text.text);
    }

    static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    static void PrintBoard()
    {
        var logic = UnityEngine.Object.FindObjectOfType<PopstarLogic>();
        var layout = (IDictionary)typeof(PopstarLogic).GetField("Layout", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(logic);
        for (int row = logic.RowCount - 1; row >= 0; row--)
        {
            var sb = new StringBuilder();
            for (int column = 0; column < logic.RolumnCount; column++)
            {
                var block = layout[new Vector2Int(column, row)] as Block;
                sb.Append(block == null ? '.' : block.Type == BlockType.Chest ? 'C' : block.Type == BlockType.Gem ? '$' : "RGYBP"[(int)block.Color]);
            }
            Out.WriteLine(sb);
        }
    }
}
