/*
 * Wraps the registration form's four input fields behind getters and setters, so other code can
 * read or fill the username, password, confirmation and retailUser values. It also forwards
 * prompts to the message panel and does no checking of the values itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class RegisterView : MonoBehaviour
{//注册界面，用于注册账户
    [SerializeField]
    private InputField username, password, confirmPassword, retailUser;
	public Button regist;
    [SerializeField]
    private Message msg;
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

    public void setConfirmPassword(string text)
    {
        confirmPassword.text = text;
    }
    public string getConfirmPassword()
    {
        return confirmPassword.text;
    }
    public void setRetailUser(string text)
    {
        retailUser.text = text;
    }
    public string getRetailUser()
    {
        return retailUser.text;
    }
    //调用消息提示面板进行消息提示
    public void ShowMessage(string message)
    {
        msg.ShowMessage(message);
    }
}
