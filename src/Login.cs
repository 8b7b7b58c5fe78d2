/*
 * Start points network prompts at the login view, sets the server URL and wires both buttons, then
 * asks action 1001 for the minimum version before restoring saved credentials. Both buttons go
 * through Send, which chains two requests: 1003 fills PersonalInfo's username and user id, then
 * 2008 fills its coins and opens the next scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Login scene: the version check (1001), the remembered account and the auto login, then login
/// or one-key register (1003), the coins (2008) and the enter scene.
/// </summary>
public class Login : MonoBehaviour
{
    public LoginView loginView;

    void Start()
    {
        Net.Instance.setPromptListener(loginView.ShowMessage);
        NetWriter.SetUrl(GameSetting.Url);
        loginView.login.onClick.AddListener(login);
        loginView.oneKeyRegister.onClick.AddListener(oneKeyRegister);
        Base.Send(1001, actionResult =>
        {
            // A build that is too old stops here: the box stays up to 60 seconds, its button opens
            // the returned update link, and no credentials load and no auto login runs.
            if (Setting.versionCode < (int)actionResult["minVersionCode"])
            {
                string url = actionResult["updataUrl"].ToString();
                loginView.msg.ShowMessage("当前版本过低，请更新后再登录", "更新", Vector2.zero, 60f, 1, () => Application.OpenURL(url), null);
                return;
            }
            bool isRemember = PlayerPrefs.GetInt("isRemember", 0) == 1;
            bool isAutoLogin = PlayerPrefs.GetInt("isAutoLogin", 0) == 1;
            loginView.setIsRemember(isRemember);
            loginView.setIsAutoLogin(isAutoLogin);
            // An account that is not remembered keeps empty fields, and auto login never fires
            // then, even when its own flag is set.
            if (!isRemember) return;
            loginView.setUsername(PlayerPrefs.GetString("username"));
            loginView.setPassword(PlayerPrefs.GetString("password"));
            if (isAutoLogin) login();
        }, null);
    }

    public void login()
    {
        Send(loginView.getUsername(), loginView.getPassword(), "");
    }

    public void oneKeyRegister()
    {
        Send("", "", "");
    }

    /// <summary>Action 1003; an empty passport makes a new account. Register goes on from here too.</summary>
    public static void Send(string passport, string password, string retailUser)
    {
        ActionParam actionParam = new ActionParam();
        actionParam["passport"] = passport;
        actionParam["password"] = password;
        actionParam["RetailUser"] = retailUser;
        Base.Send(1003, actionResult =>
        {
            // passportID must be an integer string: int.Parse throws otherwise, and 2008 is never
            // sent.
            PersonalInfo.username = actionResult["passportID"].ToString();
            PersonalInfo.UserId = int.Parse(PersonalInfo.username);
            Base.Send(2008, coins =>
            {
                PersonalInfo.coin = (int)coins["GameCoin"];
                SceneManager.LoadScene("enter");
            }, null);
        }, actionParam);
    }
}
