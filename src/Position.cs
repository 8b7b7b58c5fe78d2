using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The xiangqi board and its rules on a 16x16 array (the ElephantEye layout): files 3..11, ranks
/// 3..12, rank 12 being red's home row. Pieces are 16..47 as the piece objects are named: 16 king,
/// 17-18 advisors, 19-20 elephants, 21-22 horses, 23-24 rooks, 25-26 cannons, 27-31 pawns, black
/// adds 16. A move is SRC + DST * 256; entry 0 of the move list is the empty move 0.
/// The int of init, New and AddPiece says whose game it is (2: a game kept on this phone; 3: the
/// online table; UI.New passes its colour argument, the table's ready colour online): it changes
/// nothing here, as the side to move comes from the FEN and the view from Game.isMirror.
/// </summary>
public static class Position
{
    public struct MoveStruct
    {
        public int mv, CptDrw, pcCaptured;
    }

    public static int[] ucpcSquares = new int[256];
    /// <summary>Square of each piece 16..47, 0 when off the board.</summary>
    public static int[] ucsqPieces = new int[48];
    public static int sdPlayer;
    public static string startFen = string.Empty;
    static List<MoveStruct> mvsList = new List<MoveStruct> { new MoveStruct() };
    public static int nMoveNum { get { return mvsList.Count; } }

    const string PieceChars = "KABNRCP";
    static readonly int[] cnType = { 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 6, 6, 6 };
    static readonly int[] cnFirst = { 0, 1, 3, 5, 7, 9, 11, 16 };
    static readonly int[] ccKingDelta = { -16, -1, 1, 16 };
    static readonly int[] ccAdvisorDelta = { -17, -15, 15, 17 };
    static readonly int[] ccKnightDelta = { -33, -31, -18, -14, 14, 18, 31, 33 };
    static readonly int[] ccKnightLeg = { -16, -16, -1, 1, -1, 1, 16, 16 };

    public static int COORD_XY(int x, int y) { return x + (y << 4); }
    public static int FILE_X(int sq) { return sq & 15; }
    public static int RANK_Y(int sq) { return sq >> 4; }
    public static int SRC(int mv) { return mv & 255; }
    public static int DST(int mv) { return mv >> 8; }
    public static int MOVE(int src, int dst) { return src + (dst << 8); }
    public static int TYPE(int pc) { return cnType[pc & 15]; }
    public static int SIDE(int pc) { return (pc & 32) != 0 ? 1 : 0; }
    static int SideTag(int sd) { return 16 + (sd << 4); }
    public static bool InBoard(int sq)
    {
        int x = sq & 15, y = sq >> 4;
        return sq >= 0 && sq < 256 && x >= 3 && x <= 11 && y >= 3 && y <= 12;
    }
    /// <summary>Rank counted from side sd's home row (0) towards the other side (9).</summary>
    static int OwnRank(int sq, int sd) { return sd == 0 ? 12 - RANK_Y(sq) : RANK_Y(sq) - 3; }
    static bool InFort(int sq, int sd) { int x = FILE_X(sq); return InBoard(sq) && x >= 6 && x <= 8 && OwnRank(sq, sd) <= 2; }

    public static void init(int color) { New(color); }
    public static void New(int color) { New(Open.getOpenFen(), color); }
    public static void New(string fen, int color)
    {
        if (string.IsNullOrEmpty(fen)) fen = Open.getOpenFen();
        FromFen(fen.ToCharArray());
        AddPiece(color);
    }

    public static void Clear()
    {
        Array.Clear(ucpcSquares, 0, 256);
        Array.Clear(ucsqPieces, 0, 48);
        Restart();
    }
    /// <summary>Makes the board as it stands the start of the game: startFen, empty move list.</summary>
    public static void Restart()
    {
        mvsList.Clear();
        mvsList.Add(new MoveStruct());
        startFen = ToFenString();
    }

    /// <summary>Puts piece pc on square sq, or takes it off the board when sq is 0.</summary>
    public static void SetPiece(int pc, int sq)
    {
        if (ucsqPieces[pc] != 0) ucpcSquares[ucsqPieces[pc]] = 0;
        if (sq != 0 && ucpcSquares[sq] != 0) ucsqPieces[ucpcSquares[sq]] = 0;
        ucsqPieces[pc] = sq;
        if (sq != 0) ucpcSquares[sq] = pc;
    }

    /// <summary>Reads "board side ...": side 'b' is black, anything else red; 'h'/'e' are taken for horse/elephant.</summary>
    public static void FromFen(char[] fen)
    {
        Clear();
        int x = 3, y = 3, i = 0;
        for (; i < fen.Length && fen[i] != ' '; i++)
        {
            char c = fen[i];
            if (c == '/') { x = 3; y++; }
            else if (c >= '1' && c <= '9') x += c - '0';
            else
            {
                int sd = char.IsUpper(c) ? 0 : 1;
                char u = char.ToUpper(c);
                int type = PieceChars.IndexOf(u == 'H' ? 'N' : u == 'E' ? 'B' : u);
                int sq = COORD_XY(x++, y);
                if (type < 0 || !InBoard(sq)) continue;
                for (int pc = SideTag(sd) + cnFirst[type]; pc < SideTag(sd) + cnFirst[type + 1]; pc++)
                    if (ucsqPieces[pc] == 0) { SetPiece(pc, sq); break; }
            }
        }
        while (i < fen.Length && fen[i] == ' ') i++;
        sdPlayer = i < fen.Length && fen[i] == 'b' ? 1 : 0;
        Restart();
    }

