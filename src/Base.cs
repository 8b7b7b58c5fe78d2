using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

//综合业务类，框架层的业务类
public class Base : MonoBehaviour
{
    public static Base instance;

    private void Awake()
    {
        instance = this;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnExitButton();
        }
    }

    public void AlipayReward()
    {
        Application.OpenURL("https://donate.example/reward");
    }

    public void OnAddQQButton()
    {
        Application.OpenURL("https://group.example/join");
    }

    public void Rank()
    {
        Application.LoadLevel("rank");
    }
    public void Back()
    {
        Application.LoadLevel("enter");
    }
    [Obsolete("Back过期了,使用LoadScene")]
    public void Back(string name)
    {
        Application.LoadLevel(name);
    }
    public void LoadScene(string name)
    {
        SceneManager.LoadScene(name);
    }

    public void BackLast()
    {
        MySceneManager.BackLast();
    }
    public void OnExitButton()
    {
#if !UNITY_EDITOR
        using (AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject activityInstance = activityClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                activityInstance.Call("QuitGame");
            }
        }
#endif
    }
    public void OnPlaceGameButton()
    {
        Place.mode = 0;
        Game.mode = Game.Mode.PlaceGame;
        MySceneManager.LoadScene("chess");
    }

    public virtual void About()
    {
        UI.instance.message.ShowMessage("作者:李明"
            + "\n版本号:" + Application.version + "\n版权所有 严禁破解", "确定");
    }
    public static void Send(int actionId, Action<ActionResult> callback, ActionParam actionParam, bool bShowLoading = true)
    {
        Net.Instance.Send(actionId, callback, actionParam, bShowLoading);
    }
    //显示提示信息
    public static void PromptMessage(string message)
    {
        UI.instance.message.ShowMessage(message);
    }
    public static bool isLogin()
    {
        return !string.IsNullOrEmpty(PersonalInfo.username);
    }

    /// <summary>
    /// 更多游戏
    /// </summary>
    public void MoreGame()
    {
        Application.OpenURL("https://games.example/developer");
    }
}
