using System.Collections;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The host: loads the scene named on the command line, then runs one typed command a line
// (see README). Frames run between commands and after the last one.
Console.OutputEncoding = System.Text.Encoding.UTF8;
// Both "quit" and the end of input end here, so the process exits with code 0 either way.
Engine.OnQuit = () => Environment.Exit(0);
Scenes.Register();
// Without an argument the host starts in the enter scene.
SceneManager.LoadScene(args.Length > 0 ? args[0] : "enter");
// Runs 0.1 s of frames so the first scene has started before the first command is read.
Host.Frames(0.1f);
// Lines are read on a thread of their own, so frames keep running while nobody types.
var input = new System.Collections.Concurrent.BlockingCollection<string>();
// CompleteAdding at end of input lets the loop below end once every queued line has been taken.
new Thread(() => { string l; while ((l = Console.ReadLine()) != null) input.Add(l); input.CompleteAdding(); }) { IsBackground = true }.Start();
while (!input.IsCompleted)
{
    // While no line is waiting, 1/60 s frames keep the game running.
    if (!input.TryTake(out var line)) { Host.Frames(1 / 60f); continue; }
    line = line.Trim();
    if (line == "quit") Engine.OnQuit();
    if (line == "" || line.StartsWith("#")) continue;
    // With input from a file each command is echoed, so the output reads as a transcript.
    if (Console.IsInputRedirected) Console.WriteLine("> " + line);
    // A failing command prints its message and the loop goes on; a method called by reflection
    // shows its own exception, not the TargetInvocationException around it.
    try { Host.Do(line); }
    catch (Exception e) { Console.WriteLine("error: " + ((e as TargetInvocationException)?.InnerException ?? e).Message); }
    // Each command gets 0.1 s of frames so its effects appear before the next line.
    Host.Frames(0.1f);
}
// After the last line, frames run until no piece moves and no engine thinks.
Host.Frames(0);
Engine.OnQuit();

public static class Host
{
    public static void Do(string line)
    {
        // At most three parts, so the last keeps its spaces: "type name hello world" gives rest
        // "hello world".
        var w = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        string a = w.Length > 1 ? w[1] : null, rest = w.Length > 2 ? w[2] : null;
        switch (w[0])
        {
            case "load": SceneManager.LoadScene(a); break;
            case "tap": Tap(a, rest == null ? 0 : int.Parse(rest)); break;
            case "call": Call(a, rest); break;
            case "type":
                var f = Find<InputField>(a);
                // Setting text does not raise onEndEdit, so it is invoked by hand; no text clears
                // the field.
                f.text = rest ?? "";
                f.onEndEdit.Invoke(f.text);
                break;
            case "pick":
                var d = Find<Dropdown>(a);
                int i = int.Parse(rest);
                if (d.value == i) d.onValueChanged.Invoke(i); else d.value = i; // a change calls onValueChanged itself
                break;
            case "board": Board(a); break;
            case "move":
                // "move h2e2" taps h2, then e2; each half is a square or a two-digit piece number,
                // so a needs four characters.
                Board(a[..2]);
                Frames(0.05f);
                Board(a[2..]);
                Frames(0.05f);
                // Waits at most 5 s for the moving piece to stop.
                Engine.RunUntil(() => !Game.isMove, 5);
                break;
            case "pause": Activity.Pause(); break;
            case "resume": Activity.Resume(); break;
            // Invariant culture, so "0.5" parses under any locale.
            case "wait": Frames(float.Parse(a, CultureInfo.InvariantCulture)); break;
            case "show": Show(); break;
            default: Console.WriteLine("commands: load tap call type pick board move pause resume wait show quit"); break;
        }
    }

