/// <summary>
/// Decodes a server message for action 2015 that sends no parameters: a board string, several table
/// integers and one record per player, stored in an ActionResult. After each decode the result goes
/// to a static listener, if one is set, and stays available through GetResponseData until the next
/// decode replaces it.
/// </summary>
public class Action2015 : BaseAction
{
    private ActionResult actionResult;
    public Action2015():base(2015){}
    private static System.Action<ActionResult> push;

	/// <summary>
	/// Nothing is written, so the request carries only what the base class sends for action id
	/// 2015.
	/// </summary>
	protected override void SendParameter(NetWriter writer, ActionParam actionParam )
    {
        
    }
    /// <summary>
    /// The reads must follow the exact order of fields in the packet, because each read advances
    /// the reader; swapping two lines would shift every later value.
    /// </summary>
    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();
        actionResult["fen"] = reader.readString();
        actionResult["move"] = reader.getInt();
        actionResult["CptDrw"] = reader.getInt();
        actionResult["MovePos"] = reader.getInt();
        actionResult["TableId"] = reader.getInt();
        // Length is both stored and used as the record count, so a value of 0 yields no player
        // entries.
        int length = reader.getInt();
        actionResult["Length"] = length;
        actionResult["readyColor"] = reader.getInt();

        for (int i = 0; i < length; i++)
        {
            // Player records are stored under the keys "0", "1" and so on, in packet order.
            var key = string.Empty + i;
            var UserInfo = new ActionResult();
            reader.recordBegin();
            UserInfo["UserId"] = reader.getInt();
            UserInfo["NickName"] = reader.readString();
            UserInfo["HeadIcon"] = reader.getInt();
            UserInfo["Id"] = reader.getInt();
            UserInfo["GameScore"] = reader.getInt();
            UserInfo["GameCoin"] = reader.getInt();
            UserInfo["currAllTime"] = reader.getFloat();
            var beginMoveTime = reader.getFloat();
            UserInfo["beginMoveTime"] = beginMoveTime;
            reader.recordEnd();
            actionResult[key] = UserInfo;
        }
        // The listener runs in the same call as the decode, and any exception it throws is logged
        // by message only, so decoding still completes.
        if (push != null)
        {
            try
            {
                push(actionResult);
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.Log(e.Message);
            }
        }
    }

    /// <summary>
    /// Only one listener is kept; a new call replaces the old one, and passing null stops the
    /// pushes.
    /// </summary>
    public static void setPushListening(System.Action<ActionResult> push)
    {
        Action2015.push = push;
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
