// Stands in for the game's Scut server: accounts, tables and the end-game market in memory, on 127.0.0.1.
// Wire format (the same as stubs/Scut/NetWriter.cs): frame = int32 length + payload;
// request: int32 actionId, int32 count, count x (string key, byte 'i'|'s', value);
// reply/push: int32 status, int32 actionId, string error, body of tagged values ('i','f','s','d').
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;

public static class Server
{
    public static int Env(string name, int def)
    {
        return int.TryParse(Environment.GetEnvironmentVariable(name), out int v) ? v : def;
    }

    // Settings, read at Start.
    static int versionCode, minVersionCode, newCoins, gift, bonus;
    static string updataUrl;
    const string DesKey = "<DESKEY>";
    const string StartFen = "rnbakabnr/9/1c5c1/p1p1p1p1p/9/9/P1P1P1P1P/1C5C1/9/RNBAKABNR w";
    const float PublicAllTime = 600, PublicMoveTime = 60, PublicCountdown = 30;
    const int ScoreStep = 10;

    class Account
    {
        public int Id, Score, Coins, Seat;
        public string Passport, Pwd, Nick, Referrer;
        public bool GiftTaken;
        public Conn Conn;
        public Table Table;
    }

    class Conn
    {
        public TcpClient Client;
        public Stream Stream;
        public Account Acc;
    }

    class Table
    {
        public int Id, Room, Stake, ToMove, Moves, LastMove, CptDrw, DrawOffer = -1;
        public float AllTime, MoveTime, Countdown;
        public string Fen, CurFen;
        public Account[] Seats = new Account[2];
        public bool[] Ready = new bool[2];
        public float[] Clock = new float[2];
        public bool Running;
        public DateTime Begun, MoveStart;
    }

    class EndGame
    {
        public int Id, Owner, Price, Prize, Times;
        public string Name, Fen;
        public DateTime Created;
        public bool Closed;
    }

    class Body
    {
        readonly MemoryStream m = new MemoryStream();
        readonly BinaryWriter w;
        public Body() { w = new BinaryWriter(m); }
        public Body I(int v) { w.Write((byte)'i'); w.Write(v); return this; }
        public Body F(float v) { w.Write((byte)'f'); w.Write(v); return this; }
        public Body S(string v) { w.Write((byte)'s'); w.Write(v ?? ""); return this; }
        public Body D(DateTime v) { w.Write((byte)'d'); w.Write(v.ToBinary()); return this; }
        public byte[] Bytes() { return m.ToArray(); }
    }

    static readonly object G = new object();
    static TcpListener listener;
    static Timer timer;
    static List<Conn> conns = new List<Conn>();
    static List<Account> accounts = new List<Account>();
    static List<Table> tables = new List<Table>();
    static List<EndGame> games = new List<EndGame>();
    static HashSet<(int, int)> challenges = new HashSet<(int, int)>();
    static readonly List<(Account to, int id, Body body)> pushes = new List<(Account, int, Body)>();
    static int nextAccount, nextTable, nextGame;

    // Listens on 127.0.0.1:port (0: a free port) with empty state; returns the port.
    public static int Start(int port)
    {
        lock (G)
        {
            Stop();
            versionCode = Env("XQ_VERSION", 118);
            minVersionCode = Env("XQ_MIN_VERSION", 100);
            updataUrl = Environment.GetEnvironmentVariable("XQ_UPDATE_URL") ?? "https://games.example/xiangqi.apk";
            newCoins = Env("XQ_NEW_COINS", 100);
            gift = Env("XQ_GIFT", 1000);
            bonus = Env("XQ_REFERRAL_BONUS", 1000);
            conns = new List<Conn>(); accounts = new List<Account>(); tables = new List<Table>();
            games = new List<EndGame>(); challenges = new HashSet<(int, int)>();
            nextAccount = 100001; nextTable = 1; nextGame = 1;
            TcpListener l = new TcpListener(IPAddress.Loopback, port);
            l.Start();
            listener = l;
            new Thread(() => Accept(l)) { IsBackground = true, Name = "server accept" }.Start();
            timer = new Timer(_ => Tick(), null, 250, 250);
            return ((IPEndPoint)l.LocalEndpoint).Port;
        }
    }

    public static void Stop()
    {
        lock (G)
        {
            if (listener == null) return;
            listener.Stop();
            listener = null;
            timer.Dispose();
            foreach (Conn c in conns) c.Client.Close();
            conns.Clear();
        }
    }

