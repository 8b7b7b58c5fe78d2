/*
 * Decodes the matched-opponent push: the table ID, the player count and readyColor, then one
 * record per player. Each record is read between recordBegin and recordEnd and stored under its
 * index as a string key, so player 0 is under "0". The finished result goes to the one listener
 * set by setPushListening, and any exception the listener throws is only logged.
 */
using System;
using UnityEngine;

/// <summary>
///匹配对手消息推送(Y)  用了事件监听 推送的 
/// </summary>
public class Action2003:BaseAction
{
    ActionResult actionResult;
    public Action2003() : base(2003) { }
    private static event Action<ActionResult> push;
    protected override void SendParameter(NetWriter writer, ActionParam actionParam) {
    }
    protected override void DecodePackage(NetReader reader) {
        actionResult = new ActionResult();
        int TableId = reader.getInt();actionResult["TableId"]=TableId;
        int length = reader.getInt();actionResult["Length"]=length;
        actionResult["readyColor"] = reader.getInt();
        // A length of zero leaves only TableId, Length and readyColor in the result.
        for(int i = 0;i < length;i++) {
            ActionResult result = new ActionResult();
            reader.recordBegin();
            result["UserId"] = reader.getInt();
            result["NickName"] = reader.readString();
            result["HeadIcon"] = reader.getInt();
            result["Id"] = reader.getInt();
            result["GameScore"] = reader.getInt();
            result["GameCoin"] = reader.getInt();
            reader.recordEnd();
            actionResult[i + ""] = result;
        }

        if(push != null) {
            try {
                push(actionResult);
            } catch(Exception e) {
                Debug.Log(e.Message);
            }
        }

    }
    public static void setPushListening(Action<ActionResult> push) {
        Action2003.push = push;
    }
    public override ActionResult GetResponseData() {
        return actionResult;
    }

}
