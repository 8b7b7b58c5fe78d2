using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Message box: its text, an OK and a cancel button. Each button hides the box and then runs its
/// action; after the given seconds the box closes as its cancel button does.
/// </summary>
public class Message : MonoBehaviour
{
    public Text text, okText;
    public Button ok, cancel;
    bool shown;

    void Awake()
    {
        // Closed until shown, unless a caller opened it before it woke.
        if (!shown) gameObject.SetActive(false);
    }

    public void ShowMessage(string message, string okLabel = "确定")
    {
        ShowMessage(message, okLabel, Vector2.zero, 5f, 1, null, null);
    }

    /// <summary>buttons: 1 OK alone, 2 OK and cancel.</summary>
    public void ShowMessage(string message, string okLabel, Vector2 position, float seconds, int buttons, Action okAction, Action cancelAction)
    {
        shown = true;
        CancelInvoke();
        text.text = message;
        okText.text = okLabel;
        transform.localPosition = position;
        cancel.gameObject.SetActive(buttons == 2);
        ok.onClick.RemoveAllListeners();
        ok.onClick.AddListener(() => { InvokeSleep(); okAction?.Invoke(); });
        cancel.onClick.RemoveAllListeners();
        cancel.onClick.AddListener(() => { InvokeSleep(); cancelAction?.Invoke(); });
        gameObject.SetActive(true);
        Invoke("TimeOut", seconds);
    }

    void TimeOut()
    {
        cancel.onClick.Invoke();
    }

    public void InvokeSleep()
    {
        CancelInvoke();
        gameObject.SetActive(false);
    }
}