    static void Accept(TcpListener l)
    {
        try
        {
            while (true)
            {
                TcpClient client = l.AcceptTcpClient();
                client.NoDelay = true;
                Conn c = new Conn { Client = client, Stream = client.GetStream() };
                lock (G) conns.Add(c);
                new Thread(() => Serve(c)) { IsBackground = true, Name = "server conn" }.Start();
            }
        }
        catch (Exception) { }
    }

    static void Serve(Conn c)
    {
        try
        {
            BinaryReader r = new BinaryReader(c.Stream);
            while (true)
            {
                int n = r.ReadInt32();
                byte[] p = r.ReadBytes(n);
                if (p.Length < n) break;
                Handle(c, p);
            }
        }
        catch (Exception) { }
        lock (G)
        {
            conns.Remove(c);
            Account a = c.Acc;
            if (a != null && a.Conn == c)
            {
                a.Conn = null;
                // A running game keeps the seat for the player's return (push 2015).
                if (a.Table != null && !a.Table.Running) Leave(a);
            }
            Flush();
        }
    }

    static void Handle(Conn c, byte[] p)
    {
        BinaryReader r = new BinaryReader(new MemoryStream(p));
        int id = r.ReadInt32(), n = r.ReadInt32();
        Dictionary<string, object> q = new Dictionary<string, object>();
        for (int i = 0; i < n; i++)
        {
            string key = r.ReadString();
            q[key] = r.ReadByte() == 'i' ? (object)r.ReadInt32() : r.ReadString();
        }
        lock (G)
        {
            Body body;
            int status = 0;
            string error = "";
            try
            {
                body = Act(c, id, q);
            }
            catch (Exception e)
            {
                pushes.Clear();
                status = 1;
                error = e.Message;
                body = new Body();
            }
            Write(c, status, id, error, body.Bytes());
            Flush();
        }
    }

    static void Write(Conn c, int status, int id, string error, byte[] body)
    {
        MemoryStream m = new MemoryStream();
        BinaryWriter w = new BinaryWriter(m);
        w.Write(0); w.Write(status); w.Write(id); w.Write(error); w.Write(body);
        byte[] frame = m.ToArray();
        BitConverter.TryWriteBytes(frame.AsSpan(0, 4), frame.Length - 4);
        try { c.Stream.Write(frame, 0, frame.Length); } catch (Exception) { }
    }

    static void Push(Account to, int id, Body body)
    {
        if (to != null) pushes.Add((to, id, body));
    }

    static void Flush()
    {
        foreach (var (to, id, body) in pushes)
            if (to.Conn != null) Write(to.Conn, 0, id, "", body.Bytes());
        pushes.Clear();
    }

    static Exception No(string message)
    {
        return new Exception(message);
    }

    static int I(Dictionary<string, object> q, string key)
    {
        return q.TryGetValue(key, out object v) && v is int i ? i : 0;
    }

    static string S(Dictionary<string, object> q, string key)
    {
        return q.TryGetValue(key, out object v) ? v as string ?? v.ToString() : "";
    }

