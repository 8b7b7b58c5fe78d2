/*
 * Every item button reuses one Buy panel. It calls Show with two numbers, sets goodsId, and
 * replaces addGoodsNum with a callback that applies the bought quantity. Start routes the panel's
 * messages to the Message component. Floating-piece time is granted through calls into the current
 * Android activity.
 */
using UnityEngine;
using UnityEngine.UI;

public class Shop : CheckLogin {

	public Buy buyPanel;
	public Viewer viewer;
	public Message message;

	void Start () {
		buyPanel.showMessage = (string msg)=>{
			message.ShowMessage(msg);
		};
	}

	public void openViewer(Image image)
	{
		viewer.setImage (image.sprite);
		viewer.gameObject.SetActive (true);
	}

	public void PromptButton()
	{
		// The second argument is 99 minus Prompt.getPromptTimes(), so a value of 30 gives 69.
		buyPanel.Show (20,99-Prompt.getPromptTimes());
		buyPanel.goodsId = 1;
		buyPanel.addGoodsNum = (int num) => {
			if(Prompt.AddPrompt(num)){
				message.ShowMessage("您的提示机会已加满99次","确定");
			}else{
				message.ShowMessage("成功购买了"+num+"次提示机会");
			}
		};
	}
	public void FloatPieceDay()
	{
		buyPanel.Show (99,100);
		buyPanel.goodsId = 2;
		buyPanel.addGoodsNum = (int num) => {
			PlayerPrefs.SetInt("isFloatPiece", 1);

			// Each unit bought is one hour in milliseconds, so 3 units give 10,800,000.
			int Millis = 3600000*num;
			addFloatWinTime(Millis);
			OpenFloatWindow(true);
			message.ShowMessage("成功购买悬浮棋子"+num+"小时使用权");
		};
	}
	public void FloatPiece()
	{
		buyPanel.Show (10000,1);
		buyPanel.goodsId = 3;
		buyPanel.addGoodsNum = (int num) => {
			PlayerPrefs.SetInt("isFloatPiece", 1);
			
			// Ten 365-day years in milliseconds, computed in float, serve as the permanent grant.
			float Millis = 3600000f*24*365*10;
			addFloatWinTime(Millis);
			OpenFloatWindow(true);
			message.ShowMessage("成功购买悬浮棋子永久使用权");
		};
	}
	public void boardButton()
	{
		buyPanel.Show (5000,1);
		buyPanel.goodsId = 4;
		buyPanel.addGoodsNum = (int num) => {
			string IndexPic = "board_3";
			
			PlayerPrefs.SetInt("isCustomBoard", 1);
			PlayerPrefs.SetString ("BoardPicPath", "Memory://" + IndexPic);
			message.ShowMessage("成功开启黄金棋盘");
		};
	}

	public static int ConvertDateTimeInt(System.DateTime time) {
		// Returns whole seconds from the Unix epoch, taken as local time, to the given time; the
		// cast truncates any fraction.
		System.DateTime startTime = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
		return (int)(time - startTime).TotalSeconds;
	}
	private void addFloatWinTime(float Millis){
		using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
			using(AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){
				jo.Call("addFloatWinTime",Millis);
			}
		}
	}

	public static void OpenFloatWindow(bool isOpen)
	{
		using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
			using(AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){
				jo.Call("OpenFloatWindow",isOpen);
			}
		}
	}
}
