using System.Diagnostics;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as the host does: the host's scenes and commands, the server stand-in in this
/// process on a port of its own, and the real engine.
/// </summary>
static class H
{
    static readonly string Root = Path.Combine(Path.GetTempPath(), "xq-test-" + Environment.ProcessId);
    static int run;

    /// <summary>This test's data folder (the app's persistentDataPath, with its PlayerPrefs).</summary>
    public static string Data => Environment.GetEnvironmentVariable("XQ_DATA");

    static H()
    {
        Fresh();
        Scenes.Register();
    }

    /// <summary>A new data folder, so new PlayerPrefs.</summary>
    public static void Fresh() => Environment.SetEnvironmentVariable("XQ_DATA", Path.Combine(Root, "" + ++run));

    /// <summary>A new server and new PlayerPrefs, then the scene.</summary>
    public static void Start(string scene)
    {
        Server.Stop();
        Environment.SetEnvironmentVariable("XQ_SERVER", "127.0.0.1:" + Server.Start(0));
        NetWriter.SetUrl(GameSetting.Url);
        Fresh();
        ResetPrompts();
        Setting.GetPlayerPrefsInfo();
        Do("load " + scene);
    }

    /// <summary>Host commands, each followed by a few frames.</summary>
    public static void Do(params string[] lines)
    {
        foreach (var line in lines) { Host.Do(line); Host.Frames(0.1f); }
    }

    /// <summary>Runs frames until done() holds (at most 20 s).</summary>
    public static void Until(Func<bool> done) => Assert.True(Engine.RunUntil(done, 20), "timed out");

    /// <summary>What the host's show prints.</summary>
    public static string Show() => Capture(() => Host.Do("show"));

    /// <summary>What the game prints while the commands run.</summary>
    public static string Printed(params string[] lines) => Capture(() => Do(lines));

    static string Capture(Action run)
    {
        var old = Console.Out;
        var w = new StringWriter();
        Console.SetOut(w);
        try { run(); } finally { Console.SetOut(old); }
        return w.ToString();
    }

    /// <summary>n hints left: Prompt reads its count from PlayerPrefs again.</summary>
    public static void Prompts(int n)
    {
        PlayerPrefs.SetInt("PromptTimes", n);
        ResetPrompts();
    }

    // Prompt keeps its count in a static once read; a new test's PlayerPrefs must be read anew.
    static void ResetPrompts() => typeof(Prompt).GetField("PromptTimes", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, -1);

    /// <summary>A square or a move as UCCI writes them ("h2", "h2e2").</summary>
    public static int Sq(string s) => Position.COORD_XY(s[0] - 'a' + 3, 12 - (s[1] - '0'));
    public static int Mv(string m) => Position.MOVE(Sq(m[..2]), Sq(m[2..]));

    public static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;

    public static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

    /// <summary>Logs in a new one-key account and waits for the enter scene.</summary>
    public static void Login()
    {
        Start("login");
        Do("tap oneKeyRegister");
        Until(() => Scene() == "enter");
    }

    public static string Scene() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    /// <summary>A second player: another host process on the same server.</summary>
    public static Process Second(string scene)
    {
        var p = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "example.dll") + " " + scene)
        { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
        p.Environment["XQ_DATA"] = Data + "-2";
        p.Environment["XQ_SERVER"] = Environment.GetEnvironmentVariable("XQ_SERVER");
        var proc = Process.Start(p);
        proc.OutputDataReceived += (_, e) => { lock (Out) Out.Add(e.Data ?? ""); };
        proc.BeginOutputReadLine();
        return proc;
    }

    /// <summary>Everything the second player's host printed.</summary>
    public static readonly List<string> Out = new List<string>();
}