    static Body Act(Conn c, int id, Dictionary<string, object> q)
    {
        if (id == 1001) return new Body().I(versionCode).I(minVersionCode).S(updataUrl);
        if (id == 1003) return Login(c, q);
        Account a = c.Acc;
        if (a == null) throw No("请先登录");
        Table t = a.Table;
        switch (id)
        {
            case 1006: return new Body().S(Des(a.Pwd, false) == S(q, "password") ? "1" : "0");
            case 1014:
                if (S(q, "NickName") == "") throw No("昵称不能为空");
                a.Nick = S(q, "NickName");
                return new Body().I(a.Coins);
            case 2011:
                if (a.GiftTaken) throw No("您已经领取过新手礼包");
                a.GiftTaken = true;
                a.Coins += gift;
                Account referrer = Find(a.Referrer);
                if (referrer != null && referrer != a)
                {
                    a.Coins += bonus;
                    referrer.Coins += bonus;
                }
                return new Body().I(a.Coins);
            case 2016:
                if (I(q, "price") < 0 || I(q, "num") <= 0) throw No("购买数量不对");
                Pay(a, I(q, "price") * I(q, "num"));
                return new Body().I(a.Coins);
            case 2008: return new Body().I(a.Coins).I(games.Count(g => !g.Closed && g.Owner == a.Id));
            case 1015: return CreateEndGame(a, q);
            case 1016: return ListEndGames(a, q);
            case 1017:
                {
                    EndGame g = FindGame(I(q, "endGameID"));
                    Pay(a, g.Price);
                    g.Prize += g.Price;
                    g.Times++;
                    challenges.Add((a.Id, g.Id));
                    return new Body().I(a.Coins);
                }
            case 1018:
                {
                    EndGame g = games.Find(x => x.Id == I(q, "endGameID"));
                    if (g == null || !challenges.Remove((a.Id, g.Id))) throw No("没有付费挑战这个残局");
                    int win = Math.Min(2 * g.Price, g.Prize);
                    g.Prize -= win;
                    a.Coins += win;
                    return new Body().I(win).I(a.Coins);
                }
            case 1019:
                {
                    EndGame g = FindGame(I(q, "endGameID"));
                    if (g.Owner != a.Id) throw No("只能结算自己的残局");
                    int all = g.Prize;
                    a.Coins += all;
                    g.Prize = 0;
                    g.Closed = true;
                    return new Body().I(a.Coins).I(all);
                }
            case 2001: return Enter(a, q);
            case 2005:
                if (t == null) throw No("您不在桌上");
                if (!t.Running)
                {
                    t.Ready[a.Seat] = true;
                    if (t.Seats[0] != null && t.Seats[1] != null && t.Ready[0] && t.Ready[1]) Begin(t);
                    PushTable(t);
                }
                return new Body();
            case 2009:
                // A move out of turn (a repeat, or after the end) is dropped.
                if (t != null && t.Running && t.ToMove == a.Seat) Move(t, a, q);
                return new Body();
            case 1008:
                if (t == null || !t.Running) throw No("对局还没有开始");
                Finish(t, 1 - a.Seat, true);
                return new Body();
            case 1010:
                if (t == null || !t.Running) throw No("对局还没有开始");
                t.DrawOffer = a.Seat;
                Push(t.Seats[1 - a.Seat], 1011, new Body());
                return new Body();
            case 1012:
                {
                    if (t == null || !t.Running || t.DrawOffer != 1 - a.Seat) throw No("对方没有提出和棋");
                    int op = I(q, "Op");
                    t.DrawOffer = -1;
                    Push(t.Seats[1 - a.Seat], 1013, new Body().I(op));
                    if (op == 1)
                    {
                        Push(a, 1013, new Body().I(op));
                        Finish(t, -1, false);
                    }
                    return new Body();
                }
            case 2002:
                if (t != null) Leave(a);
                return new Body();
            case 2007:
                if (t == null) throw No("您不在桌上");
                if (t.Room == 1000) throw No("好友房不能换桌");
                if (t.Running) throw No("对局中不能换桌");
                Leave(a);
                Sit(a, FreeTable(t.Room, t) ?? NewTable(t.Room, PublicAllTime, PublicMoveTime, PublicCountdown, StartFen, t.Stake));
                PushTable(a.Table);
                return new Body();
            case 2004:
                if (t != null && t.Running) return new Body().I(0);
                if (t != null) Leave(a);
                return new Body().I(1);
        }
        throw No("未知的请求" + id);
    }

    // 1003: empty passport = one-key account; unknown passport = new account (RetailUser its referrer).
    static Body Login(Conn c, Dictionary<string, object> q)
    {
        string passport = S(q, "passport"), pwd = S(q, "password");
        Account a = passport == "" ? null : Find(passport);
        string msg = "登录成功";
        if (a == null)
        {
            a = new Account { Id = nextAccount++, Coins = newCoins };
            a.Passport = passport == "" ? a.Id.ToString() : passport;
            a.Nick = passport == "" ? "棋友" + a.Id : passport;
            a.Pwd = passport == "" ? Des(Random.Shared.Next(100000, 1000000).ToString(), true) : pwd;
            a.Referrer = S(q, "RetailUser");
            accounts.Add(a);
            msg = "注册成功";
        }
        else if (a.Pwd != pwd) throw No("密码错误");
        c.Acc = a;
        a.Conn = c;
        return new Body().S(a.Id.ToString()).S(Des(a.Pwd, false)).S(msg);
    }

    static Account Find(string passport)
    {
        if (string.IsNullOrEmpty(passport)) return null;
        return accounts.Find(x => x.Passport == passport || x.Id.ToString() == passport);
    }

    static void Pay(Account a, int coins)
    {
        if (a.Coins < coins) throw No("金币不足");
        a.Coins -= coins;
    }

    static EndGame FindGame(int id)
    {
        EndGame g = games.Find(x => x.Id == id && !x.Closed);
        if (g == null) throw No("残局不存在");
        return g;
    }

