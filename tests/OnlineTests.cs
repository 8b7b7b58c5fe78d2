using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The online jobs end to end: the host's scenes, the real Net, the in-process server; a second host for a table.</summary>
public class OnlineTests : IDisposable
{
    Process two;

    public void Dispose()
    {
        if (two != null && !two.HasExited) two.Kill();
    }

    static void See(string text) => H.Until(() => H.Show().Contains(text));

    static void To(string scene) => H.Until(() => H.Scene() == scene);

    static string Field(string name) => H.Find<InputField>(name).text;

    void Two(params string[] lines)
    {
        two = H.Second("login");
        Tell("tap oneKeyRegister");
        Sees("scene: enter");
        Tell(lines);
    }

    void Tell(params string[] lines)
    {
        foreach (var l in lines) two.StandardInput.WriteLine(l);
    }

    void Sees(string text)
    {
        lock (H.Out) H.Out.Clear();
        var t = Stopwatch.StartNew();
        H.Until(() =>
        {
            lock (H.Out) if (H.Out.Any(l => l.Contains(text))) return true;
            if (t.ElapsedMilliseconds > 300) { t.Restart(); Tell("show"); }
            return false;
        });
    }

    /// <summary>One-key register; a wrong password shows the server's text and stays; the right one logs in; remembered, then auto login.</summary>
    [Fact]
    public void LoginWrongPasswordRememberAndAutoLogin()
    {
        H.Start("login");
        H.Do("tap oneKeyRegister");
        To("enter");
        string user = PersonalInfo.username, pwd = PlayerPrefs.GetString("password");
        H.Do("load login", "type username " + user, "type password x" + pwd, "tap login");
        See("message text: 密码错误");
        Assert.Equal("login", H.Scene());
        PersonalInfo.username = null;
        H.Do("type password " + pwd, "tap rememberToggle", "tap login");
        To("enter");
        Assert.Equal(user, PersonalInfo.username);
        H.Do("load login");
        H.Until(() => Field("password") == pwd);
        Assert.Equal(user, Field("username"));
        PersonalInfo.username = null;
        H.Do("tap autoLoginToggle", "load login");
        To("enter");
        Assert.Equal(user, PersonalInfo.username);
    }

    /// <summary>Differing passwords refused; a register with a referrer logs in, and its gift carries the referral bonus.</summary>
    [Fact]
    public void RegisterChecksPasswordsAndKeepsReferrer()
    {
        H.Login();
        string referrer = PersonalInfo.username;
        H.Do("load register", "type username bob", "type password a1", "type confirmPassword a2", "tap regist");
        See("message text: 两次输入的密码不一致");
        H.Do("type confirmPassword a1", "type retailUser " + referrer, "tap regist");
        To("enter");
        Assert.NotEqual(referrer, PersonalInfo.username);
        H.Do("load chooseRoom", "call ChooseRoom.Gift");
        See("恭喜您获得了2000个金币");
    }

    /// <summary>A server that needs a newer version: the update message, whose OK opens updataUrl.</summary>
    [Fact]
    public void VersionCheckOpensUpdateUrl()
    {
        Environment.SetEnvironmentVariable("XQ_MIN_VERSION", "" + (Setting.versionCode + 1));
        try { H.Start("login"); } finally { Environment.SetEnvironmentVariable("XQ_MIN_VERSION", null); }
        See("message text: 当前版本过低");
        Assert.Contains("OpenURL https://games.example/xiangqi.apk", H.Printed("tap ok"));
    }

    /// <summary>Lobby: score and coins, nickname (empty refused), the gift once, the 20-coin gates, make money, exit turns auto login off.</summary>
    [Fact]
    public void LobbyNicknameGiftGatesMakeMoneyExit()
    {
        H.Login();
        PlayerPrefs.SetInt("isAutoLogin", 1);
        H.Do("load chooseRoom");
        Assert.Equal(("0", "100"), (H.Text("score"), H.Text("coin")));
        H.Do("tap ChangeNickName", "type ChangeNickNameInputField", "call ChooseRoom.OK");
        See("message text: 昵称不能为空");
        H.Do("tap ChangeNickName", "type ChangeNickNameInputField 小明", "call ChooseRoom.OK");
        H.Until(() => H.Text("nameText") == "小明");
        H.Do("call ChooseRoom.Gift");
        See("恭喜您获得了1000个金币");
        Assert.Equal("1100", H.Text("coin"));
        H.Do("call ChooseRoom.Gift");
        See("message text: 您已经领取过新手礼包");
        PersonalInfo.coin = 19;
        foreach (var b in new[] { "endGame", "CreateRoom", "AddRoom" })
        {
            H.Do("tap ok", "tap " + b);
            See("message text: 您的金币不足");
            Assert.Equal("chooseRoom", H.Scene());
        }
        H.Do("call ChooseRoom.MakeMoney");
        See("双方都可以多获得一千金币");
        H.Do("call ChooseRoom.Exit");
        Assert.Equal(("login", 0), (H.Scene(), PlayerPrefs.GetInt("isAutoLogin")));
    }

