/*
 * Runs the endgame list screen and switches between all endgames and the player's own through the
 * endGameList field. Start wires the tab buttons, sets the network prompt handler and URL, picks
 * the list from the current tab index and loads it. The next and previous buttons go to whichever
 * list is current, and Create needs 20 coins before it opens the chess scene in placement mode 2.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class EndGame : MonoBehaviour 
{
    public EndGameView endGameView;//UI界面
    public Tab tab;
    private IEndGameList endGameList;
    void Start()
    {
        endGameView.All.onClick.AddListener(delegate ()
        {
            endGameView.nameText.text = "街边残局";
            endGameList = endGameView.endGameList;
            endGameList.UpdateInfo();
        });
        endGameView.My.onClick.AddListener(delegate ()
        {
            endGameView.nameText.text = "我的残局";
            endGameList = endGameView.myEndGameList;
            endGameList.UpdateInfo();
        });
        endGameView.Create.onClick.AddListener(delegate ()
        {
            if (PersonalInfo.coin < 20)
            {
                endGameView.msg.ShowMessage("您的金币不足可以领取新手礼包或推荐好友赚金币", 
                "确定", new Vector2(0.0f, 0.0f), 60.0f, 1, null, null);
            }
            else
            {
                Place.mode = 2;//残局摆设模式
                Game.mode = Game.Mode.PlaceGame;
                MySceneManager.LoadScene("chess");
            }
        });

        Net.Instance.setPromptListener(new Net.PromptListener(PromptMessage));//设置网络消息提示处理的具体方式
        NetWriter.SetUrl(GameSetting.Url);
        // Tab 0 is the public list and any other index is the player's own, so the list loaded at
        // start matches the selected tab.
        if (tab.GetTabIndex() == 0)
        {
            endGameList = endGameView.endGameList;
        }
        else
        {
            endGameList = endGameView.myEndGameList;
        }
        endGameList.UpdateInfo();
    }

    void PromptMessage(string message)
    {
        endGameView.msg.ShowMessage(message);
    }

    /// <summary>
    /// Paging goes to the list picked last; the list object keeps its own paging state.
    /// </summary>
    public void OnClickNext()
    {
        endGameList.OnClickNext();
    }

    public void OnClickPrevious()
    {
        endGameList.OnClickPrevious();
    }
}
