/*
 * An end-game list cell with an extra challenge-count label and settlement button; setTimes
 * ignores a missing label.
 */
using UI = UnityEngine.UI;

public class MyEndGameCell:EndGameCell
{
	public UI::Text Times;
	public UI::Button Settlement;

	public void setTimes(string text)
	{
		if(Times != null)
		{
			Times.text = text;
		}
	}
}
