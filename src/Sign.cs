/*
 * Shows the floating-piece time reported by the Android activity, and Back returns to the enter
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class Sign : MonoBehaviour {

	public Message message;
	public Text time;
	
	void Start () {
		// The value is truncated and read as seconds. Above 10000 hours it is shown as permanent;
		// otherwise 3725 shows 1 hour, 2 minutes, 5 seconds.
		int t = (int)getFloatWinTime();
		System.TimeSpan ts = new System.TimeSpan (0, 0, t);
		if(ts.TotalHours>10000){
			time.text = "您已经获得永久使用权";
		}else{
			time.text = "" + (int)ts.TotalHours + "小时" +  ts.Minutes + "分" + ts.Seconds + "秒";
		}
	}

	public float getFloatWinTime()
	{
		using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
			using(AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){
				return jo.Call<float>("getFloatWinTime");
			}
		}
	}


	public void Back(){
		Application.LoadLevel ("enter");
	}
}
