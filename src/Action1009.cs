/*
 * Decodes a server-pushed draw result and passes it to the one registered listener. DecodePackage
 * reads the loser's ID and nickname, then four ints (GameCoin, ScoreNum, InsScoreNum, InsCoinNum),
 * in that fixed order into a new ActionResult. It then calls the listener and logs any exception
 * the listener throws instead of rethrowing it. setPushListening replaces the listener, and
 * GetResponseData returns the last decoded result.
 */
using System;
using UnityEngine;

/// <summary>
/// 和局推送(Y)
/// </summary>
public class Action1009:BaseAction
{
    ActionResult actionResult;
    public Action1009() : base(1009) { }
    private static event Action<ActionResult> push;

    protected override void SendParameter(NetWriter writer, ActionParam actionParam) {
    }
    protected override void DecodePackage(NetReader reader) {
        actionResult = new ActionResult();
        int LossUserId = reader.getInt();
        actionResult["LossUserId"] = LossUserId;
        string LossNickName= reader.readString();
        actionResult["LossNickName"] = LossNickName;
        int GameCoin = reader.getInt();
        actionResult["GameCoin"] = GameCoin;
        int ScoreNum= reader.getInt();
        actionResult["ScoreNum"] = ScoreNum;
        int InsScoreNum= reader.getInt();
        actionResult["InsScoreNum"] = InsScoreNum;
        int InsCoinNum = reader.getInt();
        actionResult["InsCoinNum"] = InsCoinNum;
        if(push != null) {
            try {
                push(actionResult);
            } catch(Exception e) {
                Debug.Log(e.Message);
            }
        }
    }

    /// <summary>
    /// Plain assignment, so the newest listener replaces any earlier one.
    /// </summary>
    public static void setPushListening(Action<ActionResult> push) {
        Action1009.push = push;
    }
    public override ActionResult GetResponseData() {
        return actionResult;
    }

}
