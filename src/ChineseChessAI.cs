/*
 * Connects the game to a UCCI chess engine that runs inside the Android activity, reached through
 * JNI calls. Start sends "ucci" and registers one ActivityListener proxy, which the Java side
 * calls with engine output and with pause and resume events. TurnToComputer sends the position and
 * a search command tagged with a request id, and "bestmove" lines are turned into board squares by
 * GetBestMove and passed to Game.instance.GetBestMove. The static fields keep their values across
 * scenes and are shared with the listener.
 */
using UnityEngine;

public class ChineseChessAI : MonoBehaviour
{
    public static ChineseChessAI Instance;
    public delegate void OutputCommandDelegate(string output);
    public static bool isUcciOk;
    public static bool isbanmoves;
    public static bool isPause;
    private static ActivityListener activityListener;
    /// <summary>
    /// Id of the last request sent; TurnToComputer ignores a call with the same id, so one turn is
    /// only sent once.
    /// </summary>
    private static int id = 0;
    /// <summary>
    /// Search budgets indexed by Game.depth - 1, used only for depth 8 and above; for example depth
    /// 9 reads 60000.
    /// </summary>
    private int[] levelTab = { 100, 300, 1000, 2000, 4000, 8000, 15000, 30000, 60000 };
    void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        GobangInputCommand("ucci", id);
        // The listener is static, so only the first instance registers it with the activity, and
        // later scenes reuse it.
        if(activityListener == null)
        {
            activityListener = new ActivityListener();
            using (AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject activityInstance = activityClass.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    activityInstance.Call("setListener", activityListener);
                }
            }
        }
    }
    public static void GameInfo()
    {
        // Game state is passed only in single-player mode while the chess scene is active.
        if(Game.mode == Game.Mode.SingePlayerGame)
        {
            if (MySceneManager.getActiveScene().name == "chess")
            {
                using (AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    using (AndroidJavaObject activityInstance = activityClass.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        activityInstance.Call("GameInfo", Position.startFen, Position.GetAllMv(), Game.isRedComputer, Game.isBlackComputer, Game.isMirror, Game.calculateId, Game.depth);
                    }
                }
            }
        }
    }
    public void TurnToComputer(string fen, int id)
    {
        if (ChineseChessAI.id == id) return;
        ChineseChessAI.id = id;
        GobangInputCommand("setoption batch on", id);
        // The FEN received here gets fixed values appended for the remaining FEN fields.
        GobangInputCommand("position fen " + fen + " - - 0 1", id);
        // In ban mode the previous best move is forbidden, so the engine has to choose a different
        // move.
        if (isbanmoves && bestmove != string.Empty)
            GobangInputCommand("banmoves " + bestmove, id);
        if (Game.mode == Game.Mode.Challenge)
        {
            GobangInputCommand("go depth 8", id);
        }
        else
        {
            // From depth 8 up the search is timed instead of fixed-depth; depth 8 reads
            // levelTab[7] = 30000 for both time and increment.
            if (Game.depth >= 8)
            {
                int time = levelTab[Game.depth - 1];
                GobangInputCommand("go time " + time + " increment " + time, id);
            }
            else
                GobangInputCommand("go depth " + Game.depth, id);
        }
    }
    //令引擎老老实实地先走一步
    private void GobangInputCommand(string input, int id)
    {
        // The current activity is looked up again on every call.
        using (AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject activityInstance = activityClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                activityInstance.Call("InputCommand", input, id);
            }
        }
    }
    //令引擎马上走一步
    public void ImmediateInputCommand(string input)
    {
        using (AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject activityInstance = activityClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                activityInstance.Call("ImmediateInputCommand", input);
            }
        }
    }
    //处理java回调的输出
    private void GobangOutputCommand(string output)
    {
        // Engine output can hold several lines, and each line is handled on its own.
        string[] array = output.Split(new char[] { '\n' });
        foreach (string value in array)
        {
            if (value == string.Empty || value == null) continue;
            if (value == "ucciok")
            {
                isUcciOk = true;
            }
            else if (value.Contains("bestmove "))
            {
                GetBestMove(value);
            }
        }
    }
    public static string bestmove = string.Empty;
    private static void GetBestMove(string value)
    {
        if (isbanmoves)
        {
            isbanmoves = false;
            // Assumes the line starts with "bestmove " (9 characters), so the four move characters
            // follow it; "bestmove h2e2" gives "h2e2".
            string move = value.Substring(9, 4);
            // If the retry with the move banned returns the same move again, the game is given up
            // and nothing is played.
            if (bestmove == move)
            {
                Game.instance.GiveUp();
                return;
            }
            else
                bestmove = move;
        }
        else
            bestmove = value.Substring(9, 4);
        char[] charMove = bestmove.ToCharArray();
        // The file letter a..i becomes 0..8 and the rank digit is read as a number; "h2" gives
        // x=7, y=2, so src = COORD_XY(10, 10).
        int x = charMove[0] - 'a';
        int y = int.Parse("" + charMove[1]);
        int targetX = charMove[2] - 'a';
        int targetY = int.Parse("" + charMove[3]);
        int src = Position.COORD_XY(x + 3, 12 - y);
        int dst = Position.COORD_XY(targetX + 3, 12 - targetY);

        int calculationId = id;
        // An optional "|id" suffix carries the calculation id; without it the current request id
        // is used.
        string[] sz = value.Split('|');
        if (sz.Length > 1)
            calculationId = int.Parse(sz[1]);
        Game.instance.GetBestMove(src, dst, calculationId, 0);
    }

    /// <summary>
    /// Java calls these methods by name through the proxied listener interface.
    /// </summary>
    public class ActivityListener : AndroidJavaProxy
    {
        public ActivityListener()
            : base("com.RalneLio.ChineseChess.ExActivityListener")
        {
        }
        public void OutputCommand(string output)
        {
            string[] array = output.Split(new char[] { '\n' });
            foreach (string value in array)
            {
                if (value == string.Empty || value == null) continue;
                if (value == "ucciok")
                {
                    isUcciOk = true;
                }
                else if (value.Contains("bestmove "))
                {
                    GetBestMove(value);
                }
            }
        }
        public void loadInfo(string fen, string mvs)
        {
            // Rebuilds the board from the FEN and the move list, then hands the turn on through
            // SwitchGo.
            Position.FromFen(fen.ToCharArray());
            Position.MakeAllMv(mvs);
            Position.AddPiece(2);
            Game.instance.SwitchGo();
        }
        public void onResume(string fen, string mvs, bool isRedComputer, bool isBlackComputer, bool isMirror, int calculateId)
        {
            isPause = false;
            Game.isRedComputer = isRedComputer;
            Game.isBlackComputer = isBlackComputer;
            Game.isMirror = isMirror;
            Game.calculateId = calculateId;
            // myColor is 3 when both sides are computer, 2 when neither is, 1 when only red is,
            // and 0 when only black is.
            if (Game.isRedComputer && Game.isBlackComputer) { Game.myColor = 3; }
            else if (!Game.isRedComputer && !Game.isBlackComputer) { Game.myColor = 2; }
            else if (Game.isRedComputer) { Game.myColor = 1; }
            else { Game.myColor = 0; }
            loadInfo(fen, mvs);
        }
        public void onPause()
        {
            isPause = true;
            // GameInfo sends the current FEN, moves and settings to the activity; onResume later
            // gets a FEN and moves back to rebuild from.
            ChineseChessAI.GameInfo();
        }
    }
}
