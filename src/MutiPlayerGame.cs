/*
 * Runs a networked two-player chess game. SubclassStart wires server push handlers (resignation,
 * draw offers and replies, opponent moves, opponent flight, table and reconnection notices) and
 * the menu buttons, then requests a seat with EnterRoom. Table notices decide which color is
 * local, and the other color is flagged as the "computer" side. When SwitchGo hands the turn to
 * that side, TurnToComputer posts the local player's last move to the server, and the opponent's
 * move returns through the 2010 push into ComputerGo. The shared Game.isGameOver flag gates play:
 * it stays true until a notice reports both players ready, and setGameOver sets it again when a
 * game ends.
 */
using UnityEngine;
using scut.network;
using System;
using UnityEngine.UI;

public class MutiPlayerGame : Game
{
    public MutiPlayerGame()
    {
    }
    public override void SubclassStart()
    {
   
        Position.init(3);
        //显示走法数

        UI.instance.MoveNumText.SetActive(true);
		if (Game.mode == Game.Mode.MutiPlayerGame) {//多人模式
			UI.instance.SetMode (Game.Mode.MutiPlayerGame);
		}
        Net.Instance.setPromptListener(PromptMessage);
        // Resignation push: the score and coin totals are overwritten from the server. ShowWiner
        // receives the local color when the losing user id is ours and the other color otherwise,
        // and its returned text becomes the tip shown with the score and coin changes.
        Action1009.setPushListening(actionResult =>
        {
            print("收到认输信息");
            int LossUserId = (int)actionResult["LossUserId"];
            string LossNickName = actionResult["LossNickName"].ToString();
            PersonalInfo.coin = (int)actionResult["GameCoin"];
            PersonalInfo.score = (int)actionResult["ScoreNum"];
            int InsScoreNum = (int)actionResult["InsScoreNum"];
            int InsCoinNum = (int)actionResult["InsCoinNum"];
            string tip = string.Empty;
            if (LossUserId == PersonalInfo.UserId)
            {
                tip = ShowWiner(Game.myColor);
            }
            else
            {
                tip = ShowWiner(1 - Game.myColor);
            }
            setGameOver(InsScoreNum, InsCoinNum, tip);
        }
        );

        //主动求和
        Action1011.setPushListening(actionResult =>
        {
            // Draw offer from the opponent: both answers reply with action 1012, Op 1 from the
            // confirm callback and Op 0 from the other one.
            UI.instance.message.ShowMessage("对方提出和棋,您是否同意？", "确定", new Vector2(0, 0), 60f, 2, () =>
            {
                NetWriter.SetUrl(GameSetting.Url);
                ActionParam actionParam = new ActionParam();
                actionParam["Op"] = 1;
                Send(1012, DefaultCallback, actionParam);
            }
            , () =>
            {
                NetWriter.SetUrl(GameSetting.Url);
                ActionParam actionParam = new ActionParam();
                actionParam["Op"] = 0;
                Send(1012, DefaultCallback, actionParam);
            }
            );
        });

        //和棋结果
        Action1013.setPushListening(actionResult =>
        {
            // Op 0 means the draw was refused, so only a prompt is shown. Op 1 ends the game with
            // no score or coin change, so setGameOver just re-shows the start button. Any other
            // value is ignored.
            int op = (int)actionResult["Op"];
            if (op == 0)
            {
                PromptMessage("对方拒绝和棋");
            }
            else if (op == 1)
            {
                Fade.instance.textFadeOut("和棋", 3);
                setGameOver();
            }

        });
        //按棋下棋
        Action2010.setPushListening(actionResult =>
        {
            // Only positive move codes are applied; Position.SRC and DST split the code into two
            // squares, and ComputerGo plays them as the remote side's move.
            int move = (int)actionResult["Move"];
            if (move > 0)
            {
                int src = Position.SRC(move);
                int dst = Position.DST(move);
                ComputerGo(src, dst);
                float currAllTime0 = (float)actionResult["currAllTime0"];
                float currAllTime1 = (float)actionResult["currAllTime1"];
                // Clock times are placed by PersonalInfo.Id: currAllTime0 goes to that index and
                // currAllTime1 goes to the other one (1 - Id).
                int sdPlayer = PersonalInfo.Id;
                UI.instance.netMenu.setAllTime(sdPlayer, currAllTime0);
                UI.instance.netMenu.setAllTime(1 - sdPlayer, currAllTime1);
            }
        });
        //逃跑游戏
        Action2013.setPushListening(actionResult => {
            int FleeUserId = (int)actionResult["FleeUserId"];
            string FleeNickName = actionResult["FleeNickName"].ToString();
            PersonalInfo.coin = (int)actionResult["GameCoin"];
            PersonalInfo.score = (int)actionResult["ScoreNum"];
            int InsScoreNum = (int)actionResult["InsScoreNum"];
            int InsCoinNum = (int)actionResult["InsCoinNum"];
            // After the opponent flees, the player panel is cleared and rebuilt with only the
            // local player's name and new score in slot 0.
            UI.instance.netMenu.clearPlayerInfo();
            UI.instance.netMenu.setPlayerName(string.Empty + PersonalInfo.NickName, 0);
            UI.instance.netMenu.setPlayerScore(string.Empty + PersonalInfo.score, 0);
            setGameOver(InsScoreNum, InsCoinNum, FleeNickName + "逃跑");

        });
        //通知
        Action2003.setPushListening(NotifyEnterTable);
        Action2015.setPushListening(NotifyReconnection);

        //开始游戏
        UI.instance.netMenu.startButton.onClick.AddListener(OnClickStart);

        //换座位
        UI.instance.netMenu.changeTable.onClick.AddListener(() =>
        {
            // With RoomId 1000, the player leaves the room and returns to the room-number entry
            // scene instead of asking the server for another table.
            if (PersonalInfo.RoomId == 1000)
            {
                ExitRoom();
                Application.LoadLevel("inputRoomNum");
            }
            else
            {
                DoAction(ActionType.ChangeTable);
            }
           
        }
        );
        //认输
        UI.instance.netMenu.lossButton.onClick.AddListener(() =>
        {
            print("主动认输");
            DoAction(ActionType.Loss);
            UI.instance.netMenu.menuButton.SetActive(false);
        }
        );
        //求和
        UI.instance.netMenu.drawButton.onClick.AddListener(() =>
        {
            DoAction(ActionType.Draw);
            UI.instance.netMenu.menuButton.SetActive(false);
        }
        );
        //退出
        UI.instance.netMenu.exitButton.onClick.AddListener(() =>
        {
            ExitRoom();
            MySceneManager.Back();
        }
        );
        //邀请好友
        UI.instance.netMenu.inviteFriend.onClick.AddListener(() =>
        {
            CopyToClipboard("快来象棋神域好友专区" + getTableId() + "号房间和我下棋吧，底注" + PersonalInfo.tableCoin + "金币。");
            PromptMessage("复制成功");
        });
        // Every push listener and button handler above is already registered when the seat request
        // is sent.
        EnterRoom();
        // Play stays blocked until a table or reconnection notice reports readyColor 2 and
        // StartGame clears this flag.
        Game.isGameOver = true;
    }
    /// <summary>
    /// Hides the start button and sends the Ready action; this method is also the confirm callback
    /// of the end-of-game message in setGameOver.
    /// </summary>
    void OnClickStart()
    {
        UI.instance.netMenu.startButton.gameObject.SetActive(false);
        UI.instance.message.InvokeSleep();
        DoAction(ActionType.Ready);
    }
    //请求进入
    void NotifyEnterTable(ActionResult actionResult)
    {
        PersonalInfo.TableId = actionResult.Get<int>("TableId");
        print("PersonalInfo.TableId:" + PersonalInfo.TableId);
        //观察者个数
        int Length = actionResult.Get<int>("Length");
        UI.instance.netMenu.clearPlayerInfo();
        for (int i = 0; i < Length; i++)
        {
            ActionResult playerAction = actionResult.Get<ActionResult>(string.Empty + i);
            int UserId = playerAction.Get<int>("UserId");
            string NickName = playerAction.Get<string>("NickName");
            int Id = playerAction.Get<int>("Id");
            if (UserId == PersonalInfo.UserId)
            {
                UI.instance.netMenu.setPlayerInfo(0, playerAction, NickName, Id);
                if (Id == 0)
                {
                    Game.isRedComputer = false;
                    Game.isBlackComputer = true;
                }
                else
                {
                    Game.isRedComputer = true;
                    Game.isBlackComputer = false;
                }
            }
            else
            {
                UI.instance.netMenu.setPlayerInfo(1, playerAction, NickName, Id);
            }
        }
        // readyColor 2 starts the game; any other value goes to WaitForStartGame, which compares
        // it with the local player's Id.
        int readyColor = actionResult.Get<int>("readyColor");
        UI.instance.NewPanelOKButton(PersonalInfo.fen, readyColor);
        if (2 == readyColor)
        {
            //棋局开始
            StartGame();
        }
        else
        {
            //等人准备
            WaitForStartGame(readyColor);
        }
        UI.instance.netMenu.initTime();
    }
    //掉线重连
    void NotifyReconnection(ActionResult actionResult)
    {
        print("掉线重连:");
        string fen = actionResult.Get<string>("fen");
        int CptDrw = actionResult.Get<int>("CptDrw");
        int MovePos = actionResult.Get<int>("MovePos");

        Position.sdPlayer = MovePos;
        print(MovePos);
        //玩家个数
        int Length = actionResult.Get<int>("Length");
        print("人数:" + Length);
        UI.instance.netMenu.clearPlayerInfo();
        for (int i = 0; i < Length; i++)
        {
            ActionResult playerAction = actionResult.Get<ActionResult>(string.Empty + i);
            int UserId = playerAction.Get<int>("UserId");
            string NickName = playerAction.Get<string>("NickName");
            int Id = playerAction.Get<int>("Id");
            if (UserId == PersonalInfo.UserId)
            {
                UI.instance.netMenu.initTime(0, (float)playerAction["currAllTime"], (float)playerAction["beginMoveTime"], Position.sdPlayer == Id);
                UI.instance.netMenu.setPlayerInfo(0, playerAction, NickName, Id);
                if (Id == 0)
                {
                    Game.isRedComputer = false;
                    Game.isBlackComputer = true;
                }
                else
                {
                    Game.isRedComputer = true;
                    Game.isBlackComputer = false;
                }
            }
            else
            {
                UI.instance.netMenu.initTime(1, (float)playerAction["currAllTime"], (float)playerAction["beginMoveTime"], Position.sdPlayer == Id);
                UI.instance.netMenu.setPlayerInfo(1, playerAction, NickName, Id);
            }
        }
        int readyColor = actionResult.Get<int>("readyColor");
        UI.instance.NewPanelOKButton(fen, readyColor);
        if (2 == readyColor)
        {
            //棋局开始
            StartGame();
        }
        else
        {
            //等人准备
            WaitForStartGame(readyColor);
        }
        Position.setCptDrw(CptDrw);
    }
    /// <summary>
    /// Zero-pads the table id to six digits, for example 42 becomes "000042"; the result is used in
    /// the room text and the invitation message.
    /// </summary>
    string getTableId()
    {
        return string.Format("{0:000000}", PersonalInfo.TableId);
    }
    void WaitForStartGame(int readyColor)
    {
        // The start button is hidden only when the ready color equals the local player's Id.
        if (readyColor == PersonalInfo.Id)
            UI.instance.netMenu.startButton.gameObject.SetActive(false);
        if (PersonalInfo.RoomId == 1000)
        {
            Fade.instance.setText("房间:" + getTableId() + " 底注:" + PersonalInfo.tableCoin);
        }
        // The clocks stop and isGameOver is set, so no move is sent while the table is waiting.
        UI.instance.netMenu.stopAllTime();
        Game.isGameOver = true;
    }
    void StartGame()
    {
        if (PersonalInfo.RoomId == 1000)
        {
            Fade.instance.fadeOut(3, 0);
        }
        UI.instance.netMenu.startButton.gameObject.SetActive(false);
        Game.isGameOver = false;
    }
    /// <summary>
    /// Copies text through the Android Java bridge by calling CopyTextToClipboard on Unity's
    /// current activity; it depends on the activity class providing that method.
    /// </summary>
    public static void CopyToClipboard(string input)
    {
        using (AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // Call  java code                                          
                jo.Call("CopyTextToClipboard", new object[] { input });
            }
        }
    }

    /// <summary>
    /// The ActionType value itself serves as the server action id, and it is sent with no
    /// parameters.
    /// </summary>
    public override void DoAction(ActionType actionType)
    {
        NetWriter.SetUrl(GameSetting.Url);
        Send(((int)actionType), DefaultCallback, null);
    }
    /// <summary>
    /// Requests a seat with action 2001 and no callback. With RoomId 1000 the invite button is
    /// shown, and Op 0 creates a table from the local time, fen and stake settings while Op 3 joins
    /// the table in PersonalInfo.TableId. Any other room uses Op 1.
    /// </summary>
    void EnterRoom()
    {
        NetWriter.SetUrl(GameSetting.Url);
        ActionParam actionParam = new ActionParam();
        actionParam["RoomId"] = PersonalInfo.RoomId;

        if (PersonalInfo.RoomId == 1000)
        {
            UI.instance.netMenu.inviteFriend.gameObject.SetActive(true);

            if (PersonalInfo.isCreateRoom)
            {
                actionParam["Op"] = 0;
                actionParam["allTime"] = (int)PersonalInfo.allTime;
                actionParam["moveTime"] = (int)PersonalInfo.moveTime;
                actionParam["countdownTime"] = (int)PersonalInfo.countdownTime;
                actionParam["fen"] = PersonalInfo.fen;
                actionParam["tableCoin"] = PersonalInfo.tableCoin;
            }
            else
            {
                actionParam["Op"] = 3;//通过房间号进入指定的桌子  3
                actionParam["TableId"] = PersonalInfo.TableId;
            }
        }
        else
        {
            UI.instance.netMenu.inviteFriend.gameObject.SetActive(false);
            actionParam["Op"] = 1;//进入房间
        }
        Send(2001, null, actionParam);
    }
    /// <summary>
    /// Thin wrapper over Net.Instance.Send; every call in this class keeps the default bShowLoading
    /// of true.
    /// </summary>
    void Send(int actionId, System.Action<ActionResult> callback, ActionParam actionParam, bool bShowLoading = true)
    {
        Net.Instance.Send(actionId, callback, actionParam, bShowLoading);
    }
    void PromptMessage(string message)
    {
        UI.instance.message.ShowMessage(message);
    }
    /// <summary>
    /// Shared callback for the actions sent here; it only logs, so the content of the server reply
    /// is not used.
    /// </summary>
    void DefaultCallback(ActionResult actionResult)
    {
        Debug.Log("进入房间");

        if (actionResult != null)
        {
            Debug.Log("actionResult != null");
        }
    }

    /// <summary>
    /// Draws only print. On any other end, the sound depends on isGiveUp. If the side to move is
    /// the local color, a Loss action is sent; otherwise TurnToComputer posts the final move to the
    /// server.
    /// </summary>
    public override void gameover(bool isDraw, bool isGiveUp)
    {
        if (isDraw == true)
        {
            print("和棋");
        }
        else
        {
            if (isGiveUp)
            {
                Sound.instance.Play(Sound.soundName.win);
            }
            else
            {
                Sound.instance.Play(Sound.soundName.juesha);
            }
            if (Game.myColor == Position.sdPlayer)
            {
                print("输棋认输");
                DoAction(ActionType.Loss);
            }
            else
            {
                TurnToComputer();

            }
            ShowWiner(Position.sdPlayer);
        }
    }


    /// <summary>
    /// Formats a change with an explicit sign: -5 gives "-5", 0 gives "+0" and 7 gives "+7".
    /// </summary>
    private string IntToString(int number)
    {
        if (number < 0)
        {
            return number.ToString();
        }
        else
        {
            return "+" + number.ToString();
        }
    }
    /// <summary>
    /// Ends the local game state. When the score or coin changed, a message shows the new totals
    /// with signed deltas, for example score 1200 followed by (+15). Its confirm button readies for
    /// another game through OnClickStart, and the other button re-shows the start button. With no
    /// change, the start button is shown directly.
    /// </summary>
    void setGameOver(int InsScoreNum = 0, int InsCoinNum = 0, string tip = "")
    {

        if (InsScoreNum != 0 || InsCoinNum != 0)
        {
            string str = tip + "\n积分:" + PersonalInfo.score + "(" + IntToString(InsScoreNum) + ")"
            + "\n金币:" + PersonalInfo.coin + "(" + IntToString(InsCoinNum) + ")";
            UI.instance.message.ShowMessage(str, "开始", new Vector2(0, 0), 10f, 2, () =>
            {
                OnClickStart();

            }
             , () =>
             {
                 UI.instance.netMenu.startButton.gameObject.SetActive(true);
             }
             );
        }
        else
        {
            UI.instance.netMenu.startButton.gameObject.SetActive(true);
        }
        print("停止时间");
        UI.instance.netMenu.stopAllTime();
        Game.isGameOver = true;

    }

    /// <summary>
    /// 判断是否判和
    /// </summary>
    /// <returns></returns>
    bool isDraw()
    {
        // The counter is compared against negative thresholds. From -40 down a countdown is shown,
        // for example -50 shows 30 (-50 + 80), and GameLogic.isDraw receives its negation with the
        // limit 80.
        int cptDrw = Position.LastMove().CptDrw;
        //以五十回合判和
        if (GameLogic.isDraw(-cptDrw, 80))
        {
            return true;
        }
        else if (cptDrw <= -40)
        {
            Fade.instance.textFadeOut(((cptDrw - (-80)) + "步内未吃子判和"));
        }
        return false;
    }
    /// <summary>
    /// Order: draw check, move display, then, if the new side to move is the remote color, the
    /// local last move is sent. The clock switch is skipped before the first move and once the game
    /// is over.
    /// </summary>
    public override void SwitchGo()
    {
        if (isDraw())
        {
            this.gameover(true, false);
        }
        ShowStep();
        switch (Position.sdPlayer)
        {
            case 0: if (isRedComputer) TurnToComputer(); break;
            case 1: if (isBlackComputer) TurnToComputer(); break;
        }
        if (Position.nMoveNum > 0 && !isGameOver)
        {
            UI.instance.netMenu.switchPlayer();
        }
    }



    /// <summary>
    /// Sends the current position as a fen with invisible characters removed, together with the
    /// last move and the no-capture counter; nothing is sent once the game is over.
    /// </summary>
    public override void TurnToComputer()
    {
        if (!Game.isGameOver)
        {
            /**
             * 电脑思考标志变为	true
             */
            Game.computerThinking = true;

            String fen = Util.DeleteUnVisibleChar(new String(Position.ToFen()));

            /**
             * 获取上一步走法
             */
            int mv = Position.GetLastMove();

            int CptDrw = Position.LastMove().CptDrw;

            Move(fen, mv, CptDrw);
        }
    }

    /// <summary>
    /// Posts the move with action 2009; a move code of zero or less sends nothing.
    /// </summary>
    public void Move(string fen, int mv, int CptDrw)
    {
        if (mv > 0)
        {
            NetWriter.SetUrl(GameSetting.Url);
            ActionParam actionParam = new ActionParam();
            actionParam["fen"] = fen;
            actionParam["Move"] = mv;
            actionParam["CptDrw"] = CptDrw;
            Send(2009, null, actionParam);
        }
    }

    /// <summary>
    /// Leaves the room with action 2002; isMirror is reset only when the server reply arrives.
    /// </summary>
    void ExitRoom()
    {
        NetWriter.SetUrl(GameSetting.Url);
        Send(2002, actionResult =>
        {
            print("退出房间");
            Game.isMirror = false;
        }
       , null);
    }
}
