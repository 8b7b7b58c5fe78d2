/*
 * Runs the room-selection screen: OnEnable fills the view with the player's name, score and coins,
 * and Start wires the buttons. The endgame, create-room and join-room buttons need at least 20
 * coins, while the three fixed rooms set a RoomId and multiplayer mode before loading the chess
 * scene. Changing the nickname and claiming the gift send Net requests 1014 and 2011, whose
 * callbacks update PersonalInfo and the view.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class ChooseRoom : MonoBehaviour 
{
    public ChooseRoomView chooseRoomView;
    private void OnEnable()
    {
        chooseRoomView.setName(PersonalInfo.NickName);
        chooseRoomView.setScore(PersonalInfo.score);
        chooseRoomView.setCoin(PersonalInfo.coin);
    }
    void Start()
    {
        chooseRoomView.endGame.onClick.AddListener(delegate ()
        {
            // Below 20 coins only a message is shown and no scene is loaded.
            if (PersonalInfo.coin < 20)
            {
                chooseRoomView.msg.ShowMessage("您的金币不足可以领取新手礼包或推荐好友赚金币", "确定", new Vector2(0.0f, 0.0f), 60.0f, 1, null, null);
            }
            else
            {
                MySceneManager.LoadScene("endGame");
            }
        });
        chooseRoomView.CreateRoom.onClick.AddListener(delegate ()
        {
            if (PersonalInfo.coin < 20)
            {
                chooseRoomView.msg.ShowMessage("您的金币不足可以领取新手礼包或推荐好友赚金币", "确定", new Vector2(0.0f, 0.0f), 60.0f, 1, null, null);
            }
            else
            {
                // Place.mode 1 with PlaceGame opens the chess scene in room-creation placement;
                // EndGame uses mode 2 and the Base menu uses mode 0.
                Place.mode = 1;
                Game.mode = Game.Mode.PlaceGame;
                MySceneManager.LoadScene("chess");
            }
        });
        chooseRoomView.AddRoom.onClick.AddListener(delegate ()
        {
            if (PersonalInfo.coin < 20)
            {
                chooseRoomView.msg.ShowMessage("您的金币不足可以领取新手礼包或推荐好友赚金币", "确定", new Vector2(0.0f, 0.0f), 60.0f, 1, null, null);
            }
            else
            {
                Application.LoadLevel("inputRoomNum");
            }
        });
        chooseRoomView.room5.onClick.AddListener(delegate ()
        {
            // The three room buttons differ only in room id, 1001 to 1003.
            PersonalInfo.RoomId = 1001;
            Game.mode = Game.Mode.MutiPlayerGame;
            SceneManager.LoadScene("chess");
        });
        chooseRoomView.room10.onClick.AddListener(delegate ()
        {
            PersonalInfo.RoomId = 1002;
            Game.mode = Game.Mode.MutiPlayerGame;
            SceneManager.LoadScene("chess");
        });
        chooseRoomView.room20.onClick.AddListener(delegate ()
        {
            PersonalInfo.RoomId = 1003;
            Game.mode = Game.Mode.MutiPlayerGame;
            SceneManager.LoadScene("chess");
        });

        // Replaces the Net prompt handler so network messages appear in this view; other screens
        // set their own handler in their Start.
        Net.Instance.setPromptListener(new Net.PromptListener(PromptMessage));//设置网络消息提示处理的具体方式
    }
    public void ChangeNickName()
    {
        chooseRoomView.ChangeNickNamePanel.SetActive(true);
    }
    public void OK()
    {
        //向服务器发送填写昵称的指令，获得积分
        string nickName = chooseRoomView.ChangeNickNameInputField.text;
        // An empty nickname stops here, before any request is sent.
        if (string.IsNullOrEmpty(nickName))
        {
            PromptMessage("昵称不能为空");
            return;
        }
        ActionParam actionParam = new ActionParam();
        actionParam["NickName"] = nickName;
        Send(1014, (ActionResult actionResult) =>
        {
            PersonalInfo.coin = (int)actionResult["GameCoin"];
            // The name is read from the captured actionParam, not the input field, so the field
            // can change before the reply without affecting it.
            PersonalInfo.NickName = actionParam["NickName"].ToString();
            chooseRoomView.setName(PersonalInfo.NickName);
            chooseRoomView.setCoin(PersonalInfo.coin);
        }, actionParam);
        // The panel closes right after sending, without waiting for the server's reply.
        Cancel();
    }
    public void Cancel()
    {
        chooseRoomView.ChangeNickNamePanel.SetActive(false);
    }
    void Send(int actionId, System.Action<ActionResult> callback, ActionParam actionParam, bool bShowLoading = true)
    {
        Net.Instance.Send(actionId, callback, actionParam, bShowLoading);
    }
    void PromptMessage(string message)
    {
        chooseRoomView.ShowMessage(message);
    }
    public void Exit()
    {
        // Clears isAutoLogin before returning to the login scene.
        PlayerPrefs.SetInt("isAutoLogin", 0);
        SceneManager.LoadScene("login");
    }
    public void Back()
    {
        SceneManager.LoadScene("enter");
    }
    public void MakeMoney()
    {
        chooseRoomView.msg.ShowMessage("把游戏推荐给好友，注册时填写推荐人登录的账号，好友领取礼包时双方都可以多获得一千金币", 
            "确定", new Vector2(0.0f, 0.0f), 60.0f, 1, null, null);
    }
    public void AddCoin()
    {
        MySceneManager.LoadScene("reward");
    }
    public void Gift()
    {
        // The gift request is sent with no parameters.
        Send(2011, (ActionResult actionResult) =>
        {
            // GameCoin replaces the stored total, and the prompt shows what it added.
            int before = PersonalInfo.coin;
            PersonalInfo.coin = actionResult.Get<int>("GameCoin");
            chooseRoomView.setCoin(PersonalInfo.coin);
            // With 100 coins before and GameCoin 1100, the prompt shows 1000.
            PromptMessage("恭喜您获得了" + (PersonalInfo.coin - before) + "个金币");
        }, null);
    }
}
