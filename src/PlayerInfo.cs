/*
 * Shows one player's name, score and two countdowns, a per-move clock and a total clock. The
 * stored times are not decremented. While the move timer runs, a once-per-second tick subtracts
 * the seconds since beginMoveTime from both and shows the results. A negative result is not drawn,
 * and the countdown sound plays while the move clock is under 21 seconds and the game is not over.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerInfo : MonoBehaviour
{
    
	public Text nameText;
	public Text scoreText;
    public Text moveTimeText;
    public Text allTimeText;
	private bool _isMoveTimeBegin = false;
    private float beginMoveTime;
	private float _moveTime = 180;
	private float _allTime = 1200;

	public bool isMoveTimeBegin
    {
        get
        {
            return _isMoveTimeBegin;
        }
        set
        {
			// Starting the timer stamps the current time. If the total time is already below zero,
			// the move clock is reset to PersonalInfo.countdownTime.
			if(value){
				beginMoveTime = Time.time;
				if(allTime<0){
					moveTime = PersonalInfo.countdownTime;
				}
			}
			_isMoveTimeBegin = value; 
		}
	}
	public float moveTime{
		get{
			return _moveTime;
		}
		set{
			_moveTime = value;	
		}
	}
	public float allTime{
		get{
			return _allTime;
		}
		set{
			_allTime = value;	
		}
	}
    
    public void Init(float allTime,float moveTime,float beginMoveTime,bool isMoveTimeBegin)
    {
        // The argument is the number of seconds already elapsed. Passing 30 moves the stamp 30 s
        // into the past, so the next tick shows moveTime minus at least 30.
        this.beginMoveTime = Time.time - beginMoveTime;
		_isMoveTimeBegin = isMoveTimeBegin;
		Init(allTime,moveTime); 
	}
	public void Init(float allTime,float moveTime)
	{
		_allTime = allTime;
        _moveTime = moveTime;
        ShowMoveTime(_moveTime);

        ShowAllTime(_allTime);
    }
	void Start ()
	{
        InvokeRepeating("UpdateTime", 1, 1);

    }
    void UpdateTime()
	{
		if(isMoveTimeBegin)
        {
			float time = Time.time - beginMoveTime;
            ShowMoveTime(moveTime - time);
			ShowAllTime(allTime-time);
			
		}
	}

    private void ShowMoveTime(float t)
    {
        if (t >= 0)
        {
            int minute = (int)(t / 60);
            int second = (int)(t % 60);
            moveTimeText.text = minute + ":" + string.Format("{0:00}", second);
            if (t < 21 && !Game.isGameOver)
            {
                Sound.instance.Play(Sound.soundName.countdown);
            }
            else
            {
                Sound.instance.Stop(Sound.soundName.countdown);
            }
        }
    }

    private void ShowAllTime(float t)
    {
        if (t >= 0)
        {
            int minute = (int)(t / 60);
            int second = (int)(t % 60);
            allTimeText.text = minute + ":" + string.Format("{0:00}", second);
        }
    }
}
