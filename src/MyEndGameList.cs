/*
 * Shows one page of up to four end-game entries fetched with request 1016. UpdateInfo() sends the
 * page request, and the reply goes to UpdateInfo(page, result), which fills each cell from the
 * entry stored under its index string. It also wires the cell's settlement button to request 1019.
 * An empty reply moves the page counter back. Clicking a cell loads the chess scene in end-game
 * mode with that entry.
 */
using ScutUnity;
using UI = UnityEngine.UI;

public class MyEndGameList : GridSystem, IEndGameList
{
	const int PageSize = 4;
	private int page = 1;
	private int Count;
	private ActionResult ar;

	void Start()
	{
		base.Start ();
		OnClickButtons(delegate(int index)
		{
			if (ar != null)
			{
				Game.mode = Game.Mode.EndGame;
				// Uses the same index-string key that filled the cell, so cell i opens the entry
				// it shows.
				MySceneManager.LoadScene ("chess", (ActionResult)ar ["" + index]);
			}
		});
	}

	public bool UpdateInfo(int page, ActionResult actionResult)
	{
		// A Count of 0 returns false before ar or any cell changes, so the previous page stays on
		// screen.
		Count = (int)(actionResult ["Count"]);
		UnityEngine.Debug.Log (Count);
		if (Count == 0)
		{
			return false;
		}
		this.ar = actionResult;
		for(int i = 0; i < getButtonSpriteLength();i++)
		{
			MyEndGameCell myEndGameCell = (MyEndGameCell)cellArray [i];
			if (i < Count) {
				ActionResult info = (ActionResult)actionResult ["" + i];
				myEndGameCell.setPrice("底注:" + info ["price"]);
				myEndGameCell.SetNum("总奖金:" + info["allCoin"]);
				myEndGameCell.setName(info["name"] + "");
				myEndGameCell.setTimes("挑战数:" + info ["times"]);
				// Cells are reused across pages; without the removal, one click would also fire
				// the listeners for entries the cell showed earlier.
				myEndGameCell.Settlement.onClick.RemoveAllListeners ();
				myEndGameCell.Settlement.onClick.AddListener (delegate()
				{
					ActionParam actionParam = new ActionParam();
					actionParam["endGameID"] = info["endGameID"]; 
					Base.Send(1019, delegate(ActionResult ar) {
						myEndGameCell.button.gameObject.SetActive(false);
						if(Net.promptListener != null)
						{
							Net.promptListener("恭喜您获得了" + ar["allCoin"] + "个金币");
						}
					}, actionParam, true);

				});
				myEndGameCell.button.gameObject.SetActive(true);
			} 
			else 
			{
				myEndGameCell.button.gameObject.SetActive (false);
			}
		}
		return true;
	}
		
	public override UnityEngine.Sprite getButtonSprite(int index,UnityEngine.Sprite defaultSprite=null)
	{
		return TemplateSprite;
	}

	public override void setButtonSprite(int index, UnityEngine.Sprite sprite)
	{
		
	}

	public override int getButtonSpriteLength()
	{
		return PageSize;
	}

	/// <summary>
	/// A full page is taken to mean more may follow: 4 entries allow Next, 3 do not.
	/// </summary>
	public bool hasNext()
	{
		return Count >= getButtonSpriteLength ();
	}

	public void UpdateInfo()
	{
		int PageIndex = page;

		ActionParam actionParam = new ActionParam ();
		actionParam ["PageIndex"] = PageIndex;
		actionParam ["PageSize"] = PageSize;
		actionParam ["mode"] = 1;
		Base.Send (1016, delegate(ActionResult actionResult) {
			if(!UpdateInfo(PageIndex, actionResult))
			{
				// Moves the page counter back when the requested page came back empty.
				page--;
			}
		},actionParam, true);
	}

	public void OnClickNext()
	{
		if(hasNext())
		{
			page++;
			UpdateInfo();
		}
	}

	public void OnClickPrevious()
	{
		if(page > 1)
		{
			page--;
			UpdateInfo();
		}
	}
}
