using System.IO;
using System.Linq;
using InControl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game afresh through the example host and reads what a player would see.
static class Play
{
    public static StringWriter Log;

    public static void Begin(int seed = 1)
    {
        EngineHost.Reset();
        GameManager.SetMusic(true);
        GameManager.SetSound(true);
        InputManager.ActiveDevice.Direction.X = InputManager.ActiveDevice.Direction.Y = 0;
        InputManager.ActiveDevice.Action1.IsPressed = false;
        UnityEngine.Random.InitState(seed);
        Log = new StringWriter();
        System.Console.SetOut(Log);
        Program.Start();
    }

    public static void Run(params string[] lines)
    {
        foreach (string line in lines)
            Program.Run(line);
    }

    public static T Get<T>(string name) { return Program.Find(name).GetComponent<T>(); }

    public static string Text(string name) { return Get<Text>(name).text; }

    public static bool Shown(string name) { return Program.Find(name).activeInHierarchy; }

    public static Transform Player { get { return Program.Find("Player").transform; } }

    public static Transform Child(string parent, string child) { return Program.Find(parent).transform.FindChild(child); }

    // Takes the enemies out of a level, so no chance meeting ends it.
    public static void Calm()
    {
        foreach (GameObject go in EngineHost.Objects.Where(go => go.tag == "Enemy"))
            Object.Destroy(go);
        EngineHost.Frame(Program.FrameTime);
    }

    // Runs the level in frames of a quarter second.
    public static void Advance(float seconds)
    {
        for (int i = 0; i < seconds * 4; i++)
            EngineHost.Frame(0.25f);
    }

    public static T[] All<T>() { return EngineHost.Objects.Select(go => go.GetComponent<T>()).Where(c => c != null).ToArray(); }
}
