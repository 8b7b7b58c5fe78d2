/*
 * Decodes a pushed operation result by reading only the Op int into a fresh ActionResult, then
 * forwards it to the one listener set through setPushListening. Listener exceptions are logged,
 * not rethrown, and GetResponseData returns the last decoded result.
 */
using System;
using UnityEngine;

/// <summary>
///  笑脸操作推送(Y)；推送：操作类型+服务器时间（年月日时分秒）  1查看付费明细 2使用时使用者增减的金额＋使用者剩余金额    3取消返回  4返回取消
/// </summary>
public class Action1013:BaseAction
{
    ActionResult actionResult;
    public Action1013() : base(1013) { }
    private static event Action<ActionResult> push;
    protected override void SendParameter(NetWriter writer, ActionParam actionParam) {

    }
    protected override void DecodePackage(NetReader reader) {
        actionResult = new ActionResult();
        actionResult["Op"] = reader.getInt();
        if(push != null) {
            try {
                push(actionResult);
            } catch(Exception e) {
                Debug.Log(e.Message);
            }
        }
    }
    public static void setPushListening(Action<ActionResult> push) {
        Action1013.push = push;
    }
    public override ActionResult GetResponseData() {
        return actionResult;
    }
}
