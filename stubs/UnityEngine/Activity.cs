// Stand-in of the game's Android activity: engine process, saved games, pause/resume, phone calls.
using System.Diagnostics;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
    public static class Activity
    {
        static object listener;
        static readonly List<string> pending = new List<string>();
        static Process engine;
        static readonly Queue<int> goIds = new Queue<int>();
        static int lastId;
        static object[] kept;
        static Dictionary<int, string> comments = new Dictionary<int, string>();
        static bool floatOpen;
        // The floating window's time is kept in the app's data folder, read back when the stand-in starts.
        static float floatTime = File.Exists(FloatFile()) ? float.Parse(File.ReadAllText(FloatFile()), CultureInfo.InvariantCulture) : 0;

        public static object Call(string method, object[] args)
        {
            switch (method)
            {
                case "setListener": listener = args[0]; Engine.Post(Flush); return null;
                case "InputCommand": Send((string)args[0], Convert.ToInt32(args[1])); return null;
                case "ImmediateInputCommand": Send((string)args[0], lastId); return null;
                case "GameInfo": kept = args; return null;
                case "WritePgn":
                    Directory.CreateDirectory(PgnDir());
                    File.WriteAllText(Path.Combine(PgnDir(), (string)args[0]), (string)args[1]);
                    return null;
                case "LoadPgn": LoadPgn(); return null;
                case "ReadPgnComment":
                case "ReadXqfComment":
                    return comments.TryGetValue(Convert.ToInt32(args[0]), out var c) ? c : "[NULL]";
                case "GetImagePath":
                    string img = Setting("XQ_IMAGE", Path.Combine(Application.persistentDataPath, "board.png"));
                    Engine.Post(() => SendTo("Setting", "SelectPicReturnInfo", img));
                    return null;
                case "OpenFloatWindow": floatOpen = Convert.ToBoolean(args[0]); return null;
                case "addFloatWinTime":
                    floatTime += Convert.ToSingle(args[0]);
                    Directory.CreateDirectory(Application.persistentDataPath);
                    File.WriteAllText(FloatFile(), floatTime.ToString(CultureInfo.InvariantCulture));
                    return null;
                case "getFloatWinTime": return floatTime / 1000; // kept in ms as Shop adds it, answered in s as Sign reads it
                case "CopyTextToClipboard": Console.WriteLine("Clipboard: " + args[0]); return null;
                case "OpenImage": Console.WriteLine("OpenImage: " + args[0]); return null;
                case "QuitGame": Console.WriteLine("QuitGame"); Engine.OnQuit?.Invoke(); return null;
            }
            Console.WriteLine("Activity: unknown call " + method + "(" + string.Join(", ", args ?? new object[0]) + ")");
            return null;
        }

        // The phone's pause and resume; the proxy is called on the frame loop, in this order. A resume
        // hands back only what the game handed over at the pause before it.
        public static void Pause() { Engine.Post(() => { kept = null; Invoke(listener, "onPause"); }); }

        public static void Resume()
        {
            Engine.Post(() => { if (kept != null) Invoke(listener, "onResume", kept[0], kept[1], kept[2], kept[3], kept[4], kept[5]); });
        }

        static string Setting(string name, string def)
        {
            string v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? def : v;
        }

        static string FloatFile() { return Path.Combine(Application.persistentDataPath, "floatWinTime"); }

        static string PgnDir() { return Setting("XQ_PGN_DIR", Path.Combine(Application.persistentDataPath, "pgn")); }

        // One engine process, started on the first command; a "go" remembers the id its bestmove answers.
        static void Send(string cmd, int id)
        {
            lastId = id;
            if (engine == null)
            {
                var psi = new ProcessStartInfo(Setting("XQ_ENGINE", "/usr/games/fairy-stockfish"))
                { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
                try { engine = Process.Start(psi); }
                catch (Exception e) { Console.WriteLine("Activity: cannot start engine: " + e.Message); return; }
                new Thread(Read) { IsBackground = true }.Start();
            }
            if (cmd.StartsWith("go")) lock (goIds) goIds.Enqueue(id);
            engine.StandardInput.WriteLine(cmd);
            engine.StandardInput.Flush();
        }

        static void Read()
        {
            string line;
            while ((line = engine.StandardOutput.ReadLine()) != null)
            {
                if (line.StartsWith("bestmove") || line.StartsWith("nobestmove"))
                {
                    // UCCI says "nobestmove" where fairy-stockfish says "bestmove (none)".
                    if (line.StartsWith("bestmove (none)")) line = "nobestmove";
                    lock (goIds) line += "|" + (goIds.Count > 0 ? goIds.Dequeue() : lastId);
                }
                string l = line;
                Engine.Post(() => { pending.Add(l); Flush(); });
            }
        }

        // Engine lines wait here until the listener is set.
        static void Flush()
        {
            if (listener == null) return;
            var lines = pending.ToArray();
            pending.Clear();
            foreach (var l in lines) Invoke(listener, "OutputCommand", l);
        }

        static void Invoke(object target, string name, params object[] args)
        {
            if (target == null) return;
            var m = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
            if (m == null) { Console.WriteLine("Activity: no " + target.GetType().Name + "." + name); return; }
            var ps = m.GetParameters();
            for (int i = 0; i < args.Length; i++) args[i] = Convert.ChangeType(args[i], ps[i].ParameterType);
            m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        static void SendTo(string typeName, string method, string arg)
        {
            Invoke(Engine.Behaviours().FirstOrDefault(b => b.GetType().Name == typeName), method, arg);
        }

        // A saved game: the line "fen|mv|mv..." (or "fen|mv#flags|..."), and comment lines
        // "{n} text" for move n (n indexes the fields after the fen); repeated n lines join with "\n".
        static void LoadPgn()
        {
            string file = Setting("XQ_PGN_FILE", null);
            if (file == null && Directory.Exists(PgnDir()))
                file = new DirectoryInfo(PgnDir()).GetFiles().OrderBy(f => f.LastWriteTimeUtc).ThenBy(f => f.Name)
                    .Select(f => f.FullName).LastOrDefault();
            string info = "";
            comments = new Dictionary<int, string>();
            if (file != null && File.Exists(file))
                foreach (var raw in File.ReadAllLines(file))
                {
                    string s = raw.Trim();
                    int end = s.IndexOf('}');
                    if (s.StartsWith("{") && end > 0 && int.TryParse(s.Substring(1, end - 1), out int n))
                        comments[n] = (comments.TryGetValue(n, out var c) ? c + "\n" : "") + s.Substring(end + 1).Trim();
                    else if (s != "" && info == "") info = s;
                }
            else Console.WriteLine("Activity: no saved game");
            string[] f = info.Split('|');
            string method = f.Length > 1 && f[1].Contains('#') ? "LoadXqfReturnInfo" : "LoadPgnReturnInfo";
            Engine.Post(() => SendTo("DaPu", method, info));
        }
    }
}
