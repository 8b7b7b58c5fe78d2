/*
 * Stores the chosen opening layout per scene name in a static dictionary, so the choice survives
 * reloading the scene and getOpenFen can use it for a new game. The dropdown is set from that
 * value on enable and writes back on change. End-game mode locks the dropdown, and outside single-
 * and two-player modes getOpenFen resets the choice to entry 0.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using ScutUnity;

public class Open : MonoBehaviour {
	public Dropdown OpenDropdown;

	/// <summary>
	/// The dropdown value indexes this array; entry 0 is the fallback for out-of-range values and
	/// other game modes.
	/// </summary>
	public static string[] OpenFen = 
	{
		"rnbakabnr/9/1c5c1/p1p1p1p1p/9/9/P1P1P1P1P/1C5C1/9/RNBAKABNR w",
		"rnbakabnr/9/1c5c1/p1p1p1p1p/9/9/P1P1P1P1P/1C5C1/9/RNBAKAB1R w",
		"rnbakabnr/9/1c5c1/p1p1p1p1p/9/9/P1P1P1P1P/1C5C1/9/R1BAKAB1R w",
		"rnbakabnr/9/1c5c1/p1p1p1p1p/9/9/9/1C5C1/9/RN2K2NR w",
		"rnbakabnr/9/1c5c1/p1p1p1p1p/9/9/P1P1P1P1P/1C2C4/9/RNBAKABNR b",
		"rnbakabnr/9/1c5c1/p1p1p1p1p/9/6P2/P1P1P3P/1C5C1/9/RNBAKABNR b",
		"rnbakabnr/9/1c5c1/p1p1p1p1p/9/9/P1P1P1P1P/1C2B2C1/9/RNBAKA1NR b",
		"rnbakabnr/9/1c5c1/p1p1p1p1p/9/9/P1P1P1P1P/1C1C5/9/RNBAKABNR b",
		"rnbakabnr/9/1c5c1/p1p1p1p1p/9/9/P1P1P1P1P/1C4NC1/9/RNBAKAB1R b",
		"rnbakabnr/9/1c5c1/p1p1p1p1p/9/9/P1P1P1P1P/1C5C1/4A4/RNBAK1BNR b",
	};

	private static Dictionary<string, int> _OpenMode = new Dictionary<string, int>();
	private static int OpenMode
	{
		get
		{
			string sceneName = SceneManager.GetActiveScene ().name;
			if (!_OpenMode.ContainsKey (sceneName)) {
				_OpenMode [sceneName] = 0;
			}
			return _OpenMode[sceneName];
		}
		set
		{
			string sceneName = SceneManager.GetActiveScene ().name;
			_OpenMode[sceneName] = value;
		}
	}

	public static string getOpenFen()
	{
		switch (Game.mode) {
		case Game.Mode.SingePlayerGame:
		case Game.Mode.DoublePlayerGame:
			// Guards against a stored index outside the array, such as a dropdown with more
			// options than entries.
			if (OpenMode >= 0 && OpenMode < OpenFen.Length) {
				return OpenFen [OpenMode];
			}
			return OpenFen [0];
		default:
			OpenMode = 0;
			return OpenFen [OpenMode];
		}
	}

	void Start()
	{
		switch (Game.mode) {
		case Game.Mode.EndGame:
			OpenDropdown.value = 0;
			OpenDropdown.interactable = false;
			break;
		default:
			OpenDropdown.interactable = true;
			break;
		}
	}

	void OnEnable()
	{
		OpenDropdown.value = OpenMode;
	}

	public void OnValueChanged()
	{
		OpenMode = OpenDropdown.value;
	}
}
