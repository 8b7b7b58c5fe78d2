/*
 * Drives the player panels of an online match: it fills each slot's name and score and runs the
 * clocks by switching each PlayerInfo's move timer on or off. switchPlayer hands the running clock
 * to the side to move. If initTime with an index has just restored a clock, that one call is
 * skipped instead. Slot 0 also copies the player's own score, coin and Id into PersonalInfo.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class NetMenu : MonoBehaviour {

	[SerializeField]
    private PlayerInfo[] playerInfoArray;
	[SerializeField]
	private Button menu;
	public GameObject menuButton;
	[SerializeField]
	public Button inviteFriend;
	public Button startButton,changeTable,lossButton,drawButton,exitButton;
	private bool isSetTime = false;//设置时间时，无需重新设置时间。

	void Start(){
		menu.onClick.AddListener(()=>{
			menuButton.SetActive(!menuButton.activeSelf);
		});
	}

    public void setPlayerInfo(int index, ActionResult player,string NickName,int Id) {
        setPlayerName(NickName,index);
        int GameScore = (int)player["GameScore"];
        int coin = (int)player["GameCoin"];
        setPlayerScore(GameScore.ToString(), index);
        // Index 0 is the only slot whose values are copied into PersonalInfo.
        if (index == 0)
        {
            PersonalInfo.score = GameScore;
            PersonalInfo.coin = coin;
            PersonalInfo.Id = Id;
        }
    }
    public void setPlayerName(string text,int index)
    {
		playerInfoArray[index].nameText.text=text;
    }
	public void setPlayerScore(string text,int index)
    {
		playerInfoArray[index].scoreText.text=text;
    }
    
    //清除对手信息
    public void clearPlayerInfo() {
        for (int i = 0; i < playerInfoArray.Length; i++)
        {
            setPlayerName(string.Empty, i);
            setPlayerScore(string.Empty, i);
        }
    }   
    public void initTime() 
	{
		for(int i=0;i<playerInfoArray.Length;i++){
			playerInfoArray[i].Init(PersonalInfo.allTime,PersonalInfo.moveTime);
		}
    }

    public void initTime(int index,float currAllTime,float beginMoveTime,bool isMoveTimeBegin)
    {
		playerInfoArray[index].Init(currAllTime,PersonalInfo.moveTime,beginMoveTime,isMoveTimeBegin);
        // Makes the next switchPlayer call return without changing anything, so the clock just
        // restored is not overridden.
        isSetTime = true;
    }
    void setMoveTime(bool isBegin, int index)
    {
		playerInfoArray[index].isMoveTimeBegin =isBegin;
    }


    public void setAllTime(int playerId,float allTime)
    {
        setMoveTime(false,playerId);
		playerInfoArray[playerId].allTime = allTime;
    }
    public void switchPlayer()
    {
        if (isSetTime)
        {
            isSetTime = false;
            return;
        }
        // Maps the side to move to a slot. Unmirrored with sdPlayer 1 gives slot 1; mirrored with
        // sdPlayer 1 gives slot 0. The other of the two slots is stopped first.
        int ID = Game.isMirror ? 0 : 1;
        int sdPlayer = Position.sdPlayer;
        int playerId = ID == 1 ? sdPlayer : 1 - sdPlayer;
        setMoveTime(false, 1- playerId);
        setMoveTime(true, playerId);
    }

    public void stopAllTime()
    {
        for (int i = 0; i < playerInfoArray.Length; i++)
        {
            playerInfoArray[i].isMoveTimeBegin = false;
        }
        Sound.instance.Stop(Sound.soundName.countdown);
    }

}
