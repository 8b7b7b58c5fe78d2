using UnityEngine;

/// <summary>Register scene: the two passwords must agree, then action 1003 with the referrer, as a login.</summary>
public class Register : MonoBehaviour
{
    public RegisterView registerView;

    void Start()
    {
        Net.Instance.setPromptListener(registerView.ShowMessage);
        NetWriter.SetUrl(GameSetting.Url);
        registerView.regist.onClick.AddListener(regist);
    }

    public void regist()
    {
        if (registerView.getPassword() != registerView.getConfirmPassword())
        {
            registerView.ShowMessage("两次输入的密码不一致");
            return;
        }
        Login.Send(registerView.getUsername(), registerView.getPassword(), registerView.getRetailUser());
    }
}
