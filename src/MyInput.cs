/*
 * Reports a mouse press only when it is not over a UI element. On such a press it hides every
 * object tagged UIPanel, so tapping outside the UI closes open panels.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MyInput
{
	public static bool GetMouseButtonDown(int button)
	{
		if (Input.GetMouseButtonDown (button)) {
			if (EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1))
			{
				return false;
			}
			GameObject[] goArray = GameObject.FindGameObjectsWithTag ("UIPanel");
			if (goArray.Length > 0)
			{
				for (int i = 0; i < goArray.Length; i++)
				{
					goArray [i].SetActive (false);
				}
			}
			return true;
		} else {
			return false;
		}
	}
}
