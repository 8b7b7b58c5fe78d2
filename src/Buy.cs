using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Purchase panel of the shop: a count from 1 to the most allowed, its cost, and OK, which pays
/// with action 2016 and hands the count bought to addGoodsNum.
/// </summary>
public class Buy : MonoBehaviour
{
    public Text numText, costText;
    public int goodsId;
    public Action<int> addGoodsNum;
    public Action<string> showMessage;
    int price, max, num;

    void Awake()
    {
        // Closed until Show opens it.
        if (max == 0) gameObject.SetActive(false);
    }

    public void Show(int price, int max)
    {
        if (max < 1)
        {
            showMessage("已达购买上限");
            return;
        }
        this.price = price;
        this.max = max;
        SetNum(1);
        gameObject.SetActive(true);
    }

    public void Add()
    {
        SetNum(num + 1);
    }

    public void Sub()
    {
        SetNum(num - 1);
    }

    void SetNum(int n)
    {
        num = Math.Clamp(n, 1, max);
        numText.text = "" + num;
        costText.text = price * num + "金币";
    }

    public void OK()
    {
        int n = num;
        ActionParam actionParam = new ActionParam();
        actionParam["goodsId"] = goodsId;
        actionParam["price"] = price;
        actionParam["num"] = n;
        // A refusal (too few coins) comes back as the server's text.
        Net.Instance.setPromptListener(m => showMessage(m));
        Base.Send(2016, actionResult =>
        {
            PersonalInfo.coin = (int)actionResult["coin"];
            addGoodsNum(n);
        }, actionParam);
        Cancel();
    }

    public void Cancel()
    {
        gameObject.SetActive(false);
    }
}
