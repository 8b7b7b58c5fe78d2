using UnityEngine;
using UnityEngine.UI;

/// <summary>One end game of a list: its name, stake and prize, and the button that opens it.</summary>
public class EndGameCell : MonoBehaviour
{
    public Text nameText, priceText, numText;
    public Button button;

    public void setName(string text)
    {
        nameText.text = text;
    }

    public void setPrice(string text)
    {
        priceText.text = text;
    }

    public void SetNum(string text)
    {
        numText.text = text;
    }
}