    public static string ToFenString()
    {
        StringBuilder sb = new StringBuilder();
        for (int y = 3; y <= 12; y++)
        {
            int empty = 0;
            for (int x = 3; x <= 11; x++)
            {
                int pc = ucpcSquares[COORD_XY(x, y)];
                if (pc == 0) { empty++; continue; }
                if (empty > 0) { sb.Append(empty); empty = 0; }
                char c = PieceChars[TYPE(pc)];
                sb.Append(SIDE(pc) == 0 ? c : char.ToLower(c));
            }
            if (empty > 0) sb.Append(empty);
            if (y < 12) sb.Append('/');
        }
        return sb.Append(sdPlayer == 0 ? " w" : " b").ToString();
    }
    public static char[] ToFen() { return ToFenString().ToCharArray(); }

    public static MoveStruct LastMove() { return mvsList[mvsList.Count - 1]; }
    public static int GetLastMove() { return LastMove().mv; }
    public static void setCptDrw(int n)
    {
        MoveStruct m = LastMove();
        m.CptDrw = n;
        mvsList[mvsList.Count - 1] = m;
    }
    /// <summary>"|0|mv1|mv2...": one "|mv" per entry of the move list.</summary>
    public static string GetAllMv()
    {
        StringBuilder sb = new StringBuilder();
        foreach (MoveStruct m in mvsList) sb.Append('|').Append(m.mv);
        return sb.ToString();
    }
    public static void MakeAllMv(string mvs)
    {
        foreach (string s in mvs.Split('|'))
        {
            int mv;
            if (int.TryParse(s, out mv) && mv != 0 && !MakeMove(mv)) break;
        }
    }

    static int MovePiece(int mv)
    {
        int src = SRC(mv), dst = DST(mv), pc = ucpcSquares[src], cap = ucpcSquares[dst];
        if (cap != 0) ucsqPieces[cap] = 0;
        ucpcSquares[dst] = pc; ucsqPieces[pc] = dst; ucpcSquares[src] = 0;
        return cap;
    }
    static void UndoMovePiece(int mv, int cap)
    {
        int src = SRC(mv), dst = DST(mv), pc = ucpcSquares[dst];
        ucpcSquares[src] = pc; ucsqPieces[pc] = src; ucpcSquares[dst] = cap;
        if (cap != 0) ucsqPieces[cap] = dst;
    }

    static void Add(List<int> mvs, int sq, int dst, int tag)
    {
        if (InBoard(dst) && (ucpcSquares[dst] & tag) == 0) mvs.Add(MOVE(sq, dst));
    }

    /// <summary>Moves of side sd by the pieces' own rules, own king's safety not checked.</summary>
    static List<int> GenMoves(int sd)
    {
        List<int> mvs = new List<int>();
        int tag = SideTag(sd), opp = SideTag(1 - sd);
        for (int pc = tag; pc < tag + 16; pc++)
        {
            int sq = ucsqPieces[pc];
            if (sq == 0) continue;
            switch (TYPE(pc))
            {
                case 0:
                    foreach (int d in ccKingDelta) if (InFort(sq + d, sd)) Add(mvs, sq, sq + d, tag);
                    break;
                case 1:
                    foreach (int d in ccAdvisorDelta) if (InFort(sq + d, sd)) Add(mvs, sq, sq + d, tag);
                    break;
                case 2:
                    foreach (int d in ccAdvisorDelta)
                        if (InBoard(sq + 2 * d) && OwnRank(sq + 2 * d, sd) <= 4 && ucpcSquares[sq + d] == 0) Add(mvs, sq, sq + 2 * d, tag);
                    break;
                case 3:
                    for (int i = 0; i < 8; i++) if (ucpcSquares[sq + ccKnightLeg[i]] == 0) Add(mvs, sq, sq + ccKnightDelta[i], tag);
                    break;
                case 4:
                case 5:
                    foreach (int d in ccKingDelta)
                    {
                        int dst = sq + d;
                        for (; InBoard(dst) && ucpcSquares[dst] == 0; dst += d) mvs.Add(MOVE(sq, dst));
                        if (!InBoard(dst)) continue;
                        if (TYPE(pc) == 4) { Add(mvs, sq, dst, tag); continue; }
                        for (dst += d; InBoard(dst) && ucpcSquares[dst] == 0; dst += d) { }
                        if (InBoard(dst) && (ucpcSquares[dst] & opp) != 0) mvs.Add(MOVE(sq, dst));
                    }
                    break;
                default:
                    Add(mvs, sq, sq + (sd == 0 ? -16 : 16), tag);
                    if (OwnRank(sq, sd) >= 5) { Add(mvs, sq, sq - 1, tag); Add(mvs, sq, sq + 1, tag); }
                    break;
            }
        }
        return mvs;
    }