    static Body CreateEndGame(Account a, Dictionary<string, object> q)
    {
        int price = I(q, "price");
        if (price <= 0 || S(q, "fen") == "") throw No("残局或底注不对");
        Pay(a, price);
        games.Add(new EndGame
        {
            Id = nextGame++, Owner = a.Id, Price = price, Prize = price, Name = S(q, "name"),
            Fen = S(q, "fen"), Created = DateTime.Now
        });
        return new Body().I(a.Coins);
    }

    // 1016: one page (PageIndex from 1) of the open puzzles, mode 1 only the account's own.
    static Body ListEndGames(Account a, Dictionary<string, object> q)
    {
        int size = Math.Max(1, I(q, "PageSize")), page = Math.Max(1, I(q, "PageIndex"));
        List<EndGame> list = games.Where(g => !g.Closed && (I(q, "mode") != 1 || g.Owner == a.Id))
            .Skip((page - 1) * size).Take(size).ToList();
        Body b = new Body().I(list.Count);
        foreach (EndGame g in list)
            b.I(g.Id).I(g.Owner).S(g.Name).S(g.Fen).I(g.Price).I(g.Prize).I(g.Times).D(g.Created);
        return b;
    }

    // 2001: Op 1 a public room (1001-1003), Op 0 a new private table, Op 3 the private table TableId.
    static Body Enter(Account a, Dictionary<string, object> q)
    {
        Table t = a.Table;
        if (t != null && t.Running)
        {
            Push(a, 2015, Resume(t));
            return TableBody(t);
        }
        if (t != null) Leave(a);
        int op = I(q, "Op"), room = I(q, "RoomId");
        if (op == 1)
        {
            int stake = room == 1001 ? 5 : room == 1002 ? 10 : room == 1003 ? 20 : 0;
            if (stake == 0) throw No("房间不存在");
            if (a.Coins < stake) throw No("金币不足");
            t = FreeTable(room, null) ?? NewTable(room, PublicAllTime, PublicMoveTime, PublicCountdown, StartFen, stake);
        }
        else if (op == 0)
        {
            if (a.Coins < I(q, "tableCoin")) throw No("金币不足");
            t = NewTable(1000, I(q, "allTime"), I(q, "moveTime"), I(q, "countdownTime"), S(q, "fen"), I(q, "tableCoin"));
        }
        else
        {
            t = tables.Find(x => x.Room == 1000 && x.Id == I(q, "TableId"));
            if (t == null) throw No("房间不存在");
            if (t.Seats[0] != null && t.Seats[1] != null) throw No("房间已满");
            if (a.Coins < t.Stake) throw No("金币不足");
        }
        Sit(a, t);
        PushTable(t);
        return TableBody(t);
    }

    static Body TableBody(Table t)
    {
        return new Body().F(t.AllTime).F(t.MoveTime).F(t.Countdown).S(t.Fen).I(t.Stake);
    }

    static Table FreeTable(int room, Table except)
    {
        return tables.Find(x => x.Room == room && x != except && !x.Running && (x.Seats[0] == null) != (x.Seats[1] == null));
    }

    static Table NewTable(int room, float allTime, float moveTime, float countdown, string fen, int stake)
    {
        Table t = new Table
        {
            Id = nextTable++, Room = room, AllTime = allTime, MoveTime = moveTime, Countdown = countdown,
            Fen = fen, Stake = stake
        };
        tables.Add(t);
        return t;
    }

    static void Sit(Account a, Table t)
    {
        a.Seat = t.Seats[0] == null ? 0 : 1;
        t.Seats[a.Seat] = a;
        a.Table = t;
    }

    static int ReadyColor(Table t)
    {
        return t.Running ? 2 : t.Ready[0] ? 0 : t.Ready[1] ? 1 : -1;
    }

    static Body Player(Body b, Account p)
    {
        return b.I(p.Id).S(p.Nick).I(0).I(p.Seat).I(p.Score).I(p.Coins);
    }

    // Push 2003 (the table and its players) to everyone at it.
    static void PushTable(Table t)
    {
        List<Account> players = t.Seats.Where(p => p != null).ToList();
        foreach (Account to in players)
        {
            Body b = new Body().I(t.Id).I(players.Count).I(ReadyColor(t));
            foreach (Account p in players) Player(b, p);
            Push(to, 2003, b);
        }
    }

