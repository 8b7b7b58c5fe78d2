/*
 * Holds references for the end-game screen and has no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndGameView : MonoBehaviour {
    public Text nameText;
    public Button All,My,Create;
    public EndGameList endGameList;
    public MyEndGameList myEndGameList;
    public Message msg;

}