    /// <summary>Whether side sd's king is attacked, the two kings facing each other included.</summary>
    public static bool Checked(int sd)
    {
        int k = ucsqPieces[SideTag(sd)], opp = SideTag(1 - sd);
        if (k == 0) return false;
        for (int i = 0; i < 8; i++)
        {
            int pc = ucpcSquares[k + ccKnightDelta[i]];
            if ((pc & opp) != 0 && TYPE(pc) == 3 && ucpcSquares[k + ccKnightDelta[i] + ccKnightLeg[7 - i]] == 0) return true;
        }
        foreach (int sq in new[] { k - 1, k + 1, k + (sd == 0 ? -16 : 16) })
            if ((ucpcSquares[sq] & opp) != 0 && TYPE(ucpcSquares[sq]) == 6) return true;
        foreach (int d in ccKingDelta)
        {
            int sq = k + d;
            while (InBoard(sq) && ucpcSquares[sq] == 0) sq += d;
            if (!InBoard(sq)) continue;
            int pc = ucpcSquares[sq];
            if ((pc & opp) != 0 && (TYPE(pc) == 4 || TYPE(pc) == 0)) return true;
            for (sq += d; InBoard(sq) && ucpcSquares[sq] == 0; sq += d) { }
            if (InBoard(sq) && (ucpcSquares[sq] & opp) != 0 && TYPE(ucpcSquares[sq]) == 5) return true;
        }
        return false;
    }
    public static bool InCheck() { return Checked(sdPlayer); }

    static bool LeavesCheck(int mv)
    {
        int cap = MovePiece(mv);
        bool bad = Checked(sdPlayer);
        UndoMovePiece(mv, cap);
        return bad;
    }
    /// <summary>Legal moves of the side to move: none means it has lost (mate or stalemate).</summary>
    public static List<int> LegalMoves()
    {
        List<int> mvs = GenMoves(sdPlayer);
        mvs.RemoveAll(LeavesCheck);
        return mvs;
    }
    public static bool IsMate() { return LegalMoves().Count == 0; }
    public static bool LegalMove(int mv) { return GenMoves(sdPlayer).Contains(mv) && !LeavesCheck(mv); }

    public static bool MakeMove(int mv)
    {
        if (!LegalMove(mv)) return false;
        int cap = MovePiece(mv);
        mvsList.Add(new MoveStruct { mv = mv, pcCaptured = cap, CptDrw = cap != 0 ? cap : Math.Min(LastMove().CptDrw, 0) - 1 });
        sdPlayer = 1 - sdPlayer;
        return true;
    }
    public static void UndoMakeMove()
    {
        if (mvsList.Count <= 1) return;
        MoveStruct m = LastMove();
        mvsList.RemoveAt(mvsList.Count - 1);
        sdPlayer = 1 - sdPlayer;
        UndoMovePiece(m.mv, m.pcCaptured);
    }

    /// <summary>Whether piece pc may stand on sq at all (set-up): king and advisors in the palace,
    /// elephants on their seven points, pawns on their files before the river.</summary>
    public static bool CanStand(int pc, int sq)
    {
        if (!InBoard(sq)) return false;
        int sd = SIDE(pc), x = FILE_X(sq) - 3, r = OwnRank(sq, sd);
        switch (TYPE(pc))
        {
            case 0: return InFort(sq, sd);
            case 1: return InFort(sq, sd) && (x == 4) == (r == 1);
            case 2: return r <= 4 && r % 2 == 0 && x % 2 == 0 && (x / 2 + r / 2) % 2 == 1;
            case 6: return r >= 5 || (r >= 3 && x % 2 == 0);
            default: return true;
        }
    }

    public static GameObject Piece(int pc) { return GameObject.Find(pc.ToString()); }
    public static Vector3 SquareToWorld(int sq)
    {
        int x = FILE_X(sq) - 7, y = 12 - RANK_Y(sq);
        return Game.isMirror ? new Vector3(-x, 9 - y, 0) : new Vector3(x, y, 0);
    }
    /// <summary>Board square nearest to a world point, 0 when off the board.</summary>
    public static int WorldToSquare(Vector3 p)
    {
        int x = Mathf.RoundToInt(p.x), y = Mathf.RoundToInt(p.y);
        if (Game.isMirror) { x = -x; y = 9 - y; }
        return x >= -4 && x <= 4 && y >= 0 && y <= 9 ? COORD_XY(x + 7, 12 - y) : 0;
    }
    /// <summary>Lays the piece objects: on their squares, or out of sight at (0, 0, 1000).</summary>
    public static void AddPiece(int color)
    {
        for (int pc = 16; pc < 48; pc++)
        {
            GameObject go = Piece(pc);
            if (go != null) go.transform.position = ucsqPieces[pc] != 0 ? SquareToWorld(ucsqPieces[pc]) : new Vector3(0, 0, 1000);
        }
    }
}
