/*
 * Runs the main board screen. It switches game modes by setting Game's side flags and toggling
 * menus, and it handles the buttons for a new game, settings, placing pieces, loading, undo,
 * mirroring, challenge levels and sharing a screenshot. Many actions follow one sequence: Stop
 * halts the engine and clears the selection, New or a mode change rebuilds the position, then
 * Game.isGameOver is cleared and Game.instance.SwitchGo runs. Panels that take input set
 * Game.isGameOver to true while open and clear it when closed. The static instance is set in Awake
 * so other code can reach this component.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.IO;


public class UI : MonoBehaviour
{

    public GameObject Menu;
    public GameObject EvaluateMenu;
	public GameObject PhoneChallengeMenu;
	public GameObject PhoneEndGameMenu;
	public PlaceView placeView;
    public DaPu daPu;
    public NetMenu netMenu;
    public GameObject NewPanel;
    public GameObject Line1;
    public GameObject PlaceLine1;
    public GameObject SettingLine1;
    public Text MoveNum;
    public GameObject MoveNumText;
	public Text LevelNum;
    public Text LevelName;
	/// <summary>
	/// Cached in Start from LevelName; SetLevel and Update move it to scroll a long title.
	/// </summary>
	private RectTransform LevelNameRT;
	/// <summary>
	/// Set while an undo or ban-move coroutine runs. Undo and Banmove both refuse to start while it
	/// is set, so the two never overlap.
	/// </summary>
	private bool UndoLock = false;
    /// <summary>
    /// Scrolling state for a long level name, set by SetLevel and read every frame by Update:
    /// whether to scroll, the scaled width of the tripled text, and the position each pass restarts
    /// from.
    /// </summary>
    private bool isLevelNameMove = false;
    private float levelNameWidth = 0f;
    private Vector2 levelNamePositoin = Vector2.zero;
	public GameObject ChoicePanel;
	public InputField InputLevel;
	public GameObject MovedPiece;
	public GameObject point;

	/// <summary>
	/// Ratio of a 1024-pixel reference width to the real screen width, so text widths measured on
	/// screen can be compared with the fixed 190 limit.
	/// </summary>
	private float widthScale = 1;

	public Message message;

	/// <summary>
	/// Sets the static instance before any Start method runs, so other components can already use
	/// it from their own Start.
	/// </summary>
	void Awake()
	{
		instance = this;
	}

	void Start () 
	{
		// SetLevel and Update both use this cached RectTransform, so they assume Start has run.
		LevelNameRT = LevelName.gameObject.GetComponent<RectTransform>();
        MoveCamera();
    }
    //整体缩放
    void MoveCamera()
    {
        //适配不同高宽比的分辨率
        float screenWidth = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 20)).x;
        // screenWidth is the world x of the screen's right edge at depth 20, and the camera's z
        // becomes -90 divided by it. A value of 4.5 gives z -20; a narrower 3 gives -30 and pulls
        // the camera back.
        Vector3 newScreenPoint = new Vector3(0, 4.5f, -20 / screenWidth * 4.5f);
        Camera.main.transform.position = newScreenPoint;
    }
    private void ShowSetting()
    {
        // FirstText is optional and left alone when it is absent. The other three labels are
        // looked up without a check, so they must exist while this runs.
        GameObject go = GameObject.Find("FirstText");
        if (go != null)
        {
            Text text = go.GetComponent<Text>();
            // sdPlayer 0 shows red and any other value shows black; PlacePanelFirst uses the same
            // mapping.
            if (Position.sdPlayer == 0)
            {
                text.text = "红方";
            }
            else
            {
                text.text = "黑方";
            }
        }
        Text label = GameObject.Find("OnlineCalculatorText").GetComponent<Text>();
        if (Game.isOnlineCalculator)
        {
            label.text = "开启";
        }
        else
        {
            label.text = "关闭";
        }
        label = GameObject.Find("RedText").GetComponent<Text>();
        if (Game.isRedComputer)
        {
            label.text = "电脑";
        }
        else
        {
            label.text = "棋手";
        }
        label = GameObject.Find("BlackText").GetComponent<Text>();
        if (Game.isBlackComputer)
        {
            label.text = "电脑";
        }
        else
        {
            label.text = "棋手";
        }

    }
    /// <summary>
    /// 闯关按键
    /// </summary>
    public void ChoiceButton()
    {
        // The board counts as over while the level panel is open; the OK and Cancel handlers clear
        // the flag again.
        Game.isGameOver = true;
        ChoicePanel.SetActive(true);
		// The stored index is 0-based and the field shows it 1-based, so index 4 appears as 5.
		InputLevel.text = string.Empty + (MyTextAsset.getChessBookIndex() + 1);
    }

    /// <summary>
    /// 闯关界面，点击确定按键
    /// </summary>
    public void ChoicePanelOKButton()
    {
        // The flag and panel are reset before the entry is parsed, so an unparsable entry still
        // closes the panel.
        Game.isGameOver = false;
        ChoicePanel.SetActive(false);
        int maxLevel = MyTextAsset.getMaxLevel();
        // Empty or non-numeric input loads nothing. A value above the limit is clamped below,
        // and the player is told the highest level allowed.
        int level;
        if (!int.TryParse(InputLevel.text, out level)) return;
        int index = level - 1;
        // With maxLevel 9, an entry of 15 gives index 14. It is stored as 9, that level loads, and
        // the message reports level 10 as the highest.
        MyTextAsset.setChessBookIndex(Mathf.Min(index,maxLevel));
        MyTextAsset.saveChessBookIndex();
        ReadChessBookButton();
        if (index > maxLevel)
        {
            message.ShowMessage("对不起您能选择的最高关卡为第"+(maxLevel+1)+"关", "确定");
        }

    }

    /// <summary>
    /// 闯关界面，点击取消按钮
    /// </summary>
    public void ChoicePanelCancelButton()
    {
        Game.isGameOver = false;
        ChoicePanel.SetActive(false);
    }

    /// <summary>
    /// Resets engine state shared by all modes: stop is sent only when isUcciOk reports the engine
    /// ready, and the engine mode and double-engine time return to 1 and 0. calculateId is
    /// incremented so it no longer equals the id held by any earlier calculation.
    /// </summary>
    private static void Stop()
    {
        if (ChineseChessAI.isUcciOk)
        {
            ChineseChessAI.Instance.ImmediateInputCommand("stop");
        }
        Game.useEngineMode = 1;
        Game.useDoubleEngineTime = 0;
        Game.calculateId++;
        Game.instance.CancelSelect();
    }

    /// <summary>
    /// Halts the engine first. An empty fen builds the start position for color; any other fen
    /// builds that position. color defaults to 2.
    /// </summary>
    public static void New(string fen = "", int color = 2)
    {
        Stop();
        if (fen == string.Empty)
        {
            Position.New(color);
        }
        else
        {
            Position.New(fen,color);
		}
    }
    /// <summary>
    /// 闯关界面，选择对局按钮
    /// </summary>
    public void ReadChessBookButton()
    {
		// Shows the current entry's 1-based number and name, then switches to Challenge before
		// ReadFen so the side flags are already set when SwitchGo runs.
		MyTextAsset.instance.setChessBookIndex();
		MyTextAsset.ChessBook cb = MyTextAsset.instance.getChessBook();
        SetLevel(true, MyTextAsset.getChessBookIndex() + 1, cb.name);
        Debug.Log(cb.fen);
        SetMode(Game.Mode.Challenge);
        ReadFen(cb.fen);
    }
    /// <summary>
    /// 读取棋谱
    /// </summary>
    /// <param name="fen"></param>
    public void ReadFen(string fen)
    {
        // Always passes color 2. Once the position is built, the game is marked running, the
        // new-game panel is hidden and play is handed to SwitchGo.
        New(fen, 2);
        Game.isGameOver = false;
        NewPanel.SetActive(false);
        Game.instance.SwitchGo();
    }

    /// <summary>
    /// 第二关
    /// </summary>
    public void Next()
    {
        MyTextAsset.instance.setNextChessBookIndex();
        // After advancing, a negative index leaves the board as it is. Otherwise the next entry
        // loads as in ReadChessBookButton, except that the mode switches after the position is
        // built.
        if (MyTextAsset.getChessBookIndex() >= 0)
        {
			MyTextAsset.ChessBook cb = MyTextAsset.instance.getChessBook();
            SetLevel(true, MyTextAsset.getChessBookIndex() + 1, cb.name);
            New(cb.fen, 2);
            SetMode(Game.Mode.Challenge);
            Game.isGameOver = false;
            NewPanel.SetActive(false);
            Game.instance.SwitchGo();
        }
    }

    public void NewButton(bool isSetting=false)
    {
        // Marks the game over while the panel is open; the Cancel and OK handlers clear the flag.
        Game.isGameOver = true;
        NewPanel.SetActive(true);
        // Exactly one of the three option rows is shown: the settings row when opened from
        // OnSettingButton, the placing row in PlaceGame mode, and the normal row otherwise.
        if (isSetting == true)
        {
            SettingLine1.SetActive(true);
            PlaceLine1.SetActive(false);
            Line1.SetActive(false);
        }
        else
        {
            switch (Game.mode)
            {
                case Game.Mode.PlaceGame:
                    SettingLine1.SetActive(false);
                    PlaceLine1.SetActive(true);
                    Line1.SetActive(false);
                    break;
                default:
                    SettingLine1.SetActive(false);
                    PlaceLine1.SetActive(false);
                    Line1.SetActive(true);
                    break;
            }
        }
        // Refreshes the panel labels from the current Game flags each time the panel opens.
        ShowSetting();
    }
    /// <summary>
    /// 设置按键
    /// </summary>
    public void OnSettingButton()
    {
        switch (Game.mode)
        {
            // Settings are refused in Evaluate and Challenge modes. In other modes they are also
            // refused while the computer is thinking or a piece is moving.
            case Game.Mode.Evaluate:
                message.ShowMessage("棋力测评模式中无法设置对局！");
                break;
            case Game.Mode.Challenge:
                message.ShowMessage("闯关挑战模式中无法设置对局！");
                break;
            default:
                if (!Game.computerThinking && !Game.isMove)
                {
                    NewButton(true);
                }
                else
                {
                    message.ShowMessage("电脑正在思考中，请稍后设置！");
                }
                break;
        }
    }

    public void PlacePanelFirst()
    {
        Position.sdPlayer = 1 - Position.sdPlayer;
        Text text = GameObject.Find("FirstText").GetComponent<Text>();
        if (Position.sdPlayer == 0)
        {
            text.text = "红方";
        }
        else
        {
            text.text = "黑方";
        }
    }
    public void NewPanelRed()
    {
        // Each tap flips the flag and rewrites the label, but myColor is only recomputed when OK
        // is pressed.
        Game.isRedComputer = !Game.isRedComputer;
        Text text = GameObject.Find("RedText").GetComponent<Text>();
        if (Game.isRedComputer)
        {
            text.text = "电脑";//电脑
        }
        else
        {
            text.text = "棋手";
        }
    }
    public void NewPanelBlack()
    {
        Game.isBlackComputer = !Game.isBlackComputer;
        Text text = GameObject.Find("BlackText").GetComponent<Text>();
        if (Game.isBlackComputer)
        {
            text.text = "电脑";//电脑
        }
        else
        {
            text.text = "棋手";
        }
    }
    public void OKButton()
    {
        // In PlaceGame, OK finishes piece placing; in any other mode it starts or updates a normal
        // game.
        switch (Game.mode)
        {
            case Game.Mode.PlaceGame:
                PlacePanelOKButton();
                break;
            default:
                NewPanelOKButton();
                break;
        }
    }
    public void NewPanelOKButton(string fen = "", int color = 2)
    {
        // myColor comes from the two computer flags: 3 when both sides are computer, 2 when both
        // are human, 1 when only red is computer and 0 when only black is. The board ends mirrored
        // when only red is computer and unmirrored when only black is.
        if (Game.isRedComputer && Game.isBlackComputer)
        {
            Game.myColor = 3;
        }
        else if (Game.isRedComputer == false && Game.isBlackComputer == false)
        {
            Game.myColor = 2;
        }
        else if (Game.isRedComputer == true && Game.isBlackComputer == false)
        {
            Game.myColor = 1;
            if (Game.isMirror == false)
            {
                Mirror();
            }
        }
        else if (Game.isRedComputer == false && Game.isBlackComputer == true)
        {
            if (Game.isMirror == true)
            {
                Mirror();
            }
            Game.myColor = 0;
        }
        SetLevel(false);
        Game.isGameOver = false;
        NewPanel.SetActive(false);
		// If the panel was opened from the settings button, the current position is kept and only
		// the sides change. Otherwise a new game starts from fen and color.
		if (!SettingLine1.activeSelf) New(fen, color);
        Game.instance.SwitchGo();
        if (Game.mode == Game.Mode.Evaluate)
        {
            ScoreSystem.instance.CheckFinished();
        }
    }
    /// <summary>
    /// 摆棋
    /// </summary>
    private void PlacePanelOKButton()
    {
        Stop();
        // Sides are set as in NewPanelOKButton, except that a computer black does not unmirror the
        // board.
        if (Game.isRedComputer && Game.isBlackComputer)
        {
            Game.myColor = 3;
        }
        else if (Game.isRedComputer == false && Game.isBlackComputer == false)
        {
            Game.myColor = 2;
        }
        else if (Game.isRedComputer == true && Game.isBlackComputer == false)
        {
            Game.myColor = 1;
            if (Game.isMirror == false)
            {
                Mirror();
            }
        }
        else if (Game.isRedComputer == false && Game.isBlackComputer == true)
        {
            Game.myColor = 0;
        }
		Game.isGameOver = false;
		// Checks the objects named 16 to 47, 32 in all. Any still above y 9.5 is moved far away to
		// z 1000, and the piece box is then moved to 1000 on every axis.
		for (int i = 16; i < 48; i++)
        {
            Transform trans = GameObject.Find("" + i).transform;
            if (trans.position.y > 9.5f)
            {
                trans.position = new Vector3(0, 0, 1000);
            }
        }

        GameObject.Find("PieceBox").transform.position = new Vector3(1000f, 1000f, 1000f);
        // The mode is assigned directly instead of through SetMode, so the computer flags chosen
        // in the panel are kept. The menus that SetMode would switch are toggled by hand below.
        Game.mode = Game.Mode.SingePlayerGame;
        EvaluateMenu.SetActive(false);
        Menu.SetActive(true);
        PhoneChallengeMenu.SetActive(false);
        placeView.gameObject.SetActive(false);
        MoveNumText.SetActive(true);
        NewPanel.SetActive(false);
        Game.instance.SwitchGo();
    }
    public void NewPanelCancelButton()
    {
        Game.isGameOver = false;
        NewPanel.SetActive(false);
    }
    /// <summary>
    /// 悔棋
    /// </summary>
    public void Undo()
    {
        // Undo is ignored when the game is over, another undo or ban-move is running, the computer
        // is thinking, a piece is moving, or nMoveNum is 2 or less. The last check leaves room for
        // the two steps WaitForUndo takes back.
        if (Game.isGameOver) return;//游戏结束
        if (UndoLock) return;
        if (Game.computerThinking) return;
        if (Game.isMove) return;//正在移动棋子
        if (Position.nMoveNum <= 2) return;
        Game.instance.CancelSelect();
        StartCoroutine(WaitForUndo());
    }

    /// <summary>
    /// 等待悔棋成功，防止重复悔子
    /// </summary>
    /// <returns></returns>
    public IEnumerator WaitForUndo()
    {
        // UndoLock stays set across both steps and their 0.5 s waits, so repeated taps cannot
        // start overlapping undos.
        UndoLock = true;
        for (int i = 0; i < 2; i++)
        {
            Game.instance.Undo();
            Game.instance.ShowStep();
            // Each step waits half a second, so a full undo holds the lock for about one second.
            yield return new WaitForSeconds(0.5f);
        }
        UndoLock = false;
    }

    /// <summary>
    /// 让分按键
    /// </summary>
    public void Banmove()
    {
        // Uses the same guards and the same UndoLock as Undo, but without the move-count check.
        if (Game.isGameOver) return;
        if (UndoLock) return;
        if (Game.computerThinking) return;
        if (Game.isMove) return;//正在移动棋子
        Game.instance.CancelSelect();
        StartCoroutine(WaitForBanmove());

    }

    /// <summary>
    /// 等待电脑让分
    /// </summary>
    /// <returns></returns>
    public IEnumerator WaitForBanmove()
    {
        // Takes back one move, then sets ChineseChessAI.isbanmoves and calls SwitchGo so play
        // resumes with that flag set. The lock is held throughout.
        UndoLock = true;
        Game.instance.Undo();
        Game.instance.ShowStep();
        yield return new WaitForSeconds(0.5f);
        ChineseChessAI.isbanmoves = true;
        Game.instance.SwitchGo();
        UndoLock = false;
    }

    /// <summary>
    /// Flips the board orientation flag and clears any selection before Position.AddPiece(2) is
    /// called.
    /// </summary>
    public static void Mirror()
    {
        Game.isMirror = !Game.isMirror;
        Game.instance.CancelSelect();
        Position.AddPiece(2);
    }

    public void MirrorButton()
    {
        Mirror();
    }
    /////////PlacePanel////PlacePanel///
    public void PlaceButton()
    {
        // Place.mode is set to 0 before EnterPlaceMode runs.
        Place.mode = 0;
        EnterPlaceMode();
    }
    /// <summary>
    /// 进入摆棋模式
    /// </summary>
    public void EnterPlaceMode()
    {
        // Stop runs before the mode change and Place.Clean, so the engine is halted before the
        // board is cleared and the move counter reset to 0.
        Stop();
        SetMode(Game.Mode.PlaceGame);
        Place.Clean();
        Game.isGameOver = false;
        SetLevel(false);
        MoveNum.text = "步数：0";
    }

    public void LoadButton()
    {
        // Loading is refused in Evaluate and Challenge modes. Otherwise DaPu mode is set first, so
        // the daPu object is active before Load runs.
        switch (Game.mode)
        {
            case Game.Mode.Evaluate:
                message.ShowMessage("棋力测评模式中无法加载对局！");
                break;
            case Game.Mode.Challenge:
                message.ShowMessage("闯关挑战模式中无法加载对局！");
                break;
            default:
                SetMode(Game.Mode.DaPu);
                daPu.Load();
                break;
        }
    }

    public void SaveButton()
    {
        DaPu.Save();
    }

    public void Back()
    {
        // Challenge mode returns to the scene named challenge; every other mode goes to enter.
        if (Game.mode == Game.Mode.Challenge)
        {
            Application.LoadLevel("challenge");
        }
        else
        {
            Application.LoadLevel("enter");
        }
    }
    /// <summary>
    /// 设置模式
    /// </summary>
    /// <param name="mode"></param>
    public void SetMode(Game.Mode mode)
	{
		// Every case sets red to human. Black is computer with myColor 0, except in
		// DoublePlayerGame and DaPu, where both sides are human and myColor is 2. Objects a case
		// does not mention keep their state: netMenu is only switched on in MutiPlayerGame,
		// PhoneEndGameMenu only in EndGame, and ScoreSystem only in Evaluate.
		Game.mode=mode;
		switch(mode)
		{
		case Game.Mode.Evaluate:
			Game.isRedComputer = false;
			Game.isBlackComputer = true;
			Game.myColor = 0;

			ScoreSystem.instance.SetActive(true);
			EvaluateMenu.SetActive(true);
			Menu.SetActive(false);
			PhoneChallengeMenu.SetActive(false);
			placeView.gameObject.SetActive(false);
			MoveNumText.SetActive(true);
            daPu.gameObject.SetActive(false);

            break;
		case Game.Mode.SingePlayerGame:
			Game.isRedComputer = false;
			Game.isBlackComputer = true;
			Game.myColor = 0;
			EvaluateMenu.SetActive(false);
			Menu.SetActive(true);
			PhoneChallengeMenu.SetActive(false);
			placeView.gameObject.SetActive(false);
			MoveNumText.SetActive(true);
            daPu.gameObject.SetActive(false);

            break;
		case Game.Mode.MutiPlayerGame:
			Game.isRedComputer = false;
			Game.isBlackComputer = true;
			Game.myColor = 0;
			EvaluateMenu.SetActive(false);
			Menu.SetActive(false);
			PhoneChallengeMenu.SetActive(false);
			placeView.gameObject.SetActive(false);
			MoveNumText.SetActive(false);
            daPu.gameObject.SetActive(false);
            netMenu.gameObject.SetActive(true);
            break;
		case Game.Mode.Challenge:
			Game.isRedComputer = false;
			Game.isBlackComputer = true;
			Game.myColor = 0;
			EvaluateMenu.SetActive(false);
			Menu.SetActive(false);
			PhoneChallengeMenu.SetActive(true);
			placeView.gameObject.SetActive(false);
			MoveNumText.SetActive(true);
            daPu.gameObject.SetActive(false);

            break;
		case Game.Mode.DoublePlayerGame:
			Game.isRedComputer = false;
			Game.isBlackComputer = false;
			Game.myColor = 2;
			EvaluateMenu.SetActive(false);
			Menu.SetActive(true);
			PhoneChallengeMenu.SetActive(false);
			placeView.gameObject.SetActive(false);
			MoveNumText.SetActive(true);
            daPu.gameObject.SetActive(false);
            break;
		case Game.Mode.PlaceGame:
			Game.isRedComputer = false;
			Game.isBlackComputer = true;
			Game.myColor = 0;
			EvaluateMenu.SetActive(false);
			Menu.SetActive(false);
			PhoneChallengeMenu.SetActive(false);
			placeView.gameObject.SetActive(true);
			MoveNumText.SetActive(false);
            daPu.gameObject.SetActive(false);

            break;
		case Game.Mode.DaPu:
			Game.isRedComputer = false;
			Game.isBlackComputer = false;
			Game.myColor = 2;
			EvaluateMenu.SetActive(false);
			Menu.SetActive(false);
			PhoneChallengeMenu.SetActive(false);
			placeView.gameObject.SetActive(false);
			MoveNumText.SetActive(true);
            daPu.gameObject.SetActive(true);

            break;
		case Game.Mode.EndGame:
			Game.isRedComputer = false;
			Game.isBlackComputer = true;
			Game.myColor = 0;
			EvaluateMenu.SetActive(false);
			Menu.SetActive(false);
			PhoneChallengeMenu.SetActive(false);
   			PhoneEndGameMenu.SetActive(true);
			placeView.gameObject.SetActive(false);
			MoveNumText.SetActive(true);
            daPu.gameObject.SetActive(false);
            break;
		}
	}
    
    /// <summary>
    /// Shows or hides both banners without changing their text.
    /// </summary>
    private void SetLevel(bool isActive)
    {
        LevelNum.transform.parent.gameObject.SetActive(isActive);
        LevelName.transform.parent.gameObject.SetActive(isActive);
    }
    /// <summary>
    /// 设置闯关游戏级别
    /// </summary>
    /// <param name="isActive"></param>
    /// <param name="num"></param>
    /// <param name="name"></param>
    private void SetLevel(bool isActive,int num,string name)
    {
        LevelNum.transform.parent.gameObject.SetActive(isActive);
        // An empty name hides the name banner, but the number banner's visibility and its text are
        // still set.
        if (name == string.Empty)
        {
            LevelName.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            LevelName.transform.parent.gameObject.SetActive(isActive);
            TextGenerationSettings setting = LevelName.GetGenerationSettings(new Vector2(0, 0));
            TextGenerator tg = new TextGenerator();
            // The name's preferred width is measured with LevelName's own text settings and scaled
            // to the 1024 reference. On a 2048-pixel-wide screen widthScale is 0.5, so a measured
            // 500 becomes 250, which exceeds 190 and makes the name scroll.
            float width = tg.GetPreferredWidth(name, setting);
            widthScale = 1024f / Screen.width;

            if (width * widthScale > 190)
            {
                isLevelNameMove = true;
                string newName = name;
                // A scrolling name is repeated three times with two spaces between copies. Its
                // start x is half the scaled width of the tripled text minus 63 (95 - 32), so a
                // 600-wide result starts at x 237.
                for (int i = 0; i < 2; i++)
                {
                    newName += "  " + name;
                }
                LevelName.text = newName;
                levelNameWidth = tg.GetPreferredWidth(newName, setting) * widthScale;
                levelNamePositoin = new Vector2(levelNameWidth / 2 - 95 + 32, LevelNameRT.anchoredPosition.y);
                LevelNameRT.anchoredPosition = levelNamePositoin;
            }
            else
            {
                isLevelNameMove = false;
                LevelName.text = name;
                LevelNameRT.anchoredPosition = Vector2.zero;
            }
        }
        LevelNum.text = "第" + num + "关";
    }


    void Update()
    {
        // Every 20th frame the scrolling name moves 8 units left. Once x falls below the negative
        // of the start position it jumps back; from a start of 237 that takes 60 steps, about 1200
        // frames per pass.
        if (isLevelNameMove && Time.frameCount % 20 == 0)
        {
            if (LevelNameRT.anchoredPosition.x < -levelNameWidth / 2 + 95 - 32)
            {
                LevelNameRT.anchoredPosition = levelNamePositoin;
            }
            else
            {
                LevelNameRT.anchoredPosition = new Vector2(LevelNameRT.anchoredPosition.x - 8, LevelNameRT.anchoredPosition.y);
            }
        }
    }
    /// <summary>
    /// 重新开始当前关卡
    /// </summary>
    public void Again()
    {
        // An nMoveNum of 1 or less means nothing has moved yet, so the level is not reloaded.
        // Otherwise ReadChessBookButton rebuilds the current level from its entry.
        if (Position.nMoveNum <= 1)
        {
            message.ShowMessage("您尚未移动任何棋子，无需重新开始！", "确定");
            return;
        }
        ReadChessBookButton();
    }

    public void Share()
    {
        // Runs as a coroutine because the capture has to wait for the end of the frame.
        StartCoroutine(WaitForShare());
    }

    /// <summary>
    /// Reads from the current render target, so the call has to come after the frame is drawn. The
    /// caller waits for the end of the frame before calling it.
    /// </summary>
    private void CaptureCamera(string filename, Rect rect) 
    { 
    // Copies the rect into an RGB24 texture at its origin, applies it and encodes it as PNG. The
    // texture is destroyed before the write because the bytes are already held. File.WriteAllBytes
    // replaces any file already at filename.
    Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        screenShot.ReadPixels(rect, 0, 0);
    screenShot.Apply(); 
 
    //最后将这些纹理数据，成一个png图片文件 
    byte[] bytes = screenShot.EncodeToPNG(); 
        Destroy(screenShot);
        System.IO.File.WriteAllBytes(filename, bytes);
    } 

    public IEnumerator WaitForShare()
    {
        yield return new WaitForEndOfFrame();
        // The timestamp only goes down to the second, so two shares within the same second write
        // to the same file.
        string imageFilePath = Application.persistentDataPath + "/Screenshot" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".png";
        CaptureCamera(imageFilePath,new Rect(0,0,Screen.width,Screen.height));

        // Passes the saved path to OpenImage on the current Android activity, which is obtained
        // through UnityPlayer. Both Java handles are disposed when the using blocks end.
        using (AndroidJavaClass jb = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jb.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("OpenImage", imageFilePath);
            }
        }

    }
    /// <summary>
    /// 单机游戏部分操作
    /// </summary>
    public void OnlineCalculator()
    {
        // Flips the flag and updates the settings label when it is present; if the label is
        // absent, only the flag changes.
        Game.isOnlineCalculator = !Game.isOnlineCalculator;
        GameObject go = GameObject.Find("OnlineCalculatorText");
        if (go != null)
        {
            Text text = go.GetComponent<Text>();
            if (Game.isOnlineCalculator)
            {
                text.text = "开启";
            }
            else
            {
                text.text = "关闭";
            }

        }
    }

    /// <summary>
    /// Assigned in Awake; if more than one UI exists, the last one to wake is kept.
    /// </summary>
    public static UI instance = null;
}
