/*
 * Decodes a pushed move: the move int, two float times (currAllTime0 and currAllTime1), then the
 * resulting Fen, in that order. The fresh ActionResult goes to the one listener registered through
 * setPushListening. Listener exceptions are logged, so decoding finishes and GetResponseData still
 * returns the result.
 */
using System;
using UnityEngine;

/// <summary>
/// 下棋推送(Y)
/// </summary>
public class Action2010:BaseAction
{
    ActionResult actionResult;
    public Action2010() : base(2010) { }
    private static event Action<ActionResult> push;


    protected override void SendParameter(NetWriter writer, ActionParam actionParam) {
    }
    protected override void DecodePackage(NetReader reader) {
        actionResult = new ActionResult();
        actionResult["Move"] = reader.getInt();
        actionResult["currAllTime0"] = reader.getFloat();
        actionResult["currAllTime1"] = reader.getFloat();
        actionResult["Fen"] = reader.readString();
        if(push != null) {
            try {
                push(actionResult);
            } catch(Exception e) {
                Debug.Log(e.Message);
            }
        }

    }
    public static void setPushListening(Action<ActionResult> push) {
        Action2010.push = push;
    }
    public override ActionResult GetResponseData() {
        return actionResult;
    }

}
