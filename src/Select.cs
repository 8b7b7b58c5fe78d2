/*
 * Lets the player step through board colours and preview each one on a UV-animated effect. A
 * colour can only be confirmed once the player has reached a high enough level. OK stores the
 * chosen index in PlayerPrefs and then loads the setting scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class Select : MonoBehaviour {

	public GameObject BoaedEffect;
	public GameObject OKButton;
	public Text conditionText;
	public NcUvAnimation nca;
	/// <summary>
	/// -1 hides the board effect, and 0 to nca.cols.Length-1 picks a colour from nca.cols.
	/// </summary>
	public static int boardIndex=-1;
	public static bool isSelect;
	private int MaxLevel;
	private Vector3 CameraPosition = new Vector3 (0, 4.5f, -50);

	void Start()
	{
		isSelect = true;
        boardIndex = PlayerPrefs.GetInt("boardIndex", -1);
		SetBoard (boardIndex);
		MaxLevel = MyTextAsset.getMaxLevel (0);
		Check ();
		float rightX = Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width, 0, 20)).x;
		// The camera's z is scaled inversely by the world x of the right screen edge at depth 20,
		// so a rightX of 10 gives z = -20/10*4.5 = -9.
		CameraPosition = new Vector3 (0f,4.5f,-20f/rightX*4.5f);
		Camera.main.transform.position = CameraPosition;
	}

	public void OK()
	{
		isSelect = false;
        PlayerPrefs.SetInt("boardIndex", boardIndex);
		Application.LoadLevel ("setting");
	}

	public void previous()
	{
		if (boardIndex > -1) {
			boardIndex--;
			Check ();
			SetBoard (boardIndex);
		}
	}

	public void next()
	{
		if (boardIndex < nca.cols.Length-1) {
			boardIndex++;
			Check ();
			SetBoard (boardIndex);
		}
	}

	private void SetBoard(int index)
	{
		if (index == -1) {
			BoaedEffect.SetActive (false);
		} else if (index >= 0 && index < nca.cols.Length) {
			if (!BoaedEffect.activeSelf) {
				BoaedEffect.SetActive (true);
			}
			nca.SetMaterialColor (nca.cols [index]);
		}
	}

	private void Check()
	{
		// Index n needs MaxLevel of at least (n+1)*10, so index -1 needs 0 and index 2 needs 30.
		if (MaxLevel >= (boardIndex+1) * 10) {
			OKButton.SetActive (true);
			conditionText.transform.parent.parent.gameObject.SetActive (false);
		} else {
			OKButton.SetActive (false);
			conditionText.transform.parent.parent.gameObject.SetActive (true);
			conditionText.text = "挑战第" + (boardIndex+1) * 10 + "关";
		}
	}
}
