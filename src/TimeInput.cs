using UnityEngine;
using UI = UnityEngine.UI;

public class TimeInput : MonoBehaviour {

	[SerializeField]
	UI::InputField mInputField;
	[SerializeField]
	UI::InputField sInputField;

	private int m;
	private int s;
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
		try 
		{
			m = int.Parse (mInputField.text);
			s = int.Parse (sInputField.text);
			totalSeconds = m * 60 + s;
		} 
		catch
		{
			
		}
	}
}
