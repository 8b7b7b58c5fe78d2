/*
 * Keeps four global toggles as static flags: background music, sound effects, custom board and
 * floating pieces. Each flag is stored in PlayerPrefs as 0 or 1 and written back whenever its
 * button flips it. Start loads the flags and refreshes the on/off labels, and other scripts read
 * the statics directly. Toggling floating pieces also opens or closes the Android floating window
 * through Shop.OpenFloatWindow. Picture selection starts with a call into the Android activity,
 * and SelectPicReturnInfo stores whatever path it is handed.
 */
using UnityEngine;
using UnityEngine.UI;

public class Setting : MonoBehaviour
{
    public static bool isBgmOpen = true;
    public static bool isSoundOpen = true;
	public static bool isCustomBoard = false;
	public static bool isFloatPiece = false;
	public const int versionCode = 118;
	public static string URL_ROOT = "http://www.boardgamestudio.example";
	public static string URL_LOGIN = "http://www.boardgamestudio.example/cbhook/cbhook.php?action=login";

	void Start()
    {
        GetPlayerPrefsInfo();
		ShowSetting();
    }

    /// <summary>
    /// Being static, this can be called without a Setting instance. Any nonzero stored value reads
    /// as true, music and sound default to on, and the other two default to off.
    /// </summary>
    public static void GetPlayerPrefsInfo()
    {
        isBgmOpen = PlayerPrefs.GetInt("isBgmOpen", 1) == 0 ? false : true;
        isSoundOpen = PlayerPrefs.GetInt("isSoundOpen", 1) == 0 ? false : true;
		isCustomBoard = PlayerPrefs.GetInt ("isCustomBoard", 0) == 0 ? false : true;
		isFloatPiece = PlayerPrefs.GetInt ("isFloatPiece", 0) == 0 ? false : true;
    }
	public void SetCustomBoardText(){
		setButtonText ("CustomBoardText",isCustomBoard);
	}

	/// <summary>
	/// Besides relabelling, this pushes the current flag to the Android floating window, so the
	/// ShowSetting call in Start also opens or closes that window.
	/// </summary>
	public void SetFloatPieceText(){
		setButtonText ("FloatPieceText",isFloatPiece);
		Shop.OpenFloatWindow (isFloatPiece);
	}

	private void setButtonText(string buttonName,bool isOpen)
	{
		// GameObject.Find returns only active objects, and a missing object or missing Text
		// component leaves the label as it was.
		GameObject obj = GameObject.Find(buttonName);
		if (obj != null)
		{
			Text text = obj.GetComponent<Text>();
			if (text != null)
			{
				if (isOpen)
				{
					text.text = "开启";
				}
				else
				{
					text.text = "关闭";
				}
			}
		}
	}

	private void ShowSetting()
    {
		setButtonText ("BgmText",isBgmOpen);
		setButtonText ("SoundText",isSoundOpen);
		SetCustomBoardText ();
		SetFloatPieceText ();
    }

    public void OnSelectButton()
    {
        Application.LoadLevel("select");
    }

	public void OnSelectPicButton()
	{
		// Asks the current Android activity to run GetImagePath, and the using blocks release the
		// JNI references afterwards.
		using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
			using(AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){
				jo.Call("GetImagePath");
			}
		}
	}
	public void SelectPicReturnInfo(string path)
	{
		path = "file://" + path;
		Debug.Log (path);
		PlayerPrefs.SetString ("BoardPicPath", path);
	}

    public void OnBgmButton()
    {
        // The flag flips first, so the label and the stored 0/1 both reflect the new state.
        isBgmOpen = !isBgmOpen;
        GameObject obj = GameObject.Find("BgmText");
        if (obj != null)
        {
            Text text = obj.GetComponent<Text>();
            if (isBgmOpen)
            {
                text.text = "开启";
            }
            else
            {
                text.text = "关闭";
            }
        }
        PlayerPrefs.SetInt("isBgmOpen", isBgmOpen ? 1 : 0);
    }

    public void OnSoundButton()
    {
        isSoundOpen = !isSoundOpen;
        GameObject obj = GameObject.Find("SoundText");
        if (obj != null)
        {
            Text text = obj.GetComponent<Text>();
            if (isSoundOpen)
            {
                text.text = "开启";
            }
            else
            {
                text.text = "关闭";
            }
        }
        PlayerPrefs.SetInt("isSoundOpen", isSoundOpen ? 1 : 0);
    }
	public void OnCustomBoardButton(){
		// Flip, relabel and persist, in that order, so the saved value always matches the label.
		isCustomBoard = !isCustomBoard;
		SetCustomBoardText ();
		PlayerPrefs.SetInt ("isCustomBoard", isCustomBoard ? 1 : 0);
	}

	public void OnFloatPieceButton(){
		isFloatPiece = !isFloatPiece;
		SetFloatPieceText ();
		PlayerPrefs.SetInt ("isFloatPiece", isFloatPiece ? 1 : 0);
	}
}
