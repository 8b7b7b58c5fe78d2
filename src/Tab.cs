/*
 * Turns this object's child buttons into tabs: button i shows viewArray[i], hides the other views
 * and turns its own label yellow. The chosen index is stored per scene index in a static
 * dictionary, so returning to a scene reopens the last tab, with 0 as the default.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Tab : MonoBehaviour {
	public GameObject[] viewArray;
	private static Dictionary<int, int> tabIndex = new Dictionary<int, int>();
	private List<Text> childButtonTextList = new List<Text>();

	// Use this for initialization
	void Start () {

		Transform t = this.transform;
		// Only children that also have a view are wired; any extra children or views are left
		// unchanged.
		for (int i = 0; i < Mathf.Min(viewArray.Length,t.childCount); i++) 
		{
			// Copy so that each listener keeps its own tab index.
			int x = i;
			Button button = this.transform.GetChild(i).GetComponent<Button>();
			Text text = button.transform.Find("Text").GetComponent<Text>();
			childButtonTextList.Add(text);
			button.onClick.AddListener(
				delegate()
				{
					SetInfo(x);
					SetTabIndex(x);
				}
			);
		}

		SetInfo (GetTabIndex ());
	}

	void SetInfo(int index)
	{
		SetView (index);
		SetColor (index);
	}

	void SetTabIndex(int index)
	{
		int sceneIndex = MySceneManager.getActiveSceneIndex ();
		if (tabIndex.ContainsKey (sceneIndex)) {
			tabIndex [sceneIndex] = index;
		} else {
			tabIndex.Add (sceneIndex, index);
		}
	}

	public int GetTabIndex()
	{
		int sceneIndex = MySceneManager.getActiveSceneIndex ();
		if (tabIndex.ContainsKey (sceneIndex)) {
			return tabIndex [sceneIndex];
		}
		return 0;
	}

	void SetView(int index)
	{
		for (int i = 0; i < viewArray.Length; i++) 
		{
			if(viewArray[i] != null)
			{
				if (i == index) {
					viewArray [i].SetActive (true);
				} else {
					viewArray [i].SetActive (false);
				}
			}
		}
	}

	void SetColor(int index)
	{
		for (int i = 0; i < childButtonTextList.Count; i++) {
			if (i == index) {
				childButtonTextList [i].color = Color.yellow;
			} else {
				childButtonTextList [i].color = Color.white;
			}
		}
	}
}
