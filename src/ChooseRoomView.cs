/*
 * Holds the room-selection screen's buttons, rename panel and player labels. Other code uses it to
 * put the player's name, score and coin totals into the labels, or to show a prompt through the
 * shared message panel. It extends CheckLogin.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ChooseRoomView : CheckLogin
{
    public Button endGame;//残局
    public Button CreateRoom;//创建房间
    public Button AddRoom;//加入房间
    public Button room5, room10, room20;
    public Button ChangeNickName;//点击改名
    public GameObject ChangeNickNamePanel;//改名面板
    public InputField ChangeNickNameInputField;//新昵称

    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Text score, coin;



    public Message msg;
    //传入消息提示，调用消息提示面板进行消息提示
    public void ShowMessage(string message)
    {
        msg.ShowMessage(message);
    }
    public  void setName(String text)
    {
            nameText.text = text;
    }
    public void setScore(int value)
    {
        score.text = "" + value;
    }
    public void setCoin(int value)
    {
        coin.text = "" + value;
    }
}