    /// <summary>Runs frames for the given seconds; 0 = until no piece moves and no engine thinks (10 s at most), then a short idle.</summary>
    public static void Frames(float seconds)
    {
        // A frame error is printed rather than thrown, so the command loop keeps going.
        try
        {
            // 0 waits at most 10 s, then idles 0.5 s more.
            if (seconds == 0) { Engine.RunUntil(() => !Game.isMove && !Game.computerThinking, 10); seconds = 0.5f; }
            Engine.Run(seconds);
        }
        catch (Exception e) { Console.WriteLine("error in frame: " + e); }
    }

    /// <summary>The n-th (from 0) active widget of that type and name.</summary>
    static T Find<T>(string name, int n = 0) where T : Component =>
        Engine.Behaviours().OfType<T>().Where(c => c.gameObject.name == name && c.gameObject.activeInHierarchy).Skip(n).FirstOrDefault()
        ?? throw new Exception("no active " + typeof(T).Name + " named " + name);

    static void Tap(string name, int n)
    {
        // A toggle with that name wins over a button, and n only counts buttons.
        var t = Engine.Behaviours().OfType<Toggle>().FirstOrDefault(c => c.gameObject.name == name && c.gameObject.activeInHierarchy);
        if (t != null) { t.isOn = !t.isOn; return; }
        var b = Find<Button>(name, n);
        // A button that is not interactable is reported, not clicked, as a player could not tap
        // it.
        if (b.interactable) b.onClick.Invoke();
        else Console.WriteLine(name + " is not interactable");
    }

    static bool Is(Type t, string name)
    {
        // Matches the simple name of the type or any base type, so a base class name finds a live
        // subclass.
        for (; t != null; t = t.BaseType) if (t.Name == name) return true;
        return false;
    }

