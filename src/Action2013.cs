/*
 * Decodes the pushed notice that a player left the room: the leaver's ID and nickname, then four
 * ints (GameCoin, ScoreNum, InsScoreNum, InsCoinNum), read in that order. The result goes to the
 * one listener set by setPushListening, which replaces any earlier listener. Exceptions the
 * listener throws are logged and swallowed, and GetResponseData returns the last result.
 */
using System;
using UnityEngine;

/// <summary>
///离开或退出房间推送(Y) 这个参数我离开了 消息 你赢了 这个json消息 赢取吃豆 输消耗 和局不消耗
/// </summary>
public class Action2013:BaseAction
{
    ActionResult actionResult;
    public Action2013() : base(2013) { }
    private static event Action<ActionResult> push;
    protected override void SendParameter(NetWriter writer, ActionParam actionParam) {

    }

    protected override void DecodePackage(NetReader reader) {
        actionResult = new ActionResult();
        actionResult["FleeUserId"] = reader.getInt();
        actionResult["FleeNickName"] = reader.readString();
        actionResult["GameCoin"] = reader.getInt();
        actionResult["ScoreNum"] = reader.getInt();
        actionResult["InsScoreNum"] = reader.getInt();
        actionResult["InsCoinNum"] = reader.getInt();
        if(push != null) {
            try {
                push(actionResult);
            } catch(Exception e) {
                Debug.Log(e.Message);
            }
        }
     }
    public static void setPushListening(Action<ActionResult> push) {
        Action2013.push = push;
    }
    public override ActionResult GetResponseData() {
        return actionResult;
    }
}
