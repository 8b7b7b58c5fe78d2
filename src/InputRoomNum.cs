/*
 * Stores a positive typed table number in PersonalInfo, switches to multiplayer mode and opens the
 * chess scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>Table-number screen: joins private table N (room 1000) in the chess scene.</summary>
public class InputRoomNum : MonoBehaviour
{
    public InputField roomNum;
    public Message msg;

    public void OK()
    {
        int tableId;
        // Text such as "abc", "0" or "-5" fails here and shows the prompt.
        if (!int.TryParse(roomNum.text, out tableId) || tableId <= 0)
        {
            msg.ShowMessage("请输入正确的房间号");
            return;
        }
        PersonalInfo.RoomId = 1000;
        PersonalInfo.TableId = tableId;
        PersonalInfo.isCreateRoom = false;
        Game.mode = Game.Mode.MutiPlayerGame;
        SceneManager.LoadScene("chess");
    }
}
