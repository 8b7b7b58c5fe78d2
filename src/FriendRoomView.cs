/*
 * Exposes the friend-room screen's create and join buttons, lets other code set the name and coin
 * labels, and shows prompts through the message panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendRoomView : MonoBehaviour
{
    public Button CreateRoom;//创建房间
    public Button AddRoom;//加入房间
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Text coin;

    public Message msg;

    //传入消息提示，调用消息提示面板进行消息提示
    public void ShowMessage(string message)
    {
        msg.ShowMessage(message);
    }
    public void setName(string text)
    {
        nameText.text = text;
    }
    public void setCoin(int value)
    {
        coin.text = "" + value;
    }
}
