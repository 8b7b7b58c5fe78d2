/*
 * Drives a UCCI engine on the Android side through text commands and turns its replies into moves
 * for Game. Start sets the static Instance and sends "ucci". TurnToComputer then sets a position,
 * an optional banned move and a search limit. GobangOutputCommand splits replies into lines, sets
 * isUcciOk on "ucciok" and passes bestmove lines to GetBestMove, which converts the four-character
 * move into board coordinates. The static bestmove and isbanmoves carry the last move from one
 * search to the next.
 */
using System;
using UnityEngine;

public class GobangAI:MonoBehaviour
{
    public static GobangAI Instance;
    public static string bestmove = string.Empty;
    public static bool isUcciOk = false;
    public static bool isbanmoves = false;
    public int id;
    int[] levelTab = { 100, 300, 1000, 2000, 4000, 8000, 15000, 30000, 60000 };
    void Start() {
        Instance = this;
        GobangInputCommand("ucci", id);
    }

    /// <summary>
    /// Returns early when id equals the last id used, so one id starts at most one search.
    /// </summary>
    public void TurnToComputer(string fen, int id) {
        if(this.id == id)
            return;
        
        this.id = id;
        GobangInputCommand("setoption batch on",id);
        GobangInputCommand("position fen " + fen + " - - 0 1", id);

        // The previous best move is banned before searching only while isbanmoves is set and a
        // move is stored.
        if(isbanmoves&&bestmove!=string.Empty)
            GobangInputCommand("banmoves " + bestmove, id);
        if(Game.mode == Game.Mode.Challenge) {
            GobangInputCommand("go depth 8", id);
        }
        else {
            // Depth 8 and above switch to a timed search from levelTab. Depth 8 reads index 7 and
            // sends "go time 30000 increment 30000"; lower depths search to that fixed depth.
            if(Game.depth >= 8) {
                int time = levelTab[Game.depth - 1];
                GobangInputCommand("go time " + time + " increment " + time, id);
            }
            else
                GobangInputCommand("go depth " + Game.depth, id);
        }
    }
    private void GobangInputCommand(string input, int id) {
        using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
            using(AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
                jo.Call("InputCommand", input, id);
            }
        }
    }
    public void ImmediateInputCommand(string input) {
        using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
            using(AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
                jo.Call("ImmediateInputCommand", input);
            }
        }
    }
    private void GobangOutputCommand(string output) {
        string[] outputs = output.Split('\n');
        foreach(string msg in outputs) {
            if(msg == string.Empty || msg == null)
                continue;
            if(msg == "ucciok") {
                isUcciOk = true;
            }
            else if(msg.Contains("bestmove ")) {
                GetBestMove(msg);
            }
        }
    }
    void GetBestMove(string value) {
        string str;
        if(isbanmoves) {
            isbanmoves = false;
            // Offset 9 skips "bestmove ", so "bestmove h2e2" gives "h2e2". The flag is cleared so
            // that only one search is checked against the banned move.
            str = value.Substring(9, 4);
            // If the engine returns the move that was just banned, the game gives up instead of
            // moving.
            if(bestmove == str) {
                Game.instance.GiveUp();
                return;
            }
            bestmove = str;
        }
        else {
            bestmove = value.Substring(9, 4);
        }
        char[] chartemp = bestmove.ToCharArray();
        int xFrom = chartemp[0] - 'a';
        int yFrom = int.Parse(string.Empty + chartemp[1]);
        int xTo = chartemp[2] - 'a';
        int yTo = int.Parse(string.Empty + chartemp[3]);
        // Files a through i map to x+3 and ranks are flipped as 12-y. For example, "h2" becomes
        // COORD_XY(10, 10).
        int coorfrom = Position.COORD_XY(xFrom + 3, 12 - yFrom);
        int coorto = Position.COORD_XY(xTo + 3, 12 - yTo);

        int id = this.id;
        string[] strs = value.Split('|');
        // A suffix after '|' overrides the stored id; for example, "...|5" passes id 5 to Game.
        if(strs.Length > 1) {
            id = int.Parse(strs[1]);
        }
        Game.instance.GetBestMove(coorfrom, coorto, id, 0);
    }
}
