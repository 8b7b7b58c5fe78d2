/*
 * Gives each scene object named 16 through 47 its own ShadowProjector copy at a fixed local
 * offset.
 */
using UnityEngine;

public class Shadow : MonoBehaviour {

	public GameObject ShadowProjector;
	void Start () {
		for (int i=16; i < 48; i++) {
			Transform parent = GameObject.Find (""+i).transform;
			Transform child = Instantiate (ShadowProjector).transform;
			child.SetParent (parent);
			child.localPosition = new Vector3 (0.2f, -0.2f, 0.3f);//右上
		}
	}
}
