using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Fills a ten-row leaderboard by cloning three template UI items, a rank number, a name and a
/// score, into three column transforms. The two public Get methods clear the previous rows, load
/// ten entries into rankList and call UpdateInfo. The first three rows show a rank sprite in place
/// of the number and colored text, and later rows show a plain number in white.
/// </summary>
public class Rank : MonoBehaviour
{
    public Transform nameTransform;
    public Text nameItem;
    public Transform score;
    public Text scoreItem;
    public Transform rank;
    public Text rankItem;
    public Image rankItemImage;
    public Sprite[] rankSprite;
    class RankInfo
    {
        public string name = string.Empty;
        public string score =string.Empty;

        public RankInfo(string name,string score)
        {
            this.name = name;
            this.score = score;
        }
    }
    private List<RankInfo> rankList = new List<RankInfo>();

    /// <summary>
    /// Colors for ranks 1 to 3 in order: yellow, red, green.
    /// </summary>
    private static Color[] textColot = { Color.yellow, Color.red, Color.green };
    /// <summary>
    /// Every clone made by UpdateInfo is added here so Clean can destroy it before a list is
    /// redrawn.
    /// </summary>
    List<GameObject> DestroyGameObject = new List<GameObject>();



	// Use this for initialization
	void Start () {
        GetEvaluateInfo();
	}
	
    /// <summary>
    /// Clones are destroyed at the end of the frame, while rankList is emptied at once so new
    /// entries can be added in the same call.
    /// </summary>
    private void Clean()
    {
        for (int i = 0; i < DestroyGameObject.Count; i++)
        {
            Destroy(DestroyGameObject[i]);
        }

        rankList.Clear();
    }

    private void UpdateInfo()
    {
        // At most ten rows are drawn; entries beyond the tenth are ignored, and fewer entries
        // leave the remaining rows empty.
        for (int i = 0; i < 10; i++)
        {
            if(i < rankList.Count)
            {
                rankItem.text = (1 + i) + string.Empty;
                // The rank number is made fully transparent for the top three, so only the sprite
                // shows; rankSprite needs at least three entries.
                if(i< 3)
                {
                    rankItemImage.sprite = rankSprite[i];
                    rankItem.color = new Color(1, 1, 1, 0);
                    rankItemImage.gameObject.SetActive(true);
                }else
                {
                    rankItem.color = new Color(1, 1, 1, 1);
                    rankItemImage.gameObject.SetActive(false);
                }

                // Each template is set up before it is cloned, because Instantiate copies the
                // template's current text, color and child state.
                GameObject go = GameObject.Instantiate(rankItem.gameObject);
                go.transform.SetParent(rank);
                // Scale is reset after SetParent, which keeps the world transform and could
                // otherwise leave the clone scaled to match its new parent.
                go.transform.localScale = new Vector3(1, 1, 1);
                go.SetActive(true);
                DestroyGameObject.Add(go);

                nameItem.text = rankList[i].name;
                if(i<3)
                {
                    nameItem.color = textColot[i];
                }else
                {
                    nameItem.color = Color.white;
                }

                go = GameObject.Instantiate(nameItem.gameObject);
                go.transform.SetParent(nameTransform);
                go.transform.localScale = new Vector3(1, 1, 1);
                go.SetActive(true);
                DestroyGameObject.Add(go);

                scoreItem.text = rankList[i].score;
                if (i < 3)
                {
                    scoreItem.color = textColot[i];
                }
                else
                {
                    scoreItem.color = Color.white;
                }

                go = GameObject.Instantiate(scoreItem.gameObject);
                go.transform.SetParent(score);
                go.transform.localScale = new Vector3(1, 1, 1);
                go.SetActive(true);
                DestroyGameObject.Add(go);
            }
        }
    }

    public void GetEvaluateInfo()
    {
        Clean();
        for(int i=0;i<10;i++)
        {
                // Ten sample entries with scores from 1300 down to 1291.
                rankList.Add(new RankInfo("player"+i, string.Empty + (1300 - i)));
        }
        UpdateInfo();
    }
    public void GetChallengeInfo()
    {
        Clean();
        for (int i = 0; i < 10; i++)
        {
            if(i%2==0)
            {
                // Even rows and odd rows get different name prefixes, with stage numbers from 230
                // down to 221.
                rankList.Add(new RankInfo("player"+i, (230 - i) + "关"));       
            }else
            {
                rankList.Add(new RankInfo("测试" + i, (230 - i) + "关"));       
            }
        }
        UpdateInfo();
    }
}
