/*
 * Lists up to ten saved records from the "QiPu" preference, one per line as "name;board", with
 * both parts DES-decrypted. Tapping an entry loads its board through UI.New. In edit mode a tap
 * instead destroys the button and blanks the entry; leaving edit mode writes the remaining lines
 * back and rebuilds the list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using ScutUnity;

public class QiPu : MonoBehaviour {
	public Button Edit;
	public Button Hide;
	public Button Item;

	public Text ButtonText;
	public Text EditText;

	private List<Button> buttonList = new List<Button>();
	private string[] qiPuArray;
	private bool isEditMode = false;

	void OnEnable()
	{
		Clear ();
		string qiPuString = PlayerPrefs.GetString ("QiPu", string.Empty);
		qiPuArray = qiPuString.Split ('\n');
	
		for (int i = 0; i < Mathf.Min(qiPuArray.Length, 10); i++) 
		{

			string name = qiPuArray [i].Split (';') [0];
			if (string.IsNullOrEmpty (name)) 
			{
				continue;
			}

			// ButtonText belongs to the template Item, so setting it before Instantiate gives the
			// copy this label.
			ButtonText.text = LandanexClass.Common.DES.Decrypt (name);
			Button item = Instantiate (Item);
			buttonList.Add (item);
			item.transform.SetParent (Item.transform.parent);
			item.transform.position = Item.transform.position;
			RectTransform rt = item.GetComponent<RectTransform> ();
			// Stacks items downward by one item height plus 5 per index; with height 40, item 2
			// sits 90 below the template.
			rt.anchoredPosition = new Vector2 (rt.anchoredPosition.x, rt.anchoredPosition.y - i * (rt.sizeDelta.y + 5));
			item.gameObject.SetActive (true);

			// Copies i so that each listener keeps its own index instead of sharing the loop
			// variable.
			int index = i;
			item.onClick.AddListener (
				delegate() {

				if(isEditMode)
				{
					Destroy (buttonList[index].gameObject);
					qiPuArray[index] = string.Empty;
				}else
					{
					string fen =  qiPuArray [index].Split (';') [1];
					fen = LandanexClass.Common.DES.Decrypt (fen);
					UI.New (fen, 2);
					Place.ShowPieceBox ();
				}
					

			});
		}

		EditText.text = "删除棋谱";
		isEditMode = false;
	}

	// Use this for initialization
	void Start () {
		Edit.onClick.AddListener (delegate() {
			
			isEditMode = ! isEditMode;
			if(isEditMode)
			{
				EditText.text = "删除完成";
				for(int i = 0; i < buttonList.Count;i++)
				{
					if(buttonList[i] != null)
					{
						GameObject deleteText = buttonList[i].transform.Find("deleteText").gameObject;
						deleteText.SetActive(true);
					}
				}
			}else
			{
				EditText.text = "删除棋谱";
				string changedQiPu = string.Empty;
				// Starts at 1 and adds one per kept entry, so three kept records store 4 in
				// QiPuHao.
				int count = 1;
				for (int i = 0; i < Mathf.Min(qiPuArray.Length, 10); i++) 
				{
					if(!string.IsNullOrEmpty(qiPuArray[i]))
					{
						changedQiPu += qiPuArray[i] + "\n";
						count ++;
					}
				}
				PlayerPrefs.SetInt("QiPuHao", count);
				PlayerPrefs.SetString("QiPu", changedQiPu);
				// Rebuilding makes the button indexes match the compacted list again.
				OnEnable();
			}
		});

		Hide.onClick.AddListener (
			delegate() {
			gameObject.SetActive(false);
			
		});
	}

	void Clear()
	{
		for (int i = 0; i < buttonList.Count; i++) 
		{
			if (buttonList [i] != null) {
				Destroy(buttonList[i].gameObject);
			}
		}
		buttonList.Clear ();
	}
}
