/*
 * Controls the in-game menu for an endgame challenge, using the static price, fen and endGameID
 * set before the scene loads. Paying the fee through request 1017 hides the challenge panel, shows
 * the menu and allows play; restarting reloads the FEN and blocks play behind the fee again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;

public class EndGameMenu : MonoBehaviour {
    public GameObject Menu;
    public GameObject EndGameChallenge;
    public Text endGameChallengeText;
    public static int price;
    public static string fen = string.Empty;
    public static int endGameID;

    void Start()
    {
        Net.Instance.setPromptListener(Base.PromptMessage);//设置网络消息提示处理的具体方式
        NetWriter.SetUrl(GameSetting.Url);
        endGameChallengeText.text = price + "金币挑战";
    }
    public void OnClickEndGameChallenge()
    {
        //扣除挑战费用
        ActionParam actionParam = new ActionParam();
        actionParam["endGameID"] = endGameID;
        Base.Send(1017, (ActionResult actionResult) =>
        {
            EndGameChallenge.SetActive(false);
            Menu.SetActive(true);
            Game.isGameOver = false;
        }, actionParam);
    }
    public void OnClickAgain()
    {
        // A move count of 1 or less means no move has been made yet, so the restart is refused and
        // nothing is charged.
        if (Position.nMoveNum <= 1)
            UI.instance.message.ShowMessage("您尚未移动任何棋子，无需重新开始！", "确定");
        else
        {
            EndGameChallenge.SetActive(true);
            Menu.SetActive(false);
            UI.instance.ReadFen(fen);
            // Setting isGameOver blocks moves until the fee is paid again.
            Game.isGameOver = true;
        }
    }
}