    /// <summary>Friend room: create and join refused under 20 coins; create opens the set-up in Place mode 1, join the table-number screen.</summary>
    [Fact]
    public void FriendRoomGates()
    {
        H.Login();
        Place.mode = 0;
        PersonalInfo.coin = 19;
        H.Do("load friendRoom");
        Assert.Equal("19", H.Text("coin"));
        H.Do("tap CreateRoom");
        See("message text: 您的金币不足");
        H.Do("tap ok", "tap AddRoom");
        See("message text: 您的金币不足");
        PersonalInfo.coin = 20;
        H.Do("load friendRoom", "tap CreateRoom");
        Assert.Equal(("chess", Game.Mode.PlaceGame, 1), (H.Scene(), Game.mode, Place.mode));
        H.Do("load friendRoom", "tap AddRoom");
        Assert.Equal("inputRoomNum", H.Scene());
    }

    /// <summary>Shop: hints, floating piece by the hour and for good, the gold board, each paid in coins; refused when too few.</summary>
    [Fact]
    public void ShopPaysInCoinsAndRefusesTooFew()
    {
        Environment.SetEnvironmentVariable("XQ_NEW_COINS", "20300");
        try { H.Login(); } finally { Environment.SetEnvironmentVariable("XQ_NEW_COINS", null); }
        H.Do("load shop");
        void Pay(string goods, int more, int coins, string text)
        {
            H.Do("call Shop." + goods);
            for (int i = 0; i < more; i++) H.Do("call Buy.Add");
            H.Do("call Buy.OK");
            See(text);
            Assert.Equal(coins, PersonalInfo.coin);
        }
        Pay("PromptButton", 1, 20260, "成功购买了2次提示机会");
        Assert.Equal(5, Prompt.getPromptTimes());
        Pay("FloatPieceDay", 2, 19963, "成功购买悬浮棋子3小时使用权");
        Pay("FloatPiece", 0, 9963, "成功购买悬浮棋子永久使用权");
        Assert.Equal(1, PlayerPrefs.GetInt("isFloatPiece"));
        Pay("boardButton", 0, 4963, "成功开启黄金棋盘");
        Assert.Equal("Memory://board_3", PlayerPrefs.GetString("BoardPicPath"));
        Pay("boardButton", 0, 4963, "金币不足");
    }

    static void Create(string name, int price, params string[] setUp)
    {
        H.Do("tap Create", "tap Init");
        H.Do(setUp);
        H.Do("type endGameName " + name, "type price " + price, "tap Finish");
        To("endGame");
    }

    /// <summary>Market: puzzles made from the set-up, listed under all and mine (none shown when one has none), paged; bought, tried again, won and paid; settled by the owner, and gone from the list; an empty next page keeps the cells shown.</summary>
    [Fact]
    public void EndGameMarketCreateListBuyWinSettle()
    {
        H.Login();
        string owner = PersonalInfo.username, pwd = PlayerPrefs.GetString("password");
        H.Do("load chooseRoom", "call ChooseRoom.Gift");
        H.Until(() => PersonalInfo.coin == 1100);
        H.Do("tap endGame");
        for (int i = 1; i <= 4; i++) Create("p" + i, 20);
        Create("mate", 30, "tap Clean", "board 16", "board d0", "board 32", "board e9", "board 23", "board a8", "board 24", "board b1");
        Assert.Equal(990, PersonalInfo.coin);
        H.Do("tap My");
        See("nameText: p4");
        Assert.Contains("挑战数:0", H.Show());
        H.Do("tap All");
        See("nameText: p4");
        H.Do("call EndGame.OnClickNext");
        See("nameText: mate");
        Assert.DoesNotContain("nameText: p1", H.Show());

        H.Do("load login", "tap oneKeyRegister");
        To("enter");
        H.Do("load chooseRoom", "tap endGame", "tap My");
        Assert.DoesNotContain("Settlement", H.Show());
        H.Do("tap All", "call EndGame.OnClickNext");
        See("nameText: mate");
        H.Do("tap button 0");
        See("30金币挑战");
        H.Do("call EndGameMenu.OnClickEndGameChallenge");
        H.Until(() => PersonalInfo.coin == 70);
        H.Do("move a8a7");
        H.Until(() => Position.sdPlayer == 0 && !Game.computerThinking && !Game.isMove);
        H.Do("call EndGameMenu.OnClickAgain", "call EndGameMenu.OnClickEndGameChallenge");
        H.Until(() => PersonalInfo.coin == 40);
        H.Do("move b1b9");
        See("恭喜您赢得了60金币");
        Assert.Equal(100, PersonalInfo.coin);

        H.Do("load login", "type username " + owner, "type password " + pwd, "tap login");
        To("enter");
        H.Do("load chooseRoom", "tap endGame", "tap My", "call EndGame.OnClickNext");
        See("挑战数:2");
        H.Do("tap Settlement");
        See("恭喜您获得了30个金币");
        Assert.Equal(1020, PersonalInfo.coin);
        Assert.DoesNotContain("挑战数", H.Show());
        H.Do("call EndGame.OnClickPrevious", "wait 0.3", "call EndGame.OnClickNext", "wait 0.3", "tap button 0");
        See("20金币挑战");
    }

