/*
 * Keeps totalSeconds equal to minutes*60 plus seconds from two input fields. It recalculates at
 * start and whenever either field finishes editing, so 2 and 30 give 150.
 */
using UnityEngine;
using UI = UnityEngine.UI;

public class TimeInput : MonoBehaviour {

	[SerializeField]
	UI::InputField mInputField;
	[SerializeField]
	UI::InputField sInputField;

	private int minutes;
	private int seconds;
	public int totalSeconds;

	// Use this for initialization
	void Start () {
		Cal ();
		mInputField.onEndEdit.AddListener (delegate(string text) {
			Cal();
		});

		sInputField.onEndEdit.AddListener (delegate(string text) {
			Cal();
		});
	}

	void Cal()
	{
		// An empty or non-numeric field counts as 0.
		int.TryParse (mInputField.text, out minutes);
		int.TryParse (sInputField.text, out seconds);
		totalSeconds = minutes * 60 + seconds;
	}
}