    // 2015: the running game, for a player who comes back.
    static Body Resume(Table t)
    {
        List<Account> players = t.Seats.Where(p => p != null).ToList();
        Body b = new Body().S(t.CurFen).I(t.LastMove).I(t.CptDrw).I(t.ToMove).I(t.Id).I(players.Count).I(2);
        float elapsed = (float)(DateTime.Now - t.MoveStart).TotalSeconds;
        foreach (Account p in players)
            Player(b, p).F(t.Clock[p.Seat]).F(p.Seat == t.ToMove ? elapsed : 0);
        return b;
    }

    static void Begin(Table t)
    {
        t.Running = true;
        t.Clock[0] = t.Clock[1] = t.AllTime;
        string[] f = (t.Fen ?? "").Split(' ');
        t.ToMove = f.Length > 1 && f[1] == "b" ? 1 : 0;
        t.Moves = t.LastMove = t.CptDrw = 0;
        t.DrawOffer = -1;
        t.CurFen = t.Fen;
        t.Begun = t.MoveStart = DateTime.Now;
    }

    // 2009: the mover's clock goes down; push 2010 to the other, red's clock first.
    static void Move(Table t, Account a, Dictionary<string, object> q)
    {
        DateTime now = DateTime.Now;
        t.Clock[a.Seat] -= (float)(now - t.MoveStart).TotalSeconds;
        t.MoveStart = now;
        t.ToMove = 1 - a.Seat;
        t.Moves++;
        t.CurFen = S(q, "fen");
        t.LastMove = I(q, "Move");
        t.CptDrw = I(q, "CptDrw");
        Push(t.Seats[1 - a.Seat], 2010,
            new Body().I(t.LastMove).F(t.Clock[0]).F(t.Clock[1]).S(t.CurFen));
    }

    // Ends the game: winner seat gets the stake (-1 a draw); with push 1009 for a loss.
    static void Finish(Table t, int winner, bool push1009)
    {
        t.Running = false;
        t.Ready[0] = t.Ready[1] = false;
        t.DrawOffer = -1;
        if (winner < 0) return;
        Account w = t.Seats[winner], l = t.Seats[1 - winner];
        int coins = Math.Min(t.Stake, l.Coins), score = Math.Min(ScoreStep, l.Score);
        l.Coins -= coins; l.Score -= score;
        w.Coins += coins; w.Score += ScoreStep;
        if (!push1009) return;
        Push(w, 1009, new Body().I(l.Id).S(l.Nick).I(w.Coins).I(w.Score).I(ScoreStep).I(coins));
        Push(l, 1009, new Body().I(l.Id).S(l.Nick).I(l.Coins).I(l.Score).I(-score).I(-coins));
    }

    // Leaves the table; the one left gets push 2013, and the stake when the game was running.
    static void Leave(Account a)
    {
        Table t = a.Table;
        Account other = t.Seats[1 - a.Seat];
        int before = other != null ? other.Coins : 0, score = other != null ? other.Score : 0;
        if (t.Running && other != null) Finish(t, other.Seat, false);
        t.Running = false;
        t.Ready[0] = t.Ready[1] = false;
        t.Seats[a.Seat] = null;
        a.Table = null;
        if (other != null)
            Push(other, 2013, new Body().I(a.Id).S(a.Nick).I(other.Coins).I(other.Score)
                .I(other.Score - score).I(other.Coins - before));
        else tables.Remove(t);
    }

    // 2006 to both when the first move is not made within the move time; the table closes.
    static void Tick()
    {
        lock (G)
        {
            foreach (Table t in tables.Where(x => x.Running && x.Moves == 0 && x.MoveTime > 0
                && (DateTime.Now - x.Begun).TotalSeconds > x.MoveTime).ToList())
            {
                foreach (Account p in t.Seats)
                {
                    Push(p, 2006, new Body());
                    if (p != null) p.Table = null;
                }
                tables.Remove(t);
            }
            Flush();
        }
    }

    // The DES form of a password under DesKey (as DESAlgorithmNew.EncodePwd), and back.
    static string Des(string text, bool encode)
    {
        byte[] k = Encoding.UTF8.GetBytes(DesKey);
        using (DES des = DES.Create())
        {
            des.Key = k;
            des.IV = k;
            try
            {
                byte[] b = encode ? Encoding.UTF8.GetBytes(text) : Convert.FromBase64String(text);
                ICryptoTransform x = encode ? des.CreateEncryptor() : des.CreateDecryptor();
                byte[] r = x.TransformFinalBlock(b, 0, b.Length);
                return encode ? Convert.ToBase64String(r) : Encoding.UTF8.GetString(r);
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
