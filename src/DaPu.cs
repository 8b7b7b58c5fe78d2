/*
 * Plays back a recorded game. A '|'-separated string from the Android activity becomes either a
 * flat move table (mode 0) or a tree of XqfNode variations (mode 1). Next, Previous, the branch
 * spinner and the auto-play coroutine step through that record by calling Game.instance.ComputerGo
 * or Undo, keeping nCurrentMove, and in mode 1 pXqfNode, in step with the board. After each step,
 * show sets the navigation buttons and getComment fetches the current move's comment from the
 * activity. Save goes the other way: it sends the current game's start position and moves to the
 * activity to be written to a file.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DaPu : MonoBehaviour {
	/// <summary>
	/// Set in Awake so that Spinner.Back can reach this component; it holds whichever instance
	/// awoke last.
	/// </summary>
	public static DaPu instance = null;
	public Button CommentButton;
	public Button PreviousButton;
	public Button NextButton;
	public Text AutoButtonText;

	/// <summary>
	/// Branch picker that replaces ButtonList when the current tree node has more than one child;
	/// the chosen index arrives in OnValueChanged.
	/// </summary>
	public Spinner PhoneChangeMoveMenu;
	public GameObject ButtonList;
	//线
	public LineRenderer Line;
	//数字
	public TextMesh Num;
	//注释
	public GameObject ScrollView;
	public Text CommentText;

	/// <summary>
	/// Clones made by DrawLine, one per candidate branch shown; CleanLine destroys them and empties
	/// the list.
	/// </summary>
	private List<GameObject> LineList = new List<GameObject> ();
	private string fen = string.Empty;
	/// <summary>
	/// Set to 0 by LoadPgnReturnInfo (flat table) and to 1 by LoadXqfReturnInfo (tree); Next,
	/// Previous, getComment, Comment and WaitForAuto branch on it.
	/// </summary>
	private int mode;
	//开始播放按钮标志
	private bool AutoLock = false;

	//当前步数
	private int nCurrentMove;
	//步数表
	private int[] wmvMoveTable;
	//注释表
	private string[] szCommentTable;

	/// <summary>
	/// One move in a branching record; children[0] is the main line, and any further children are
	/// other moves from the same position.
	/// </summary>
	public class XqfNode
	{
		/// <summary>
		/// Index of this move in wmvMoveTable and the key passed to ReadXqfComment; the root keeps
		/// the default 0.
		/// </summary>
		public int id;
		//当前走法
		public int mv;
		//父节点
		public XqfNode parent;
		//子节点，默认为第一主变
		public List<XqfNode> chlidren = new List<XqfNode>();
		//详细注释保存，同时标志已保存过
		public string comment = string.Empty;
	}
	//根节点
	private XqfNode root;
	//指向节点
	private XqfNode pXqfNode;
	//是否停止播放
	private bool isStop = false;

	// Use this for initialization
	void Awake () {
		instance = this;
		
	}

	// Use this for initialization
	void Start () {
		// Sends spinner selections to this component's OnValueChanged.
		PhoneChangeMoveMenu.onValueChanged = OnValueChanged;
	}

	/// <summary>
	/// Points the template line from the move's source square to its destination, puts the label
	/// index+1 at the destination, then clones the parent so several candidates can be shown at
	/// once. Squares map to x = FILE_X - 7 and y = 12 - RANK_Y, so FILE_X 10 and RANK_Y 5 give (3,
	/// 7).
	/// </summary>
	void DrawLine(int index, int mv) {

		int sqSrc = Position.SRC (mv);
		int sqDst = Position.DST (mv);
		
		int xSrc = Position.FILE_X (sqSrc) - 7;
		int ySrc = 12 - Position.RANK_Y (sqSrc);
		int xDst = Position.FILE_X (sqDst) - 7;
		int yDst = 12 - Position.RANK_Y (sqDst);
		Line.SetPosition (0, new Vector3 (xSrc, ySrc, -0.2f));
		Line.SetPosition (1, new Vector3 (xDst, yDst, -0.2f));
		
		Transform t = Line.transform.parent;
		t.position = new Vector3 (xDst, yDst, -0.4f);
		Num.text = (1 + index)+"";

		// Only the clone is activated and listed, so CleanLine never destroys the template itself.
		GameObject go = Instantiate (t.gameObject);
		go.SetActive (true);
		LineList.Add (go);
	}

	/// <summary>
	/// With nothing drawn, this only clears an empty list.
	/// </summary>
	public void CleanLine()
	{
		if (LineList.Count > 0) {
			

			for (int i = 0; i < LineList.Count; i++) {
				Destroy(LineList[i]);
			}
		}
		LineList.Clear ();
	}

	/// <summary>
	/// Returns nothing to the caller; the parsed record reaches this component through
	/// LoadPgnReturnInfo or LoadXqfReturnInfo.
	/// </summary>
	public void Load()
	{
		using (AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				jo.Call("LoadPgn");
			}
		}
	}

	/// <summary>
	/// Builds the file body from the start position text followed directly by Position.GetAllMv().
	/// The file name is made of two side labels joined by "VS" plus a timestamp. A computer side's
	/// label includes the currently selected level text, which is used for either side.
	/// </summary>
	public static void Save()
	{
		string info = Position.startFen; 
		info += Position.GetAllMv ();
		/////这个是文件的名字/////////
		string path = string.Empty;

		Dropdown dropdown = ScoreSystem.instance.level.LevelDropdown;
		if (Game.isRedComputer) 
		{
			path += "电脑" + dropdown.options.ToArray()[dropdown.value].text + "";
		} else 
		{
			path += "棋手";
		}
		path += "VS";
		if (Game.isBlackComputer) 
		{
			path += "电脑" + dropdown.options.ToArray()[dropdown.value].text + "";
		} else 
		{
			path += "棋手";
		}

		// The 12-digit stamp makes names saved in different seconds differ and sort by time.
		path += (System.DateTime.Now).ToString("yyMMddHHmmss")+ ".pgn";
	
		using (AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				jo.Call("WritePgn", path, info);
			}
		}
	}
		
	/// <summary>
	/// Reads input of the form start position, then one integer move per '|' field; "fen|m0|m1|m2"
	/// gives a three-entry table. If there are fewer than two fields, only mode changes. The
	/// comment cache starts empty, with the same length as the table.
	/// </summary>
	void LoadPgnReturnInfo(string info) {
		mode = 0;
		string[] str = info.Split ('|');
		//先判断是否找到PGN文件
		if (str.Length > 1) {
			
			nCurrentMove = 0;
			
			fen = str[0];
			Debug.Log(fen);

			// Resets the board to the record's start position so that the moves can be replayed
			// with ComputerGo.
			UI.New(fen, 2);

			// Entry 0 is the first move; nCurrentMove indexes it, so playback starts at move zero.
			wmvMoveTable = new int[str.Length - 1];
			for (int i = 0; i < wmvMoveTable.Length; i++) {
				wmvMoveTable [i] = int.Parse(str[i + 1]);
			}
			// A null entry means that move's comment has not been fetched yet.
			szCommentTable = new string[wmvMoveTable.Length];

			show (1);

		}
	}

	/// <summary>
	/// Takes the same input shape as LoadPgnReturnInfo, but each move field is "move#flags". Builds
	/// the tree in one pass: entry 0 becomes the root, and each later entry is added as a child of
	/// the current node. If the previous step popped a variation, the entry instead goes under the
	/// popped node's parent.
	/// </summary>
	void LoadXqfReturnInfo(string info) {
		mode = 1;
		string[] str = info.Split ('|');
		//先判断是否找到PGN文件
		if (str.Length > 1) {

			nCurrentMove = 0;

			fen = str[0];
			Debug.Log(fen);

			UI.New(fen, 2);
			wmvMoveTable = new int[str.Length - 1];

			int nChildTop = 0;
			// Holds the first node of each open variation; nChildTop is the number of slots in
			// use.
			XqfNode[] xqfNodeStack = new XqfNode[1024];
			bool bNewMove = false;

			for (int i = 0; i < wmvMoveTable.Length; i++) 
			{
				string[] split = str[i + 1].Split('#');
				int nMoveComment = int.Parse(split[1]);
				wmvMoveTable [i] = int.Parse(split[0]);
					
				
				if(i == 0)
				{
					root = new XqfNode();
					root.mv = wmvMoveTable [i];
					pXqfNode = root;
				}else
				{
					XqfNode subNode = new XqfNode();
					subNode.mv = wmvMoveTable [i];
					subNode.id = i;
					//判断是否是上一步的变化 
					if(bNewMove)
					{
						bNewMove = false;
						// After the pop, nChildTop indexes the node just removed, so the new move
						// becomes an alternative to that node.
						subNode.parent = xqfNodeStack[nChildTop].parent;
						xqfNodeStack[nChildTop].parent.chlidren.Add(subNode);
					}else
					{
						subNode.parent = pXqfNode;
						pXqfNode.chlidren.Add(subNode);
					}

					pXqfNode = subNode;
					
				}

				// Flag bit 1 clear means the move has no comment; the marker stops getComment from
				// asking the activity for it.
				if((nMoveComment & 1) == 0)
				{
					//这一步没有注解
					pXqfNode.comment = "[NULL]";
				}

				// Bit 4 clear pops one entry when the stack is non-empty and marks the next move
				// as a variation; with an empty stack it does nothing.
				if((nMoveComment & 4) == 0)
				{
					//和前一步是连续着法
					if(nChildTop > 0)
					{
						//删除栈中前一步的节点
						--nChildTop;
						bNewMove = true;	
					}		
				}

				// Bit 2 set pushes the current node. This runs after the pop check, so one move
				// can pop and then push in the same iteration.
				if((nMoveComment & 2) != 0)
				{
					//是变化着法的第一步，压栈
					
					xqfNodeStack[nChildTop] = pXqfNode;
					++nChildTop;
					
				}

			}

			// Playback starts at the root with nCurrentMove 0; the root's own move is never passed
			// to ComputerGo.
			pXqfNode = root;

			szCommentTable = new string[wmvMoveTable.Length];

			// At move 0, show enables Next whatever count is passed.
			show (pXqfNode.chlidren.Count);

		}
	}

	/// <summary>
	/// Applies a spinner choice: hides the picker, restores the button row, steps into child i,
	/// plays its move, then clears the candidate lines. An index outside the current node's
	/// children is ignored.
	/// </summary>
	void OnValueChanged(int i)
	{
		Debug.Log (i);
		if (i < pXqfNode.chlidren.Count) {
			PhoneChangeMoveMenu.gameObject.SetActive(false);
			ButtonList.SetActive(true);

			pXqfNode = pXqfNode.chlidren[i];
		
			nCurrentMove++;
			int iMove = pXqfNode.mv;
			int sqSrc = Position.SRC (iMove);
			int sqDst = Position.DST (iMove);

			// The encoded move is split into source and destination squares by Position.SRC and
			// DST.
			Game.instance.ComputerGo(sqSrc, sqDst);


			show (pXqfNode.chlidren.Count);
			CleanLine();
		}
	}

	/// <summary>
	/// Advances only if a record is loaded, no board move is running (Game.isMove) and
	/// nCurrentMove+1 is inside the table. Mode 0 replays the table entry. Mode 1 follows the tree:
	/// a single child is played, several children open the picker, and none only logs.
	/// </summary>
	public void Next()
	{
		if (mode == 0) {
			if (wmvMoveTable != null && !Game.isMove &&
				nCurrentMove + 1 < wmvMoveTable.Length) {
			
				nCurrentMove++;

				int iMove = wmvMoveTable [nCurrentMove];

				int sqSrc = Position.SRC (iMove);
				int sqDst = Position.DST (iMove);

				Game.instance.ComputerGo(sqSrc, sqDst);

				show (1);
			}
		} else if (mode == 1) {
			if (pXqfNode != null && !Game.isMove &&
				nCurrentMove + 1 < wmvMoveTable.Length) {

				int count = pXqfNode.chlidren.Count;
				if(count > 0)
				{
					if (count > 1) {
					
						Debug.Log("有" + count + "变招");
						// Pressing Next again while the picker is open takes children[0], the main
						// line.
						if(PhoneChangeMoveMenu.gameObject.activeSelf)
						{
							OnValueChanged(0);
						}else
						{
							PhoneChangeMoveMenu.gameObject.SetActive(true);
							ButtonList.SetActive(false);

							// Picker keys are 0..count-1 with labels 1..count, matching the
							// numbers DrawLine puts on each line.
							PhoneChangeMoveMenu.itemNames.Clear();
							for (int i = 0; i < count; i++)
							{
								DrawLine(i, pXqfNode.chlidren[i].mv);
								PhoneChangeMoveMenu.itemNames.Add(i, (i + 1) + "");

							}

							PhoneChangeMoveMenu.notifyDataSetChanged();
						}
					} else {

						pXqfNode = pXqfNode.chlidren [0];
			
						nCurrentMove++;
						int iMove = pXqfNode.mv;
						int sqSrc = Position.SRC (iMove);
						int sqDst = Position.DST (iMove);
						
						Game.instance.ComputerGo(sqSrc, sqDst);
						show (pXqfNode.chlidren.Count);

					}
				}else
				{
					Debug.Log("end");
				}



			}
		}
	}

	/// <summary>
	/// Takes back one move with Undo and ShowStep, then steps the counter back, and in mode 1 moves
	/// the node pointer to its parent. It refuses at move 0 or while a move is running.
	/// </summary>
	public void Previous()
	{
		if (mode == 0) {
			if (wmvMoveTable !=null && !Game.isMove && nCurrentMove > 0) {

				Game.instance.Undo ();
				Game.instance.ShowStep();
				nCurrentMove--;

				show (1);
			}
		} else if (mode == 1) {

			if (pXqfNode != null && !Game.isMove && nCurrentMove > 0) {

				Game.instance.Undo ();
				Game.instance.ShowStep();
				pXqfNode = pXqfNode.parent;
				nCurrentMove--;
				
				// After a step back there is at least one move ahead, so 1 keeps Next enabled.
				show (1);
			}
		}
	}

	/// <summary>
	/// At move 0 only Next is usable. Next is disabled when the caller reports no children or the
	/// counter is at the last table index; otherwise both buttons work. With a 5-move table,
	/// nCurrentMove 4 disables Next. It then refreshes the comment button.
	/// </summary>
	private void show(int childrenCount)
	{
		if (nCurrentMove == 0) {
			PreviousButton.interactable = false;
			NextButton.interactable = true;
		} else if (childrenCount == 0 || nCurrentMove == wmvMoveTable.Length - 1) {
			PreviousButton.interactable = true;
			NextButton.interactable = false;
		} else {
			PreviousButton.interactable = true;
			NextButton.interactable = true;
		}


		getComment ();
	}

	/// <summary>
	/// Mode 0 fetches a move's comment from ReadPgnComment and caches it in szCommentTable. Mode 1
	/// asks ReadXqfComment by node id on each visit unless the node is marked "[NULL]". The button
	/// is disabled for "[NULL]" and, in mode 0, for "[error]".
	/// </summary>
	private void getComment()
	{
		if (mode == 0) {

			
			if (szCommentTable != null && nCurrentMove < szCommentTable.Length) {
				bool bInteractable = true;
				// Only null entries trigger the native call, so a fetched comment is reused on
				// later visits.
				if (szCommentTable [nCurrentMove] == null) {
					using (AndroidJavaClass ajc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
					{
						using (AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject> ("currentActivity"))
						{
							szCommentTable [nCurrentMove] = jo.Call<string> ("ReadPgnComment", nCurrentMove);
						}
					}
				}
				if (szCommentTable [nCurrentMove] == "[NULL]") {
					bInteractable = false;
				} else if (szCommentTable [nCurrentMove] == "[error]") {
				
					bInteractable = false;
				} 
				CommentButton.interactable = bInteractable;
			}
		} else if (mode == 1) {
			bool bInteractable = true;
			if (pXqfNode.comment == "[NULL]") {
				bInteractable = false;
			} else {
				using (AndroidJavaClass ajc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
				{
					using (AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject> ("currentActivity"))
					{
						pXqfNode.comment = jo.Call<string> ("ReadXqfComment", pXqfNode.id);
					}
				}

				
			}
			CommentButton.interactable = bInteractable;
		}
	}

	/// <summary>
	/// Toggles the comment panel with the current move's text; mode 0 first checks that the index
	/// is inside the cache.
	/// </summary>
	public void Comment()
	{
		if (mode == 0) {
			if (szCommentTable != null && nCurrentMove < szCommentTable.Length) {

				ShowComment(CommentText, szCommentTable [nCurrentMove]);
			}
		} else if (mode == 1) {
			if (pXqfNode != null) {
				ShowComment(CommentText, pXqfNode.comment);
			}
		}
	}

	/// <summary>
	/// Acts as a toggle: an open panel closes and its text is left unchanged. A closed panel opens,
	/// gets the text, and its rect is resized to the text's preferred height.
	/// </summary>
	public void ShowComment(Text text, string comment)
	{
		Debug.Log (comment);
		if (ScrollView.activeSelf) {
			ScrollView.SetActive (false);
		} else {
			ScrollView.SetActive (true);
			text.text = comment;

			RectTransform rt = text.gameObject.GetComponent<RectTransform> ();
			float height = text.preferredHeight;
			rt.sizeDelta = new Vector2 (rt.sizeDelta.x, height);
		}
	}

	/// <summary>
	/// The same button starts and stops playback. While the coroutine runs (AutoLock), it sets
	/// isStop, which the loop checks before its next step. Otherwise it starts WaitForAuto if a
	/// record is loaded, since both loaders create szCommentTable.
	/// </summary>
	public void Auto()
	{
		if (AutoLock) {
			isStop = true;
		} else if (szCommentTable != null) { 
			StartCoroutine (WaitForAuto ());
		}
	}

	/// <summary>
	/// Calls Next once a second until the end or a stop request, then clears the lock and stop flag
	/// and restores the label. In mode 1 it ends at a childless node; at a branch, one tick opens
	/// the picker and the next tick takes children[0].
	/// </summary>
	public System.Collections.IEnumerator WaitForAuto () {
		AutoLock = true;
		AutoButtonText.text = "停止";
		
		if (mode == 0) {
			while(nCurrentMove + 1 < wmvMoveTable.Length && !isStop)
			{
				Next();

				yield return new WaitForSeconds (1);
			}
		} else if (mode == 1) {
			while(pXqfNode.chlidren.Count > 0 && !isStop)
			{
				Next();
				
				yield return new WaitForSeconds (1);
			}
		}
		

		AutoLock = false;
		isStop = false;
		AutoButtonText.text = "自动";
	}

}