    /// <summary>call Script.method [arg]: a public method of a live script (active ones first), or a static one.</summary>
    static void Call(string spec, string arg)
    {
        // spec needs a dot; the last one splits the type name from the method name.
        int dot = spec.LastIndexOf('.');
        string tn = spec[..dot], mn = spec[(dot + 1)..];
        // Active scripts come first, but an inactive one can still be called.
        var target = Engine.Behaviours().Where(b => Is(b.GetType(), tn)).OrderBy(b => b.gameObject.activeInHierarchy ? 0 : 1).FirstOrDefault();
        // With no live script, only a type of the same assembly as UI is looked up, for a static
        // method.
        var type = target?.GetType() ?? typeof(UI).Assembly.GetTypes().FirstOrDefault(t => t.Name == tn)
            ?? throw new Exception("no script " + tn);
        int n = arg == null ? 0 : 1;
        // Of the overloads taking n arguments with the rest optional, the one with fewest
        // parameters wins.
        var m = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy)
            .Where(m => m.Name == mn && m.GetParameters().Length >= n && m.GetParameters().Skip(n).All(p => p.IsOptional))
            .OrderBy(m => m.GetParameters().Length).FirstOrDefault() ?? throw new Exception("no method " + spec);
        if (!m.IsStatic && target == null) throw new Exception("no live " + tn);
        var ps = m.GetParameters();
        var values = ps.Select((p, i) => i < n ? Convert(arg, p.ParameterType) : p.DefaultValue).ToArray();
        var r = m.Invoke(m.IsStatic ? null : target, values);
        // A returned IEnumerator runs as a coroutine on the target, so it advances with the
        // frames; other non-null results are printed.
        if (r is IEnumerator co) ((MonoBehaviour)target).StartCoroutine(co);
        else if (r != null) Console.WriteLine(r);
    }

    static object Convert(string arg, Type t)
    {
        if (t == typeof(string)) return arg;
        // Enum names match regardless of case.
        if (t.IsEnum) return Enum.Parse(t, arg, true);
        if (t == typeof(GameObject)) return Named(arg);
        if (typeof(Component).IsAssignableFrom(t))
            return Engine.Behaviours().FirstOrDefault(b => b.gameObject.name == arg && t.IsInstanceOfType(b)) ?? throw new Exception("no " + t.Name + " " + arg);
        // Numbers parse with invariant culture.
        return System.Convert.ChangeType(arg, t, CultureInfo.InvariantCulture);
    }

    /// <summary>An object by name: an active one, else any object of the loaded scenes.</summary>
    static GameObject Named(string name) => GameObject.Find(name)
        ?? Engine.Behaviours().Select(b => b.gameObject).FirstOrDefault(g => g.name == name)
        ?? throw new Exception("no object " + name);

    /// <summary>board h2 taps that point (files a-i, ranks 0-9 from red's side); board 23 taps where piece 23 stands.</summary>
    static void Board(string sq)
    {
        Vector3 p;
        if (char.IsDigit(sq[0])) p = Named(sq).transform.position;
        else
        {
            // Files a-i give x -4..4 and the rank digit gives y: "h2" is (3, 2).
            float x = sq[0] - 'a' - 4, y = sq[1] - '0';
            // On a mirrored board the point is flipped so names stay from red's side: h2 becomes
            // (-3, 7).
            p = Game.isMirror ? new Vector3(-x, 9 - y, 0) : new Vector3(x, y, 0);
        }
        // The tap goes through the main camera, as a player's touch would.
        Engine.Tap(Camera.main.WorldToScreenPoint(p));
    }

    /// <summary>The active texts (those of an open message box marked), then the board as the pieces stand.</summary>
    static void Show()
    {
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        var boxes = Engine.Behaviours().OfType<Message>().Where(m => m.gameObject.activeInHierarchy).Select(m => m.transform).ToList();
        foreach (var t in Engine.Behaviours().OfType<Text>())
        {
            // Empty, fully transparent and inactive texts are left out.
            if (string.IsNullOrEmpty(t.text) || t.color.a == 0 || !t.gameObject.activeInHierarchy) continue;
            bool inBox = false;
            // A text counts as in a box when any of its ancestors is an open Message.
            for (var p = t.transform; p != null; p = p.parent) inBox |= boxes.Contains(p);
            Console.WriteLine((inBox ? "message " : "") + t.gameObject.name + ": " + t.text.Replace("\n", " / "));
        }
        // What can be tapped, typed into or picked.
        var widgets = Engine.Behaviours().OfType<Selectable>().Where(w => w.gameObject.activeInHierarchy).Select(w => w.gameObject.name).Distinct();
        if (widgets.Any()) Console.WriteLine("widgets: " + string.Join(" ", widgets));
        // The board is only drawn while piece object "16" exists.
        if (GameObject.Find("16") == null) return;
        var rows = new char[10][];
        for (int r = 0; r < 10; r++) rows[r] = ".........".ToCharArray();
        // Pieces 16-31 print upper case, 32-47 lower case; i & 15 picks the letter, so 16 is K and
        // 32 is k.
        for (int i = 16; i < 48; i++)
        {
            var p = GameObject.Find("" + i).transform.position;
            int x = Mathf.RoundToInt(p.x), y = Mathf.RoundToInt(p.y);
            // Pieces more than 0.2 off a grid point or more than 1 off the board plane are not
            // drawn.
            if (Mathf.Abs(p.x - x) > 0.2f || Mathf.Abs(p.y - y) > 0.2f || Mathf.Abs(p.z) > 1) continue;
            // Mirrored positions are turned back to red-side coordinates.
            if (Game.isMirror) { x = -x; y = 9 - y; }
            if (x < -4 || x > 4 || y < 0 || y > 9) continue;
            char c = "KAABBNNRRCCPPPPP"[i & 15];
            rows[y][x + 4] = i < 32 ? c : char.ToLower(c);
        }
        // Rank 9 prints first, so red's side is at the bottom.
        for (int r = 9; r >= 0; r--) Console.WriteLine(r + " " + string.Join(" ", rows[r]));
        Console.WriteLine("  a b c d e f g h i   " + (Position.sdPlayer == 0 ? "red" : "black") + " to move");
    }
}
