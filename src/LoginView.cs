/*
 * Wraps the login screen's fields and toggles behind getters and setters, so other code can read
 * and fill the username, the password and the two checkboxes without touching the widgets. Each
 * toggle change is also written to PlayerPrefs as it happens.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginView : MonoBehaviour
{//登录界面，用于登录账户（包括获取用户名和密码）
    [SerializeField]
    private InputField username;
    [SerializeField]
    private InputField password;
    [SerializeField]
    private Toggle rememberToggle;
    [SerializeField]
    private Toggle autoLoginToggle;
    public Message msg;
    public Button login, oneKeyRegister;
    public GameObject LoginBackground;

    public void setUsername(string text)
    {
        username.text = text;
    }

    public string getUsername()
    {
        return username.text;
    }

    public void setPassword(string text)
    {
        password.text = text;
    }
    public string getPassword()
    {
        return password.text;
    }
    public void setIsRemember(bool isRemember)
    {
        rememberToggle.isOn = isRemember;
    }
    public bool getIsRemember()
    {
        return rememberToggle.isOn;
    }

    public void setIsAutoLogin(bool isAutoLogin)
    {
        autoLoginToggle.isOn = isAutoLogin;
    }
    public bool getIsAutoLogin()
    {
        return autoLoginToggle.isOn;
    }

    //调用消息面板显示消息
    public void ShowMessage(string message)
    {
        msg.ShowMessage(message);
    }

    void Start()
    {
        // Stores 1 for on and 0 for off under isRemember. Setting isOn through setIsRemember also
        // fires this listener when the value changes, so filling the form from code rewrites the
        // saved flag too.
        rememberToggle.onValueChanged.AddListener((bool isRemember) =>
        {
            PlayerPrefs.SetInt("isRemember", isRemember ? 1 : 0);
        }
        );
        autoLoginToggle.onValueChanged.AddListener((bool isAutoLogin) =>
        {
            PlayerPrefs.SetInt("isAutoLogin", isAutoLogin ? 1 : 0);
        }
        );
    }
}
