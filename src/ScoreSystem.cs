/*
 * Keeps the player's rating in PlayerPrefs, shows it, and matches the computer difficulty level to
 * it. Start loads the score, charges a penalty if the last game was left unfinished, then
 * initializes the level. AddScore changes the rating after a game between a human and the
 * computer, updates the win, draw and loss counters, and calls MatchLevel, which derives a level
 * from 1 to 9 and updates the dropdown.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreSystem : MonoBehaviour
{
    /// <summary>
    /// Awake sets this static reference to the last instance that woke, so one ScoreSystem per
    /// scene is expected.
    /// </summary>
    public static ScoreSystem instance;
    public Text ScoreText;
    /// <summary>
    /// 难度选择
    /// </summary>
    public Dropdown LevelDropdown;
    /// <summary>
    /// 产品级别
    /// </summary>
    public Level level;

	private int score = 1300;

    void Awake()
    {
        instance = this;
    }
    // Use this for initialization
    void Start()
    {
        score = PlayerPrefs.GetInt("score", 1300);
        CheckFinished();
        level.Init();
    }

    public void CheckFinished()
    {
        // The default of 1 means a first launch, with no "finished" key yet, gets no penalty.
        if (PlayerPrefs.GetInt("finished", 1) == 0)
        {
            score -= 25;
            int loss = PlayerPrefs.GetInt("loss", 0);
            PlayerPrefs.SetInt("loss", loss + 1);
            PlayerPrefs.SetInt("score", score);
            //强制结束后重新标记对局状态，这样AI退出时就不会再计算积分
            SetFinished(true);
        }
        ScoreText.text = "积分:" + score;
    }

    /// <summary>
    /// A value of 0 marks a game in progress; if the app quits before it is set back to 1, the next
    /// CheckFinished charges 25 points and a loss.
    /// </summary>
    public static void SetFinished(bool isFinished)
    {
         if (isFinished)
        {
            PlayerPrefs.SetInt("finished", 1);
        }
        else
        {
            PlayerPrefs.SetInt("finished", 0);
        }
    }

    /// <summary>
    /// 显示或隐藏积分
    /// </summary>
    public void SetActive(bool isActive)
    {
        ScoreText.transform.parent.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// 计算积分
    /// </summary>
    /// <param name="winPlayer">0是红 1是黑 2是和棋</param>
    public void AddScore(int winPlayer)
    {
        // Rating changes only when exactly one side is the computer; games between two humans or
        // two computers return here.
        if (Game.isBlackComputer == Game.isRedComputer)
        {
            return;
        }
        int dScore = 0;
        switch (winPlayer)
        {
            case 0://红方赢
                if (Game.isRedComputer)
                {
                    dScore = -24;
                }
                else
                {
                    dScore = 24;
                }
                break;
            case 1://黑方赢
                if (Game.isRedComputer)
                {
                    dScore = 26;
                }
                else
                {
                    dScore = -26;
                }
                break;
        }

        // The result counters use the base change before the level adjustment; any winPlayer other
        // than 0, 1 or 2 leaves dScore at 0 and counts as a loss.
        if (dScore > 0)
        {
            int win = PlayerPrefs.GetInt("win", 0);
            PlayerPrefs.SetInt("win", win + 1);
        }
        else if (winPlayer == 2)
        {
            PlayerPrefs.SetInt("draw", PlayerPrefs.GetInt("draw", 0) + 1);
        }
        else
        {
            int loss = PlayerPrefs.GetInt("loss", 0);
            PlayerPrefs.SetInt("loss", loss + 1);
        }

        // Integer division: a score of 1300 to 1399 gives player level 4. Beating a harder level
        // adds 10 and an easier one takes 10, and more than one level easier caps the change at 0;
        // at score 1300 against level 2, a win of 24 - 10 = 14 becomes 0.
        int pLevel = score / 100 - 9;
        if (pLevel < level.level)
        {
            dScore += 10;
        }
        else if (pLevel > level.level)
        {
            dScore -= 10;
            if (pLevel > level.level + 1)
            {
                dScore = Mathf.Min(0, dScore);
            }
        }
        score += dScore;
        PlayerPrefs.SetInt("score", score);
        ScoreText.text = "积分:" + score;

        MatchLevel();
    }

    /// <summary>
    /// 匹配难度
    /// </summary>
    public void MatchLevel()
    {
        // The level is clamped to 1 to 9, so a score of 850 (level -1) maps to 1; the dropdown
        // index is zero-based, hence level - 1.
        int newLevel = (score / 100) - 9;
        if (newLevel != level.level)
        {
            level.level = Mathf.Max(1, Mathf.Min(9, newLevel));
            PlayerPrefs.SetInt("evaluateLevel", level.level);
            LevelDropdown.value = level.level - 1;
        }
    }
}
