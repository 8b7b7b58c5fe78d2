/*
 * Wires the friend-room screen: the create and join buttons need at least 20 coins. Create opens
 * the chess scene in placement mode 1, and join loads the room-number input scene. Start also
 * shows the name and coins once and routes network prompts to this view. Back returns through
 * MySceneManager.
 */
using UnityEngine;
using UnityEngine.Events;

public class FriendRoom : MonoBehaviour {
    public FriendRoomView friendRoomView;
    void Start()
    {
        friendRoomView.CreateRoom.onClick.AddListener(delegate ()
        {
            if (PersonalInfo.coin < 20)
            {
                friendRoomView.msg.ShowMessage("您的金币不足可以领取新手礼包或推荐好友赚金币", "确定", new Vector2(0.0f, 0.0f), 60.0f, 1, null, null);
            }
            else
            {
                Place.mode = 1;
                Game.mode = Game.Mode.PlaceGame;
                MySceneManager.LoadScene("chess");
            }
        });
        friendRoomView.AddRoom.onClick.AddListener(delegate ()
        {
            if (PersonalInfo.coin < 20)
            {
                friendRoomView.msg.ShowMessage("您的金币不足可以领取新手礼包或推荐好友赚金币", "确定", new Vector2(0.0f, 0.0f), 60.0f, 1, null, null);
            }
            else
            {
                Application.LoadLevel("inputRoomNum");
            }
        });

        // Name and coins are set only once in Start, not refreshed each time the object is enabled
        // as ChooseRoom does.
        friendRoomView.setName(PersonalInfo.NickName);
        friendRoomView.setCoin(PersonalInfo.coin);

        Net.Instance.setPromptListener(new Net.PromptListener(PromptMessage));//设置网络消息提示处理的具体方式
    }
    void PromptMessage(string message)
    {
        friendRoomView.ShowMessage(message);
    }
    void Send(int actionId, System.Action<ActionResult> callback, ActionParam actionParam, bool bShowLoading = true)
    {
        Net.Instance.Send(actionId, callback, actionParam, bShowLoading);
    }

    public void Back()
    {
        MySceneManager.Back();
    }
}
