/*
 * Starts a challenge game from four menu buttons. Each one sets MyTextAsset.textIndex (0 to 3) to
 * pick the puzzle set the chess scene reads, switches Game.mode to Challenge, then loads the
 * scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Challenge : MonoBehaviour
{
    /// <summary>
    /// Every challenge button loads this same scene; only the text index differs.
    /// </summary>
    const string levelName = "chess";
    public void OnEndGameButton()
    {//红先杀法残局结局
        MyTextAsset.textIndex = 0;
        Game.mode = Game.Mode.Challenge;
        MySceneManager.LoadScene(levelName);
    }
    public void OnCommonKillButton()
    {//红先长打
        MyTextAsset.textIndex = 1;
        Game.mode = Game.Mode.Challenge;
        MySceneManager.LoadScene(levelName);
    }
    public void OnAllKillButton()
    {//红先全杀法
        MyTextAsset.textIndex = 2;
        Game.mode = Game.Mode.Challenge;
        MySceneManager.LoadScene(levelName);
    }
    public void OnCommonEndGameButton()
    {//红先黑势
        MyTextAsset.textIndex = 3;
        Game.mode = Game.Mode.Challenge;
        MySceneManager.LoadScene(levelName);
    }
    public void Back()
    {
        Application.LoadLevel("enter");
    }

}
