/*
 * Passes a server push on to the one listener set through setPushListening without reading any
 * fields from the package. The listener receives the class's actionResult field, and any exception
 * it throws is only logged. Setting a new listener replaces the old one.
 */
using System;
using UnityEngine;

/// <summary>
/// 笑脸推送(Y)
/// </summary>
public class Action1011:BaseAction
{
    ActionResult actionResult;
    public Action1011() : base(1011) { }
    private static event Action<ActionResult> push;


    protected override void SendParameter(NetWriter writer, ActionParam actionParam) {
    }
    protected override void DecodePackage(NetReader reader) {
        if(push != null) {
            try {
                push(actionResult);
            } catch(Exception e) {
                Debug.Log(e.Message);
            }
        }
    }
    public static void setPushListening(Action<ActionResult> push) {
        Action1011.push = push;
    }
    public override ActionResult GetResponseData() {
        return actionResult;
    }

}
