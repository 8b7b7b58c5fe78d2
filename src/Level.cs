using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's strength, 1 to 9, kept in PlayerPrefs "evaluateLevel"; Game.depth follows it.
/// LevelDropdown lists the nine levels and shows level - 1.
/// </summary>
public class Level : MonoBehaviour
{
    public Dropdown LevelDropdown;
    int _level;

    public int level
    {
        get { return _level; }
        set { _level = value; Game.depth = value; }
    }

    public void Init()
    {
        LevelDropdown.options.Clear();
        for (int i = 1; i <= 9; i++) LevelDropdown.options.Add(new Dropdown.OptionData(i + "级"));
        // 4 matches the starting rating of 1300 (ScoreSystem).
        level = PlayerPrefs.GetInt("evaluateLevel", 4);
        LevelDropdown.value = level - 1;
        LevelDropdown.onValueChanged.AddListener(i =>
        {
            level = i + 1;
            PlayerPrefs.SetInt("evaluateLevel", level);
        });
    }
}
