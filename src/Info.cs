/*
 * Fills the stats panel from PlayerPrefs when the scene starts and switches between the evaluation
 * and challenge panels. Score defaults to 1300, and the win, loss and draw counts default to 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class Info:MonoBehaviour
{
    public GameObject EvaluateInfo;
    public GameObject ChallengeInfo;

    public Text scoreText;
    public Text rateText;
    public Text winText;
    public Text lossText;
    public Text drawText;
    public Text sumText;

    public Text[] challengeText;

    bool isFirstClick = true;


    void Start() {
        scoreText.text = string.Empty + PlayerPrefs.GetInt("score", 1300);


        int win = PlayerPrefs.GetInt("win", 0);
        winText.text = string.Empty + win;
        int loss = PlayerPrefs.GetInt("loss", 0);
        lossText.text = string.Empty + loss;
        int draw = PlayerPrefs.GetInt("draw", 0);
        drawText.text = string.Empty + draw;

        int sum = win + loss + draw;
        sumText.text = string.Empty + sum;



        if(sum > 0) {
            // The percentage uses integer division and truncates: 3 wins in 7 games gives 300/7 =
            // 42, shown as "42%". With no games it shows 无, which avoids dividing by zero.
            rateText.text = string.Empty + win * 100 / sum + "%";
        }
        else {
            rateText.text = "无";
        }

        
    }
    public void EvaluateButton() {
        EvaluateInfo.SetActive(true);
        ChallengeInfo.SetActive(false);
    }
    public void ChallengeButton() {
        // The level labels are filled once per instance. Each label shows the stored max level
        // plus one, and later clicks reuse the same text.
        if(isFirstClick) {
            isFirstClick = false;
            for(int i = 0;i < challengeText.Length;i++) {
                challengeText[i].text = "第" + (MyTextAsset.getMaxLevel(i) + 1) + "关";
            }
        }
            

        EvaluateInfo.SetActive(false);
        ChallengeInfo.SetActive(true);
    }


}
