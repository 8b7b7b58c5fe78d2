// Stands in for the Scut client's Net: actions sent over one TCP connection, replies and pushes handled on the frame loop.
using System.Net.Sockets;
using UnityEngine;

public class Net : MonoBehaviour
{
    public delegate void PromptListener(string message);
    public static PromptListener promptListener;

    static Net instance;

    public static Net Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("Net");
                instance = go.AddComponent<Net>();
                DontDestroyOnLoad(go);
            }
            return instance;
        }
    }

    class Pending { public GameAction Action; public Action<ActionResult> Callback; }
    readonly List<Pending> pending = new List<Pending>();
    static readonly Dictionary<int, Type> types = new Dictionary<int, Type>();
    TcpClient client;
    NetworkStream stream;
    string connectedUrl;

    public void setPromptListener(PromptListener listener)
    {
        promptListener = listener;
    }

    public void Send(int actionId, Action<ActionResult> callback, ActionParam actionParam, bool showLoading = true)
    {
        GameAction action = Create(actionId);
        if (action == null) return;
        NetWriter writer = new NetWriter();
        action.SendParameter(writer, actionParam);
        byte[] frame = writer.Frame(actionId);
        Pending p = new Pending { Action = action, Callback = callback };
        try
        {
            Connect();
            lock (pending) pending.Add(p);
            stream.Write(frame, 0, frame.Length);
        }
        catch (Exception e)
        {
            Close();
            Prompt("网络连接失败: " + e.GetBaseException().Message);
        }
    }

    void Connect()
    {
        string url = NetWriter.Url ?? GameSetting.Url;
        if (client != null && url == connectedUrl) return;
        if (client != null) Close();
        int i = url.LastIndexOf(':');
        TcpClient c = new TcpClient { NoDelay = true };
        if (!c.ConnectAsync(url.Substring(0, i), int.Parse(url.Substring(i + 1))).Wait(5000))
        {
            c.Dispose();
            throw new TimeoutException("no answer from " + url);
        }
        client = c;
        stream = c.GetStream();
        connectedUrl = url;
        NetworkStream s = stream;
        new Thread(() => Receive(c, s)) { IsBackground = true, Name = "Net receiver" }.Start();
    }

    // Receiver thread: each frame is queued for the frame loop.
    void Receive(TcpClient c, NetworkStream s)
    {
        try
        {
            BinaryReader r = new BinaryReader(s);
            while (true)
            {
                int n = r.ReadInt32();
                byte[] packet = r.ReadBytes(n);
                if (packet.Length < n) break;
                Engine.Post(() => Handle(packet));
            }
        }
        catch (Exception) { }
        Engine.Post(() => { if (client == c) Close(); });
    }

    void Handle(byte[] packet)
    {
        BinaryReader r = new BinaryReader(new MemoryStream(packet));
        int status = r.ReadInt32();
        int id = r.ReadInt32();
        string error = r.ReadString();
        Pending p;
        lock (pending)
        {
            p = pending.Find(x => x.Action.ActionId == id);
            if (p != null) pending.Remove(p);
        }
        if (status != 0)
        {
            Prompt(error);
            return;
        }
        GameAction action = p != null ? p.Action : Create(id);
        if (action == null) return;
        try
        {
            action.DecodePackage(new NetReader(r));
            if (p != null && p.Callback != null) p.Callback(action.GetResponseData());
        }
        catch (Exception e)
        {
            Debug.Log("Action" + id + ": " + e);
        }
    }

    static void Prompt(string message)
    {
        if (promptListener != null) promptListener(message);
        else Debug.Log(message);
    }

    // The class "Action" + id from any loaded assembly.
    static GameAction Create(int id)
    {
        Type t;
        lock (types)
        {
            if (!types.TryGetValue(id, out t))
            {
                t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("Action" + id, false))
                    .FirstOrDefault(x => x != null && typeof(GameAction).IsAssignableFrom(x));
                if (t != null) types[id] = t;
            }
        }
        if (t == null)
        {
            Debug.Log("no class Action" + id);
            return null;
        }
        return (GameAction)Activator.CreateInstance(t);
    }

    void Close()
    {
        lock (pending) pending.Clear();
        if (client != null) client.Close();
        client = null;
        stream = null;
    }

    void OnDestroy()
    {
        Close();
    }
}
