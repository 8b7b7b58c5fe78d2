using UnityEngine;

/// <summary>
/// The chess scene's controller: the state the scripts share, taps on the board, moves with their
/// animation and sounds, the engine's replies, undo and the end of a game. The subclass for the
/// mode (added by ChessStart) says what a change of turn does (SwitchGo).
/// </summary>
public abstract class Game : MonoBehaviour
{
    public enum Mode { SingePlayerGame, DoublePlayerGame, MutiPlayerGame, Evaluate, Challenge, PlaceGame, DaPu, EndGame }

    public static Game instance;
    public static Mode mode = Mode.SingePlayerGame;
    /// <summary>myColor: 0 the player is red, 1 black, 2 both sides are players, 3 both the computer.</summary>
    public static int depth = 4, myColor, calculateId, useEngineMode = 1, useDoubleEngineTime;
    public static bool isRedComputer, isBlackComputer = true, isMirror, isGameOver, isMove, computerThinking, isOnlineCalculator;

    const int MoveFrames = 8;
    int sqSelected, askedId = -1, movingMv, moveFrame;
    GameObject moving;
    Vector3 moveFrom;

    public abstract void SubclassStart();
    public abstract void SwitchGo();
    public virtual void DoAction(ActionType actionType) { }

    void Awake()
    {
        instance = this;
        isMove = false;
        computerThinking = false;
    }

    void Start()
    {
        SubclassStart();
    }

    void Update()
    {
        if (isGameOver) computerThinking = false;
        if (isMove) { StepMove(); return; }
        if (mode == Mode.PlaceGame || isGameOver || computerThinking) return;
        if (!MyInput.GetMouseButtonDown(0)) return;
        int sq = Position.WorldToSquare(Camera.main.ScreenToWorldPoint(Input.mousePosition));
        bool playerToMove = Position.sdPlayer == 0 ? !isRedComputer : !isBlackComputer;
        if (sq == 0 || !playerToMove) return;
        int pc = Position.ucpcSquares[sq], mv = Position.MOVE(sqSelected, sq);
        if (pc != 0 && Position.SIDE(pc) == Position.sdPlayer)
        {
            sqSelected = sq;
            Mark(sq);
            Play(Sound.soundName.select);
        }
        else if (sqSelected != 0 && Position.LegalMove(mv))
        {
            Go(mv);
        }
    }

    /// <summary>Makes the move on the board and starts running its piece to its square.</summary>
    bool Go(int mv)
    {
        GameObject go = Position.Piece(Position.ucpcSquares[Position.SRC(mv)]);
        if (!Position.MakeMove(mv)) return false;
        CancelSelect();
        moving = go;
        moveFrom = go != null ? go.transform.position : new Vector3(0, 0, 0);
        movingMv = mv;
        moveFrame = 0;
        isMove = true;
        return true;
    }

    void StepMove()
    {
        float t = (float)++moveFrame / MoveFrames;
        if (moving != null) moving.transform.position = moveFrom + (Position.SquareToWorld(Position.DST(movingMv)) - moveFrom) * t;
        if (moveFrame >= MoveFrames) EndMove();
    }

    void EndMove()
    {
        isMove = false;
        computerThinking = false;
        Position.AddPiece(2);
        if (mode == Mode.Evaluate) ScoreSystem.SetFinished(false);
        if (Position.IsMate())
        {
            ShowStep();
            gameover(false, false);
            return;
        }
        Play(Position.InCheck() ? Sound.soundName.danger : Position.LastMove().CptDrw > 0 ? Sound.soundName.eat : Sound.soundName.go);
        SwitchGo();
    }

    /// <summary>Asks the engine for the move of the side to move, under a new id.</summary>
    public virtual void TurnToComputer()
    {
        if (isGameOver) return;
        computerThinking = true;
        askedId = ++calculateId;
        ChineseChessAI.Instance.TurnToComputer(Position.ToFenString(), calculateId);
    }

    /// <summary>The engine's answer to request id: played only when id is the last one asked.</summary>
    public void GetBestMove(int src, int dst, int id, int n)
    {
        if (id == calculateId && !isGameOver) { ComputerGo(src, dst); return; }
        // A stale answer; the wait is over unless a newer request is still out.
        if (askedId != calculateId || isGameOver) computerThinking = false;
    }

    /// <summary>A move for the side to move made without a tap: the engine, the online opponent, a replay.</summary>
    public void ComputerGo(int src, int dst)
    {
        if (isMove) EndMove();
        if (!Go(Position.MOVE(src, dst)))
        {
            computerThinking = false;
            Debug.Log("Illegal move " + src + "-" + dst);
        }
    }

    public void Undo()
    {
        Position.UndoMakeMove();
        Position.AddPiece(2);
        CancelSelect();
    }

    public void ShowStep()
    {
        UI.instance.MoveNum.text = "步数：" + (Position.nMoveNum - 1);
    }

    public void CancelSelect()
    {
        sqSelected = 0;
        Mark(0);
    }

    /// <summary>The engine resigns: the side to move (the computer's) loses.</summary>
    public void GiveUp()
    {
        computerThinking = false;
        gameover(false, true);
    }

    /// <summary>The single-player ending. Without a draw the side to move has lost.</summary>
    public virtual void gameover(bool isDraw, bool isGiveUp)
    {
        isGameOver = true;
        computerThinking = false;
        int loser = Position.sdPlayer;
        if (isDraw)
        {
            Fade.instance.textFadeOut("和棋", 5f);
        }
        else
        {
            Play(isGiveUp ? Sound.soundName.win : Sound.soundName.juesha);
            ShowWiner(loser);
        }
        if (mode == Mode.Evaluate)
        {
            ScoreSystem.instance.AddScore(isDraw ? 2 : 1 - loser);
            ScoreSystem.SetFinished(true);
        }
        else if (mode == Mode.Challenge && !isDraw && loser != myColor)
        {
            MyTextAsset.unlockNextLevel();
        }
    }

    /// <summary>Shows and returns who won, given the side that lost.</summary>
    public string ShowWiner(int side)
    {
        string text = side == 0 ? "黑方胜" : "红方胜";
        Fade.instance.textFadeOut(text, 5f);
        return text;
    }

    static void Play(Sound.soundName name)
    {
        if (Sound.instance != null) Sound.instance.Play(name);
    }

    /// <summary>Puts UI's selection mark on a square, or out of sight for 0.</summary>
    static void Mark(int sq)
    {
        GameObject point = UI.instance != null ? UI.instance.point : null;
        if (point != null) point.transform.position = sq != 0 ? Position.SquareToWorld(sq) : new Vector3(0, 0, 1000);
    }
}
