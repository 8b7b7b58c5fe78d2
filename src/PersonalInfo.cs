//用户信息
public class PersonalInfo
{
    public static string username;//手机号码
	public static int UserId;
	public static string NickName;
	public static int score;
	public static int coin;
	public static int Id;
	
	/// <summary>
	/// RoomId and TableId start at 1001 and 1 until assigned; the other static fields start at
	/// their type defaults.
	/// </summary>
	public static int RoomId = 1001;
	public static int TableId = 1;
	public static bool isCreateRoom;//判断是否创建房间页：true创建，false快速加入
    public static float allTime = 0;//总计时
    public static float moveTime = 0;//每次下棋
    public static float countdownTime;//倒计时
    public static string fen;//记录字符串
    public static int tableCoin;
}
