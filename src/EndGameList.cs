using ScutUnity;

/// <summary>
/// Every end game of the market (action 1016, mode 0), four a page; a tap opens one in the chess
/// scene, as MyEndGameList does.
/// </summary>
public class EndGameList : GridSystem, IEndGameList
{
    const int PageSize = 4;
    int page = 1, count;
    ActionResult ar;

    void Start()
    {
        base.Start();
        OnClickButtons(index =>
        {
            if (ar == null) return;
            Game.mode = Game.Mode.EndGame;
            MySceneManager.LoadScene("chess", (ActionResult)ar["" + index]);
        });
    }

    public override int getButtonSpriteLength()
    {
        return PageSize;
    }

    public void UpdateInfo()
    {
        ActionParam actionParam = new ActionParam();
        actionParam["PageIndex"] = page;
        actionParam["PageSize"] = PageSize;
        actionParam["mode"] = 0;
        Base.Send(1016, actionResult =>
        {
            count = (int)actionResult["Count"];
            // An empty page past the first goes back to the last page that had some.
            if (count == 0 && page > 1)
            {
                page--;
                return;
            }
            ar = actionResult;
            for (int i = 0; i < PageSize; i++)
            {
                EndGameCell cell = cellArray[i];
                cell.gameObject.SetActive(i < count);
                if (i >= count) continue;
                ActionResult info = (ActionResult)actionResult["" + i];
                cell.setName(info["name"] + "");
                cell.setPrice("底注:" + info["price"]);
                cell.SetNum("总奖金:" + info["allCoin"]);
            }
        }, actionParam);
    }

    public void OnClickNext()
    {
        if (count >= PageSize)
        {
            page++;
            UpdateInfo();
        }
    }

    public void OnClickPrevious()
    {
        if (page > 1)
        {
            page--;
            UpdateInfo();
        }
    }
}
