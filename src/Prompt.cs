/*
 * Tracks how many move hints the player has left, keeping the count in a static field saved to
 * PlayerPrefs under "PromptTimes". The button handler uses one hint by letting the computer move
 * for the player, and the static helpers let other code add hints or read the count without an
 * instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class Prompt : MonoBehaviour
{
    /// <summary>
    /// -1 marks the count as not yet loaded; Init replaces it once, with 3 on a first run.
    /// </summary>
    private static int PromptTimes = -1;
    public Text PromptText;

    void Awake()
    {
        Init();
    }
	// Use this for initialization
	void Start () {
        PromptText.text = "提示" + "<size=50>(" + PromptTimes + ")</size>";
	}

    private static void Init()
    {
        if (PromptTimes == -1)
        {
            PromptTimes = PlayerPrefs.GetInt("PromptTimes", 3);
        }
    }
	
	public void PromptButton()
    {
        // A hint is used only when it is the player's turn, the computer is not thinking and no
        // piece is moving.
        if (Game.myColor == Position.sdPlayer)
        if (!Game.computerThinking && !Game.isMove)
        {
            if (PromptTimes > 0)
            {
                //取消选择棋子
                Game.instance.CancelSelect();
                //提示次数减1
                PromptTimes--;
                // The new count is saved at once, so a used hint stays used after a restart.
                PlayerPrefs.SetInt("PromptTimes", PromptTimes);
                //显示提示次数
                PromptText.text = "提示" + "<size=50>(" + PromptTimes + ")</size>";
                //让电脑执行走棋
                Game.instance.TurnToComputer();
            }
            //提示次数用完了
            else
            {
                UI.instance.message.ShowMessage("您的提示次数用完了，可以通过在线签到获得提示机会", "确定");
            }
        }
    }

    /// <summary>
    /// true 超过99次     flase可以添加
    /// </summary>
    public static bool AddPrompt(int times)
    {
        // Returns true only when the count was already 99 or more, and then nothing is added;
        // otherwise the sum is capped, for example 97 + 5 gives 99 and returns false.
        bool isOver = false;
        Init();
        if (PromptTimes >= 99)
        {
            isOver = true;
        }
        else
        {
            PromptTimes += times;
            if (PromptTimes >= 99)
            {
                PromptTimes = 99;
            }
            PlayerPrefs.SetInt("PromptTimes", PromptTimes);
        }
        return isOver;
    }

    public static int getPromptTimes()
    {
        Init();
        return PromptTimes;

    }
}