    void PublicTable()
    {
        H.Login();
        H.Do("load chooseRoom", "tap room5");
        See("name0: ");
        Two("load chooseRoom", "tap room5");
        See("name1: ");
        H.Do("tap startButton");
        Tell("tap startButton");
        H.Until(() => !Game.isGameOver);
    }

    /// <summary>Public room, two hosts: moves cross both ways with each side's own clock; a draw refused, then accepted.</summary>
    [Fact]
    public void PublicRoomMovesClocksAndDraw()
    {
        PublicTable();
        H.Do("wait 3", "move h2e2");
        Sees("2 . C . . C . . . .");
        Sees("allTime0: 9:59");
        Tell("move h7e7");
        See("7 . c . . c . . . .");
        H.Until(() => H.Text("allTime0").StartsWith("9:5"));
        H.Do("tap menu", "tap drawButton");
        Sees("对方提出和棋");
        Tell("tap cancel");
        See("message text: 对方拒绝和棋");
        H.Do("tap menu", "tap drawButton");
        Sees("对方提出和棋");
        Tell("tap ok");
        See("m_Text: 和棋");
        Assert.True(Game.isGameOver);
        Assert.Contains("startButton", H.Show());
    }

    /// <summary>Public room, two hosts: a resignation after one's own move, with coin and score changes; its box left alone brings start back; the next game takes taps; the other leaves (fled); change table.</summary>
    [Fact]
    public void PublicRoomResignLeaveAndChangeTable()
    {
        PublicTable();
        H.Do("move h2e2");
        Sees("2 . C . . C . . . .");
        H.Do("tap menu", "tap lossButton");
        See("金币:95(-5)");
        Sees("积分:10(+10) / 金币:105(+5)");
        Tell("tap ok");
        H.Do("wait 10");
        Assert.Contains("startButton", H.Show());
        H.Do("tap startButton");
        H.Until(() => !Game.isGameOver);
        H.Do("move h2e2");
        Assert.Contains("2 . C . . C . . . .", H.Show());
        Tell("tap menu", "tap exitButton");
        See("逃跑 / 积分:10(+10) / 金币:100(+5)");
        int table = PersonalInfo.TableId;
        H.Do("tap cancel", "tap changeTable");
        H.Until(() => PersonalInfo.TableId != table);
    }

    /// <summary>Private table from the set-up (clocks, stake), invitation copied, joined by number (a bad one refused), started from the set-up; a mate makes the mated side send its loss.</summary>
    [Fact]
    public void PrivateTableFromSetUpJoinedByNumberAndWonByMate()
    {
        H.Login();
        H.Do("load chooseRoom", "tap CreateRoom", "tap Clean", "board 16", "board d0", "board 32", "board e9", "board 23", "board a8", "board 24", "board b7", "type tableCoin 30");
        foreach (var (clock, m, s) in new[] { ("allTime", 5, 0), ("moveTime", 1, 0), ("countdownTime", 0, 30) })
            H.Do($"type {clock}Minutes {m}", $"type {clock}Seconds {s}");
        H.Do("tap Finish");
        See("底注:30");
        string table = PersonalInfo.TableId.ToString("000000");
        Assert.Contains("Clipboard: 快来象棋神域好友专区" + table + "号房间和我下棋吧，底注30金币。", H.Printed("tap inviteFriend"));
        Two("load inputRoomNum", "type roomNum x", "call InputRoomNum.OK");
        Sees("message text: 请输入正确的房间号");
        Tell("type roomNum " + PersonalInfo.TableId, "call InputRoomNum.OK");
        See("name1: ");
        Sees("allTime0: 5:00");
        H.Do("tap startButton");
        Tell("tap startButton");
        H.Until(() => !Game.isGameOver);
        Sees("7 . R . . . . . . .");
        int coin = PersonalInfo.coin;
        H.Do("move b7b9");
        H.Until(() => PersonalInfo.coin == coin + 30);
        See("金币:" + PersonalInfo.coin + "(+30)");
    }
}
