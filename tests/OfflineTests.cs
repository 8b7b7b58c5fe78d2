/*
 * Drives the game offline through the H harness and checks the result. Most tests put statics and
 * PlayerPrefs in place, load a scene, and send host commands such as move, tap, board and call.
 * They then check the statics of Position and Game, PlayerPrefs, and the texts the scene shows.
 * H.Start gives a new server and data folder, and Load writes prefs only after that, so they land
 * in the new folder. Reply and H.Until run frames until the engine settles, and Board keeps only
 * the grid from the host's show output so two boards can be compared. The last test calls
 * ClientAsyncHttp directly against a local HttpListener.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using Joker.Network;
using UnityEngine;
using Xunit;

public class OfflineTests
{
    /// <summary>
    /// Game.mode and Game.isMirror are statics that H.Start leaves untouched, so they must be set
    /// before the chess scene loads for it to start in that mode.
    /// </summary>
    static void Chess(Game.Mode mode)
    {
        Game.mode = mode;
        Game.isMirror = false;
        H.Start("chess");
    }

    /// <summary>
    /// H.Start switches to a new data folder, so prefs written before it would go to the old
    /// folder's file. Writing them after it and then loading the scene again lets the scene see
    /// these values.
    /// </summary>
    static void Load(string scene, params (string key, int value)[] prefs)
    {
        H.Start("enter");
        foreach (var (k, v) in prefs) PlayerPrefs.SetInt(k, v);
        H.Do("load " + scene);
    }

    /// <summary>
    /// nMoveNum is 1 at the start position, as the undo checks show, so 3 means the player's move
    /// plus the engine's reply. The other two flags keep the wait going until no move is still
    /// animating or being searched.
    /// </summary>
    static void Reply(int n) => H.Until(() => Position.nMoveNum == n && !Game.isMove && !Game.computerThinking);

    /// <summary>
    /// Cuts the output at the row labelled 9, so only the board grid is compared. If show printed
    /// no such row, IndexOf gives -1 and the slice throws.
    /// </summary>
    static string Board()
    {
        var s = H.Show();
        return s[s.IndexOf("\n9 ")..];
    }

    /// <summary>
    /// Takes line number level, counted from zero, of Resources/book&lt;book&gt;.txt beside the
    /// test assembly and drops its first space-separated field. For example, "x a b" gives "a b". A
    /// line with no space makes the index throw.
    /// </summary>
    static string Fen(int book, int level) => File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "book" + book + ".txt"))[level].Split(' ', 2)[1];

    /// <summary>Against the engine: a reply, undo of two plies, a hint, a banned reply replaced, mirror; undo again after leaving mid-undo.</summary>
    [Fact]
    public void PlayAgainstEngine()
    {
        Chess(Game.Mode.SingePlayerGame);
        H.Do("move h2e2");
        Reply(3);
        Assert.Contains("2 . C . . C . . . .", Board());
        // Undo takes back both plies, so the count falls from 3 to 1 once the wait has run its
        // frames.
        H.Do("call UI.Undo", "wait 1.2");
        Assert.Equal(1, Position.nMoveNum);
        // One hint is added first so the button has one to spend, and n is read after that. The
        // hint plays the player's move, so the engine replies and the count again reaches 3.
        Prompt.AddPrompt(1);
        int n = Prompt.getPromptTimes();
        H.Do("call Prompt.PromptButton");
        Reply(3);
        Assert.Equal(n - 1, PlayerPrefs.GetInt("PromptTimes"));
        Assert.Contains("(" + (n - 1) + ")", H.Text("PromptText"));
        int reply = Position.GetLastMove();
        // Banning replaces the engine's reply: the count stays at 3 but the last move must differ
        // from the one saved before.
        H.Do("call UI.Banmove");
        Reply(3);
        Assert.NotEqual(reply, Position.GetLastMove());
        var b = Board();
        // Mirroring moves the object named 16 on screen to y 9, yet show prints the same grid, so
        // only the display flips.
        H.Do("call UI.MirrorButton");
        Assert.Equal(9, GameObject.Find("16").transform.position.y);
        Assert.Equal(b, Board());
        // The second mirror restores the view. The undo is then cut off by reloading chess, and
        // the next undo must still bring the count back to 1.
        H.Do("call UI.MirrorButton", "call UI.Undo", "load chess", "move h2e2");
        Reply(3);
        H.Do("call UI.Undo", "wait 1.2");
        Assert.Equal(1, Position.nMoveNum);
    }

    /// <summary>Two players on one phone: taps for both sides, an illegal move refused, a mate shown.</summary>
    [Fact]
    public void TwoPlayersOnePhone()
    {
        Chess(Game.Mode.DoublePlayerGame);
        H.Do("move b2b4", "move d9e8");
        var b = Board();
        // The red rook on a0 would pass its own pawn on a3, so the move is refused and the grid
        // must match the one saved before.
        H.Do("move a0a5");
        Assert.Equal(b, Board());
        // The last capture on g9 ends the game, and show prints the red-side win text.
        H.Do("move b4g4", "move c9a7", "move g4g9");
        Assert.True(Game.isGameOver);
        Assert.Contains("红方胜", H.Show());
        Assert.Contains("9 r n . . k a C n r", Board());
    }

    /// <summary>Rating test: the level sets the depth, an unfinished game costs 25, a win adds to the score.</summary>
    [Fact]
    public void RatingTest()
    {
        Game.mode = Game.Mode.Evaluate;
        Load("chess", ("score", 1300), ("finished", 1), ("evaluateLevel", 4), ("loss", 0), ("win", 0));
        // Dropdown index 2 gives search depth 3.
        H.Do("pick LevelDropdown 2");
        Assert.Equal(3, Game.depth);
        H.Do("move h2e2");
        Reply(3);
        // Leaving after one move counts as an unfinished game: 1300 - 25 = 1275 and one loss,
        // while the depth stays 3.
        H.Do("load chess");
        Assert.Equal((1275, 1, 3), (PlayerPrefs.GetInt("score"), PlayerPrefs.GetInt("loss"), Game.depth));
        Assert.Equal("积分:1275", H.Text("ScoreText"));
        // From this set position b7b9 mates. The win adds 24 (1275 to 1299), and win and finished
        // become 1.
        H.Do("call UI.ReadFen 3k5/R8/1R7/9/9/9/9/9/9/4K4 w", "move b7b9");
        Assert.True(Game.isGameOver);
        Assert.Equal((1299, 1, 1), (PlayerPrefs.GetInt("score"), PlayerPrefs.GetInt("win"), PlayerPrefs.GetInt("finished")));
        Assert.Equal("积分:1299", H.Text("ScoreText"));
        // Score code 2 records a draw, leaving win and loss at 1.
        H.Do("call ScoreSystem.AddScore 2");
        Assert.Equal((1, 1, 1), (PlayerPrefs.GetInt("draw"), PlayerPrefs.GetInt("win"), PlayerPrefs.GetInt("loss")));
    }

    /// <summary>Puzzle levels: level 1 loads, its mate unlocks level 2, Next opens it; Next while the engine searches drops its answer.</summary>
    [Fact]
    public void PuzzleLevels()
    {
        Load("challenge", ("maxLevel0", 0), ("chessBookIndex0", 0));
        H.Do("call Challenge.OnEndGameButton");
        Assert.Equal(Game.Mode.Challenge, Game.mode);
        Assert.Equal("第1关", H.Text("LevelNum"));
        Assert.Equal(Fen(0, 0), Position.startFen);
        H.Do("move c5d7");
        Reply(3);
        // The second player move mates and raises maxLevel0 to 1, which lets Next open level 2.
        H.Do("move b2b8");
        Assert.True(Game.isGameOver);
        Assert.Equal(1, MyTextAsset.getMaxLevel(0));
        H.Do("call UI.Next");
        Assert.Equal("第2关", H.Text("LevelNum"));
        Assert.Equal(Fen(0, 1), Position.startFen);
        // Raising maxLevel0 to 2 makes level 3 reachable. Host.Do runs no frames, unlike H.Do, so
        // the engine is still searching when Next is pressed. A stale answer would then show up as
        // an illegal move on the new board.
        PlayerPrefs.SetInt("maxLevel0", 2);
        Host.Do("move c6c8");
        Assert.DoesNotContain("Illegal move", H.Printed("call UI.Next", "wait 1"));
        Assert.Equal((Fen(0, 2), 1), (Position.startFen, Position.nMoveNum));
    }

    /// <summary>Set-up: pieces from the box onto the board, Finish starts a game against the engine.</summary>
    [Fact]
    public void SetUpAndPlay()
    {
        Game.isMirror = false;
        H.Start("enter");
        H.Do("call Base.OnPlaceGameButton");
        Assert.Equal(Game.Mode.PlaceGame, Game.mode);
        // Each pair taps a box piece and then a square. The pieces land on e0, d9 and a1, which
        // the expected FEN shows as K, k and R, and tapping Finish switches to play against the
        // engine.
        H.Do("board 16", "board e0", "board 32", "board d9", "board 23", "board a1", "tap Finish");
        Assert.Equal(Game.Mode.SingePlayerGame, Game.mode);
        Assert.Equal("3k5/9/9/9/9/9/9/9/R8/4K4 w", Position.startFen);
        H.Do("move a1a2");
        Reply(3);
        // After a1a2 the engine's reply moves the black king from d9 to d8.
        Assert.Contains("8 . . . k . . . . .", Board());
    }

    /// <summary>Replay: a saved game with a comment (Next, Comment, Previous, Auto, Auto again after leaving mid-play), then an xqf game with a variation.</summary>
    [Fact]
    public void ReplaySavedGame()
    {
        Chess(Game.Mode.SingePlayerGame);
        var dir = Directory.CreateDirectory(Path.Combine(H.Data, "pgn")).FullName;
        string fen = Open.OpenFen[0];
        // The saved game is one line: the FEN and fields split by "|", with moves as the integers
        // from H.Mv. A second line follows with a number in braces and the comment text, and the
        // comment shows once Next has reached ply count 2.
        File.WriteAllText(Path.Combine(dir, "a.pgn"), $"{fen}|0|{H.Mv("h2e2")}|{H.Mv("h9g7")}\n{{1}} 炮二平五\n");
        H.Do("call UI.LoadButton", "tap NextButton");
        Assert.Equal((Game.Mode.DaPu, 2), (Game.mode, Position.nMoveNum));
        H.Do("tap CommentButton");
        Assert.Equal("炮二平五", H.Text("CommentText"));
        // Tapping the comment button again hides the comment. Auto then plays from the previous
        // ply until the count is 3 and the button text is back to "自动".
        H.Do("tap CommentButton", "tap PreviousButton", "call DaPu.Auto");
        H.Until(() => Position.nMoveNum == 3 && DaPu.instance.AutoButtonText.text == "自动");
        Assert.Contains("7 . c . . . . n c .", Board());
        // Auto is started, then cut off by reloading the scene. A second Auto in the new scene
        // must still reach ply 3 within 1.5 s.
        H.Do("tap PreviousButton", "tap PreviousButton", "call DaPu.Auto", "load chess", "call UI.LoadButton", "call DaPu.Auto", "wait 1.5");
        Assert.Equal(3, Position.nMoveNum);
        // Each field now carries "#" and a number, and a third move, b2e2, is added.
        File.WriteAllText(Path.Combine(dir, "b.pgn"), $"{fen}|0#4|{H.Mv("h2e2")}#6|{H.Mv("h9g7")}#0|{H.Mv("b2e2")}#1\n{{3}} 变着\n");
        H.Do("call UI.LoadButton", "tap NextButton");
        Assert.Contains("Text: 2", H.Show());
        // Picking spinner item 1 follows the b2e2 line: rank 2 shows cannons on e2 and h2, and the
        // comment tied to 3 appears.
        H.Do("call Spinner.OnClickItem 1", "tap CommentButton");
        Assert.Equal("变着", H.Text("CommentText"));
        Assert.Contains("2 . . . . C . . C .", Board());
    }

    /// <summary>Saving: UI.SaveButton writes the game to XQ_PGN_DIR; Load plays it back to the same board.</summary>
    [Fact]
    public void SaveGame()
    {
        Chess(Game.Mode.SingePlayerGame);
        var dir = Path.Combine(H.Data, "saved");
        // The variable is process-wide, so it is cleared in finally to keep it out of later tests.
        Environment.SetEnvironmentVariable("XQ_PGN_DIR", dir);
        try
        {
            H.Do("move h2e2");
            Reply(3);
            var b = Board();
            H.Do("call UI.SaveButton");
            Assert.StartsWith("棋手VS电脑", Path.GetFileName(Assert.Single(Directory.GetFiles(dir))));
            // Two Next taps replay both plies, and each wait lets a move finish before the next
            // tap.
            H.Do("load chess", "call UI.LoadButton", "tap NextButton", "wait 0.2", "tap NextButton", "wait 0.2");
            Assert.Equal(b, Board());
        }
        finally { Environment.SetEnvironmentVariable("XQ_PGN_DIR", null); }
    }

    /// <summary>Pause and resume: the game kept at pause comes back into a reloaded scene.</summary>
    [Fact]
    public void PauseAndResume()
    {
        Chess(Game.Mode.SingePlayerGame);
        H.Do("move h2e2");
        Reply(3);
        var b = Board();
        // Reloading the scene gives a new game, so the board differs until resume brings back the
        // one saved at pause.
        H.Do("pause", "load chess");
        Assert.NotEqual(b, Board());
        H.Do("resume");
        Assert.Equal(b, Board());
        Assert.Equal(3, Position.nMoveNum);
    }

    /// <summary>Settings: the four switches kept, the picked picture on the chess board; the board effect gated by levels.</summary>
    [Fact]
    public void SettingsAndBoardEffect()
    {
        Game.mode = Game.Mode.SingePlayerGame;
        Load("setting", ("isBgmOpen", 1), ("isSoundOpen", 1), ("isCustomBoard", 0), ("isFloatPiece", 0), ("maxLevel0", 10), ("boardIndex", -1));
        H.Do("call Setting.OnBgmButton", "call Setting.OnSoundButton", "call Setting.OnCustomBoardButton", "call Setting.OnFloatPieceButton", "load setting");
        // Each switch is pressed once and the scene is reloaded: the two that were on now read
        // "关闭" and the two that were off read "开启".
        Assert.Equal("关闭 关闭 开启 开启", string.Join(" ", new[] { "BgmText", "SoundText", "CustomBoardText", "FloatPieceText" }.Select(H.Text)));
        var png = Path.Combine(H.Data, "board.png");
        // The stub encoder writes a 3 by 2 PNG. The stub WWW later names the loaded texture after
        // the file without its extension, hence "board".
        File.WriteAllBytes(png, new Texture2D(3, 2).EncodeToPNG());
        H.Do("call Setting.OnSelectPicButton");
        Assert.Equal("file://" + png, PlayerPrefs.GetString("BoardPicPath"));
        H.Do("load chess");
        Assert.Equal("board", H.Find<Renderer>("Board").material.mainTexture.name);
        // With maxLevel0 at 10, the first Next gives a board with an OK button. The second Next
        // gives one without it, showing its condition, level 20, instead.
        H.Do("load select", "call Select.next");
        Assert.NotNull(GameObject.Find("OKButton"));
        H.Do("call Select.next");
        Assert.Null(GameObject.Find("OKButton"));
        Assert.Equal("挑战第20关", H.Text("conditionText"));
        // Going back to the first board and pressing OK stores index 0 and returns to the setting
        // scene.
        H.Do("call Select.previous", "call Select.OK");
        Assert.Equal(("setting", 0), (H.Scene(), PlayerPrefs.GetInt("boardIndex")));
    }

    /// <summary>Sound: a piece picked plays its sound only when sound is on.</summary>
    [Fact]
    public void SoundSwitchedOff()
    {
        Game.mode = Game.Mode.SingePlayerGame;
        Game.isMirror = false;
        foreach (var on in new[] { false, true })
        {
            Load("chess", ("isSoundOpen", on ? 1 : 0));
            H.Do("board h2");
            // In the stub, isPlaying stays true from Play until Stop, so it shows right away
            // whether the selection played its sound.
            Assert.Equal(on, Sound.instance.select.isPlaying);
        }
    }

    /// <summary>Rank: ten rows in each column, the lists switch without stacking.</summary>
    [Fact]
    public void Rank()
    {
        H.Start("rank");
        foreach (var (call, shown) in new[] { ("", "1300"), ("GetChallengeInfo", "测试1"), ("GetEvaluateInfo", "1291") })
        {
            if (call != "") H.Do("call Rank." + call);
            var s = H.Show().Split('\n');
            // The counts are checked after each switch, so rows left over from an earlier list
            // would push them above 10 and 10.
            Assert.Equal((10, 10, 7), (s.Count(l => l.StartsWith("nameItem")), s.Count(l => l.StartsWith("scoreItem")), s.Count(l => l.StartsWith("rankItem"))));
            Assert.Contains(s, l => l.EndsWith(": " + shown));
        }
    }

    /// <summary>Info: the rating record from PlayerPrefs, then the puzzle levels reached.</summary>
    [Fact]
    public void Info()
    {
        Load("info", ("score", 1350), ("win", 3), ("loss", 1), ("draw", 0), ("maxLevel0", 4), ("maxLevel1", 0), ("maxLevel2", 0), ("maxLevel3", 2));
        // Four games are counted (3 + 1 + 0), and 3 wins of 4 give 75%.
        Assert.Equal("1350 3 1 0 4 75%", string.Join(" ", new[] { "scoreText", "winText", "lossText", "drawText", "sumText", "rateText" }.Select(H.Text)));
        H.Do("call Info.ChallengeButton");
        Assert.Null(GameObject.Find("scoreText"));
        // Each level shown is the stored maxLevel plus one: 4, 0, 0 and 2 become 5, 1, 1 and 3.
        Assert.Equal("第5关 第1关 第1关 第3关", string.Join(" ", Enumerable.Range(0, 4).Select(i => H.Text("challengeText" + i))));
    }

    /// <summary>Sign: the floating piece's time, as the shop adds it (milliseconds), and permanent beyond 10000 h.</summary>
    [Fact]
    public void Sign()
    {
        void Add(float ms) => Activity.Call("addFloatWinTime", new object[] { ms });
        // Subtracting the current time, read in seconds and turned into milliseconds, brings the
        // total to zero, so the next addition is the whole amount. 3723000 ms is 3723 s, that is 1
        // h 2 min 3 s.
        Add(-1000 * (float)Activity.Call("getFloatWinTime", null));
        Add(3723000);
        H.Start("sign");
        Assert.Equal("1小时2分3秒", H.Text("time"));
        // Ten years is 87600 h, beyond the 10000 h limit, so the text turns to permanent use.
        Add(3600000f * 24 * 365 * 10);
        H.Do("load sign");
        Assert.Equal("您已经获得永久使用权", H.Text("time"));
    }

    /// <summary>Share: a PNG of the screen in persistentDataPath handed to the phone's OpenImage.</summary>
    [Fact]
    public void ShareScreenshot()
    {
        Chess(Game.Mode.SingePlayerGame);
        var o = H.Printed("call UI.Share", "wait 0.3");
        var png = Assert.Single(Directory.GetFiles(H.Data, "Screenshot*.png"));
        Assert.Contains("OpenImage: " + png, o);
        Assert.Equal("\x89PNG", Encoding.Latin1.GetString(File.ReadAllBytes(png), 0, 4));
    }

    /// <summary>ClientAsyncHttp: a reply, a time-out and a refused connection, against a listener on 127.0.0.1.</summary>
    [Fact]
    public void HttpClient()
    {
        // Binding to port 0 lets the system pick a free port. The listener is then stopped, so
        // nothing is listening on that port until it is used.
        int Port() { var l = new TcpListener(IPAddress.Loopback, 0); l.Start(); int p = ((IPEndPoint)l.LocalEndpoint).Port; l.Stop(); return p; }
        string url = "http://127.0.0.1:" + Port() + "/";
        var http = new HttpListener();
        http.Prefixes.Add(url);
        http.Start();
        try
        {
            Task.Run(async () =>
            {
                while (true)
                {
                    var c = await http.GetContextAsync();
                    // A request to /slow is never answered, so the client's time limit runs out.
                    // Every other path echoes its body after "echo ", and /error also gets status
                    // 500.
                    if (c.Request.Url.AbsolutePath == "/slow") continue;
                    var b = Encoding.UTF8.GetBytes("echo " + new StreamReader(c.Request.InputStream).ReadToEnd());
                    if (c.Request.Url.AbsolutePath == "/error") c.Response.StatusCode = 500;
                    c.Response.OutputStream.Write(b);
                    c.Response.Close();
                }
            });
            string got = null;
            bool timedOut = false, refused = false, failed = false;
            ClientAsyncHttp.Create(url + "ok", "hi", s => got = s, 5).Request();
            Assert.True(Engine.RunUntil(() => got != null, 5));
            var slow = ClientAsyncHttp.Create(url + "slow", "x", _ => failed = true, 1.5f);
            slow.OnRequestTimeOut = () => timedOut = true;
            slow.OnConnectFailed = () => failed = true;
            slow.Request();
            // A second Port() call gives a port with no listener, so the connection is refused.
            var none = ClientAsyncHttp.Create("http://127.0.0.1:" + Port() + "/", "x", _ => failed = true, 2);
            none.OnConnectFailed = () => refused = true;
            none.OnRequestTimeOut = () => failed = true;
            none.Request();
            // A 500 reply must end in OnConnectFailed, not in the success callback.
            var error = ClientAsyncHttp.Create(url + "error", "x", _ => failed = true, 5);
            bool errored = false;
            error.OnConnectFailed = () => errored = true;
            error.OnRequestTimeOut = () => failed = true;
            error.Request();
            Assert.True(Engine.RunUntil(() => timedOut && refused && errored, 5), $"{timedOut} {refused} {errored}");
            // Two more seconds of frames give any late success or second callback time to set
            // failed before the final checks.
            Engine.Run(2);
            Assert.Equal("echo hi", got);
            Assert.False(failed);
        }
        finally { http.Stop(); }
    }
}
