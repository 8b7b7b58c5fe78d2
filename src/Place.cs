using UnityEngine;
using UnityEngine.UI;
using LandanexClass.Common;

/// <summary>
/// The set-up mode. A tap picks a piece from the box (object "PieceBox", above y 9.5: red row at
/// y 10, black row at y 11, one spot per kind) or from the board, the next tap puts it on a square
/// where that piece may stand, or back into the box. mode 0: play from the set-up; 1: a private
/// table (clocks and stake from the fields below); 2: an end-game puzzle for the market (name, price).
/// </summary>
public class Place : MonoBehaviour
{
    public static int mode;
    public TimeInput allTime, moveTime, countdownTime;
    public InputField tableCoin, endGameName, price;
    static int selected;

    void Start()
    {
        PlaceView v = UI.instance.placeView;
        v.Init.onClick.AddListener(() => { Position.New(2); ShowPieceBox(); });
        v.Clean.onClick.AddListener(Clean);
        v.Mirror.onClick.AddListener(() => { UI.Mirror(); ShowPieceBox(); });
        v.Save.onClick.AddListener(() => v.SavePanel.SetActive(true));
        v.Cancel.onClick.AddListener(() => v.SavePanel.SetActive(false));
        v.Ok.onClick.AddListener(Save);
        v.Load.onClick.AddListener(() => v.QiPu.SetActive(true));
        v.Back.onClick.AddListener(() => { if (mode == 0) UI.instance.Back(); else MySceneManager.BackLast(); });
        v.Finish.onClick.AddListener(Finish);
    }

    /// <summary>Every piece into the box.</summary>
    public static void Clean()
    {
        Position.Clear();
        ShowPieceBox();
    }

    /// <summary>Shows the box with every piece that is off the board.</summary>
    public static void ShowPieceBox()
    {
        selected = 0;
        GameObject box = GameObject.Find("PieceBox");
        if (box != null) box.transform.position = new Vector3(0, 10.5f, 0.5f);
        for (int pc = 16; pc < 48; pc++)
        {
            GameObject go = Position.Piece(pc);
            if (go != null && Position.ucsqPieces[pc] == 0) go.transform.position = new Vector3(Position.TYPE(pc) - 3, 10 + Position.SIDE(pc), 0);
        }
    }

    void Update()
    {
        if (Game.mode != Game.Mode.PlaceGame || !MyInput.GetMouseButtonDown(0)) return;
        Vector3 p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        if (p.y > 9.5f)
        {
            if (selected != 0)
            {
                Position.SetPiece(selected, 0);
                ShowPieceBox();
                return;
            }
            int type = Mathf.RoundToInt(p.x) + 3, tag = p.y > 10.5f ? 32 : 16;
            for (int pc = tag; pc < tag + 16; pc++)
                if (Position.ucsqPieces[pc] == 0 && Position.TYPE(pc) == type) { selected = pc; break; }
            return;
        }
        int sq = Position.WorldToSquare(p);
        if (sq == 0) return;
        int on = Position.ucpcSquares[sq];
        if (selected == 0 || (on != 0 && on != selected))
        {
            selected = on;
        }
        else if (Position.CanStand(selected, sq))
        {
            Position.SetPiece(selected, sq);
            Position.Piece(selected).transform.position = Position.SquareToWorld(sq);
            selected = 0;
        }
        else
        {
            Fade.instance.textFadeOut("这个棋子不能放在这里", 2f);
        }
    }

    void Save()
    {
        PlaceView v = UI.instance.placeView;
        int n = PlayerPrefs.GetInt("QiPuHao", 1);
        if (n > 10)
        {
            UI.instance.message.ShowMessage("棋谱已满，请先删除棋谱");
            return;
        }
        string name = string.IsNullOrEmpty(v.QiPuMing.text) ? "棋谱" + n : v.QiPuMing.text;
        PlayerPrefs.SetString("QiPu", PlayerPrefs.GetString("QiPu", string.Empty) + DES.Encrypt(name) + ";" + DES.Encrypt(Position.ToFenString()) + "\n");
        PlayerPrefs.SetInt("QiPuHao", n + 1);
        v.SavePanel.SetActive(false);
    }

    void Finish()
    {
        // Both kings, and the side that has just "moved" may not stand in check.
        if (Position.ucsqPieces[16] == 0 || Position.ucsqPieces[32] == 0 || Position.Checked(1 - Position.sdPlayer))
        {
            UI.instance.message.ShowMessage("棋局不合法：双方都要有将帅，且不能送将");
            return;
        }
        Position.Restart();
        if (mode == 0)
        {
            UI.instance.OKButton();
        }
        else if (mode == 1)
        {
            PersonalInfo.allTime = Seconds(allTime, 1200);
            PersonalInfo.moveTime = Seconds(moveTime, 180);
            PersonalInfo.countdownTime = Seconds(countdownTime, 60);
            PersonalInfo.fen = Position.ToFenString();
            PersonalInfo.tableCoin = Number(tableCoin, 20);
            PersonalInfo.isCreateRoom = true;
            PersonalInfo.RoomId = 1000;
            Game.mode = Game.Mode.MutiPlayerGame;
            Application.LoadLevel("chess");
        }
        else if (string.IsNullOrEmpty(endGameName.text))
        {
            UI.instance.message.ShowMessage("请输入残局名称");
        }
        else
        {
            ActionParam actionParam = new ActionParam();
            actionParam["name"] = endGameName.text;
            actionParam["fen"] = Position.ToFenString();
            actionParam["price"] = Number(price, 20);
            Net.Instance.setPromptListener(Base.PromptMessage);
            NetWriter.SetUrl(GameSetting.Url);
            Base.Send(1015, actionResult => MySceneManager.BackLast(), actionParam);
        }
    }

    static int Seconds(TimeInput t, int def) { return t != null && t.totalSeconds > 0 ? t.totalSeconds : def; }
    static int Number(InputField f, int def) { int v; return f != null && int.TryParse(f.text, out v) && v > 0 ? v : def; }
}
