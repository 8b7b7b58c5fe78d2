using UnityEngine;

/// <summary>
/// The four puzzle books (Resources/book0..3.txt: "name fen" a line, red to move) and the progress
/// in each, kept in PlayerPrefs: the highest level reached ("maxLevel" + book, unlocked only by a
/// win) and the level last chosen ("chessBookIndex" + book). Levels count from 0.
/// </summary>
public class MyTextAsset
{
    public class ChessBook
    {
        public string name, fen;
    }

    public static int textIndex;
    public static MyTextAsset instance = new MyTextAsset();
    static readonly ChessBook[][] books = new ChessBook[4][];
    static int index;
    static bool refused;

    static ChessBook[] Book()
    {
        return books[textIndex] ??= File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "book" + textIndex + ".txt"))
            .Where(l => l.Contains(' '))
            .Select(l => new ChessBook { name = l.Substring(0, l.IndexOf(' ')), fen = l.Substring(l.IndexOf(' ') + 1) })
            .ToArray();
    }

    public static int getMaxLevel(int book)
    {
        return PlayerPrefs.GetInt("maxLevel" + book, 0);
    }

    public static int getMaxLevel()
    {
        return getMaxLevel(textIndex);
    }

    /// <summary>Called on a win in Challenge mode: the level after the current one opens.</summary>
    public static void unlockNextLevel()
    {
        if (index >= getMaxLevel() && index + 1 < Book().Length) PlayerPrefs.SetInt("maxLevel" + textIndex, index + 1);
    }

    public static int getChessBookIndex()
    {
        if (!refused) return index;
        refused = false;
        return -1;
    }

    public static void setChessBookIndex(int i)
    {
        index = i;
    }

    public static void saveChessBookIndex()
    {
        PlayerPrefs.SetInt("chessBookIndex" + textIndex, index);
    }

    /// <summary>Back to the level last chosen in the current book.</summary>
    public void setChessBookIndex()
    {
        index = Math.Clamp(PlayerPrefs.GetInt("chessBookIndex" + textIndex, 0), 0, getMaxLevel());
    }

    /// <summary>On to the next level if it is open; else the current level stays and the next read of the index is negative.</summary>
    public void setNextChessBookIndex()
    {
        refused = index + 1 > getMaxLevel();
        if (!refused) { index++; saveChessBookIndex(); }
    }

    public ChessBook getChessBook()
    {
        return Book()[index];
    }
}
