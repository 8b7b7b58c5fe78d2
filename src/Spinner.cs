/*
 * A list picker in which itemNames holds labels keyed 0..n-1. notifyDataSetChanged creates or
 * reuses one clone of the item template per key under listView and hides clones beyond the current
 * count. A clicked clone's object name is its key, which OnClickItem parses and passes to
 * onValueChanged.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Spinner : MonoBehaviour {

	public GameObject panel;
	public GameObject listView;
	public GameObject item;

	private Dictionary<int, GameObject> items = new Dictionary<int, GameObject> ();
	public Dictionary<int, string> itemNames = new Dictionary<int, string> ();

	public delegate void OnValueChanged(int i);

	public OnValueChanged onValueChanged;

	// Use this for initialization
	void Start () {
		item.SetActive (false);
		notifyDataSetChanged ();
	}

	public void notifyDataSetChanged()
	{
		// The template is active only while cloning, so copies start active; it is hidden again at
		// the end.
		item.SetActive (true);
		int i = 0;
		for (; i < itemNames.Count; i++) {
			if (!items.ContainsKey(i))
			{
				
				items.Add (i, GameObject.Instantiate (item));
				items [i].transform.SetParent (listView.transform);
				items [i].transform.localScale = Vector3.one;
				items[i].name = "" + i;
			}
			Text text = items[i].transform.Find("Text").GetComponent<Text>();
			text.text = itemNames [i];
			items [i].SetActive (true);
		}
		for (; i < items.Count; i++) {
			items [i].SetActive (false);
		}

		item.SetActive (false);
	}

	public void OnClickItem(GameObject g)
	{
		int i = int.Parse (g.name);
		if (onValueChanged != null) {
			onValueChanged (i);
		}
	}

	public void Back()
	{
		panel.SetActive (false);
		DaPu.instance.ButtonList.SetActive (true);

		DaPu.instance.CleanLine ();
	}
}
