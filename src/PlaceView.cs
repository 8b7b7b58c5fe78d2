/*
 * Holds the piece-placing screen's buttons, save panel and name field for other code to wire up.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlaceView : MonoBehaviour
{
	public Button Init;
	public Button Clean;
	public Button Save;
	public Button Load;
	public Button Finish;
	public Button Mirror;
	public Button Back;
	public GameObject SavePanel;
	public GameObject QiPu;
    public InputField QiPuMing;
	public Button Ok;
	public Button Cancel;
}
