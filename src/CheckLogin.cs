/*
 * Shows this object only when logged in, then half a second later shows the login prompt button
 * only when not logged in.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckLogin : MonoBehaviour
{
    public Button PleaseLogin;
    void OnEnable()
    {
        gameObject.SetActive(Base.isLogin());
        Invoke("ShowLogin", 0.5f);
    }

    void ShowLogin()
    {
        PleaseLogin.gameObject.SetActive(!Base.isLogin());
    }
}
