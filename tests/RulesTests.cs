using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class RulesTests
{
    static string Name(int sq) => $"{(char)('a' + Position.FILE_X(sq) - 3)}{12 - Position.RANK_Y(sq)}";

    static string Fen(string ps, string side = "w")
    {
        var g = Enumerable.Range(0, 10).Select(_ => ".........".ToCharArray()).ToArray();
        foreach (var p in ps.Split(' ')) g[9 - (p[2] - '0')][p[1] - 'a'] = p[0];
        return Regex.Replace(string.Join("/", g.Select(r => new string(r))), @"\.+", m => m.Length + "") + " " + side;
    }

    static void B(string ps, string side = "w") => Position.FromFen(Fen(ps, side).ToCharArray());

    static string Moves(string from = null) => string.Join(" ", Position.LegalMoves()
        .Where(m => from == null || Position.SRC(m) == H.Sq(from)).Select(m => Name(Position.SRC(m)) + Name(Position.DST(m))).OrderBy(s => s));

    // Each piece's moves with its blocks: palace, horse leg, elephant eye and river, cannon screen, pawn before/after the river, rook blocked.
    [Fact]
    public void PiecesMoveByTheirRules()
    {
        B("Kd0 kf9 Af2 Ra0 Pa3 nc0 Ci0 Pi3 pi6 pi7 Pc6 Ne4 pe5 Pd4 Bg4 pf3");
        Assert.Equal("d0d1 d0e0", Moves("d0"));
        Assert.Equal("f2e1", Moves("f2"));
        Assert.Equal("a0a1 a0a2 a0b0 a0c0", Moves("a0"));
        Assert.Equal("a3a4", Moves("a3"));
        Assert.Equal("i0c0 i0e0 i0f0 i0g0 i0h0 i0i1 i0i2 i0i6", Moves("i0"));
        Assert.Equal("c6b6 c6c7 c6d6", Moves("c6"));
        Assert.Equal("e4d2 e4g3 e4g5", Moves("e4"));
        Assert.Equal("g4i2", Moves("g4"));
        B("Kd0 kf9 pe5 pc4", "b");
        Assert.Equal("e5e4", Moves("e5"));
        Assert.Equal("c4b4 c4c3 c4d4", Moves("c4"));
    }

    // Check by each attacker (horse leg, cannon screen, pawn sideways not backwards, facing generals); evasions; pinned pieces.
    [Fact]
    public void CheckFacingGeneralsAndPins()
    {
        foreach (var (ps, check) in new[] { ("Ke0 kd9 nd2", true), ("Ke0 kd9 nd2 Rd1", false), ("Ke0 kd9 ce7 Pe3", true), ("Ke0 kd9 ce7", false),
            ("Ke0 kf9 pd0", true), ("Ke1 kf9 pe0", false), ("Ke0 ke9", true), ("Ke0 kd9 re5", true) })
        {
            B(ps);
            Assert.True(check == Position.InCheck(), ps);
        }
        B("Ke0 kd9 re5 Ra3");
        Assert.Equal("a3e3 e0f0", Moves());
        B("Kd0 ke9");
        Assert.Equal("d0d1", Moves());
        B("Ke0 ke9 Ne4");
        Assert.Equal("", Moves("e4"));
        B("Ke0 kd9 re7 Ne3");
        Assert.Equal("", Moves("e3"));
        Assert.False(Position.MakeMove(H.Mv("e3d5")));
    }

    // No legal move loses: a mate, and a stalemate without check.
    [Fact]
    public void MateAndStalemateLeaveNoMove()
    {
        B("Kd0 ke9 Ra8 Rb9", "b");
        Assert.True(Position.InCheck() && Position.IsMate());
        B("Kd0 ke9 Ra8 Pg9", "b");
        Assert.False(Position.InCheck());
        Assert.True(Position.IsMate());
        B("Kd0 ke9 Ra7 Pg9", "b");
        Assert.False(Position.IsMate());
    }

    // FEN out and back in; moves as GetAllMv and MakeAllMv; a move taken back restores board, nMoveNum and CptDrw.
    [Fact]
    public void FenMovesAndUndoRoundTrip()
    {
        const string start = "rnbakabnr/9/1c5c1/p1p1p1p1p/9/9/P1P1P1P1P/1C5C1/9/RNBAKABNR w";
        Position.FromFen(start.ToCharArray());
        Assert.Equal(start, Position.ToFenString());
        Assert.Equal(start, Position.startFen);
        Assert.True(Position.MakeMove(H.Mv("h2e2")) && Position.MakeMove(H.Mv("h9g7")));
        Assert.Equal(-2, Position.LastMove().CptDrw);
        string before = Position.ToFenString(), mvs = Position.GetAllMv();
        Assert.False(Position.MakeMove(H.Mv("e2e7")));
        Assert.True(Position.MakeMove(H.Mv("e2e6")));
        Assert.True(Position.LastMove().CptDrw > 0);
        Assert.Equal(4, Position.nMoveNum);
        Position.UndoMakeMove();
        Assert.Equal(before, Position.ToFenString());
        Assert.Equal(3, Position.nMoveNum);
        Assert.Equal(-2, Position.LastMove().CptDrw);
        Position.FromFen(before.ToCharArray());
        Assert.Equal(before, Position.ToFenString());
        Position.FromFen(start.ToCharArray());
        Position.MakeAllMv(mvs);
        Assert.Equal(before, Position.ToFenString());
        Assert.Equal(mvs, Position.GetAllMv());
        B("Ke0 kd9 Ra3", "b");
        Assert.Equal("3k5/9/9/9/9/9/R8/9/9/4K4 b", Position.ToFenString());
    }

    static long Perft(int d)
    {
        if (d == 0) return 1;
        long n = 0;
        foreach (int mv in Position.LegalMoves()) { Position.MakeMove(mv); n += Perft(d - 1); Position.UndoMakeMove(); }
        return n;
    }

    // Perft from the start position, depths 1-3.
    [Fact]
    public void PerftFromStart()
    {
        Position.FromFen("rnbakabnr/9/1c5c1/p1p1p1p1p/9/9/P1P1P1P1P/1C5C1/9/RNBAKABNR w".ToCharArray());
        Assert.Equal(new long[] { 44, 1920, 79666 }, new[] { 1, 2, 3 }.Select(d => Perft(d)));
    }

    static void Choose(int level) => H.Do("call UI.ChoiceButton", "type InputLevel " + level, "call UI.ChoicePanelOKButton");

    // Challenge: the choice is clamped to the levels reached; a loss (the engine mates) opens nothing; a win (by stalemate) opens the next level; Next before a win keeps the level.
    [Fact]
    public void ChallengeLevelOpensOnlyOnWin()
    {
        Game.mode = Game.Mode.Challenge;
        MyTextAsset.textIndex = 0;
        H.Start("chess");
        Choose(3);
        Assert.Equal("第1关", H.Text("LevelNum"));
        Assert.Contains("最高关卡为第1关", H.Show());
        UI.instance.ReadFen(Fen("Ke0 kd9 ra1 ri2", "b"));
        H.Until(() => Game.isGameOver && !Game.isMove);
        Assert.True(Position.IsMate() && Position.sdPlayer == 0);
        Assert.Equal(0, MyTextAsset.getMaxLevel());
        UI.instance.ReadFen(Fen("Kd0 ke9 Ra7 Pg9"));
        H.Do("move a7a8");
        Assert.True(Game.isGameOver);
        Assert.Equal(1, MyTextAsset.getMaxLevel());
        Choose(3);
        Assert.Equal("第2关", H.Text("LevelNum"));
        Assert.Contains("最高关卡为第2关", H.Show());
        Assert.Equal("4ka3/9/b3b4/2RN5/9/9/9/4B4/5p3/3AK1B2 w", Position.ToFenString());
        H.Do("call UI.Next");
        Assert.Equal("第2关", H.Text("LevelNum"));
        UI.instance.ReadFen(Fen("Kd0 ke9 Ra7 Pg9"));
        H.Do("move a7a8", "call UI.Next");
        Assert.Equal("第3关", H.Text("LevelNum"));
    }

    // Set-up taps: a piece tapped onto a square it may not stand on stays in the box; on its own square it is laid.
    [Fact]
    public void SetUpRefusesPiecesOffTheirSquares()
    {
        Game.mode = Game.Mode.PlaceGame;
        H.Start("chess");
        foreach (var (pc, bad, good) in new[] { (19, "c5", "c0"), (17, "d3", "e1"), (32, "e0", "e9"), (27, "b3", "a3") })
        {
            H.Do("board " + pc, "board " + bad);
            Assert.True(GameObject.Find("" + pc).transform.position.y > 9.5f, bad);
            Assert.Equal(0, Position.ucsqPieces[pc]);
            H.Do("board " + good);
            Assert.Equal(H.Sq(good), Position.ucsqPieces[pc]);
        }
        Assert.Contains("这个棋子不能放在这里", H.Show());
    }

    // A set-up saved by Save is listed by the QiPu panel; picking it lays that position.
    [Fact]
    public void SetUpSavedAndReadBackByQiPu()
    {
        Game.mode = Game.Mode.PlaceGame;
        H.Start("chess");
        H.Do("board 16", "board e0", "board 32", "board d9", "board 23", "board a5", "tap Save", "type QiPuMing mine", "tap Ok");
        string fen = Position.ToFenString();
        Assert.Equal("3k5/9/9/9/R8/9/9/9/9/4K4 w", fen);
        Assert.Equal(2, PlayerPrefs.GetInt("QiPuHao"));
        H.Do("tap Clean", "tap Load");
        Assert.Equal(0, Position.ucsqPieces[23]);
        Assert.Contains("ButtonText: mine", H.Show());
        H.Do("tap Item(Clone)");
        Assert.Equal(fen, Position.ToFenString());
        Assert.Contains("5 R . . . . . . . .", H.Show());
    }

    // Buy's count: refused when max is below 1, kept between 1 and max by Add and Sub, the cost following it.
    [Fact]
    public void BuyCountStaysInBounds()
    {
        H.Login();
        H.Prompts(99);
        H.Do("load shop", "call Shop.PromptButton");
        Assert.Null(GameObject.Find("Buy"));
        Assert.Contains("已达购买上限", H.Show());
        H.Do("call Shop.boardButton", "call Buy.Add");
        Assert.Equal("1 5000金币", H.Text("numText") + " " + H.Text("costText"));
        H.Do("call Shop.FloatPieceDay", "call Buy.Sub", "call Buy.Add", "call Buy.Add");
        Assert.Equal("3 297金币", H.Text("numText") + " " + H.Text("costText"));
    }

    // An engine search cancelled by UI.New answers with a stale id and is ignored; the current id's reply is played.
    [Fact]
    public void StaleEngineReplyIgnored()
    {
        Game.mode = Game.Mode.DoublePlayerGame;
        ChineseChessAI.isbanmoves = false;
        H.Start("chess");
        Game.depth = 3;
        H.Until(() => ChineseChessAI.isUcciOk);
        Game.instance.TurnToComputer();
        UI.New();
        H.Until(() => !Game.computerThinking);
        H.Do("wait 0.3");
        Assert.Equal(1, Position.nMoveNum);
        Game.instance.TurnToComputer();
        H.Until(() => Position.nMoveNum == 2 && !Game.isMove && !Game.computerThinking);
        Assert.Equal(1, Position.sdPlayer);
    }
}
