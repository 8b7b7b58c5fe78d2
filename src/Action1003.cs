/// <summary>
/// 请求账号登录(Y)
/// </summary>
using System;
using UnityEngine;

public class Action1003:GameAction
{
    ActionResult actionResult;
    /// <summary>
    /// A single listener slot for login results; setPushListening replaces it rather than adding to
    /// it, and passing null clears it.
    /// </summary>
    private static event Action<ActionResult> push;

    public Action1003() : base(1003) { }
    /// <summary>
    /// Field names and order must match what the server reads. The raw password is never written,
    /// only the output of EncodePwd with a fixed key.
    /// </summary>
    protected override void SendParameter(NetWriter writer, ActionParam actionParam) {
        //包隔离字段
        writer.writeInt32("MobileType",GameSetting.Instance.MobileType);
        writer.writeInt32("GameID",GameSetting.Instance.GameID);
        writer.writeString("ClientAppVersion",GameSetting.Instance.ClientAppVersion);
        writer.writeInt32("ScreenX",GameSetting.Instance.ScreenX);
        writer.writeInt32("ScreenY",GameSetting.Instance.ScreenY);
        writer.writeString("DeviceID",GameSetting.Instance.DeviceID);
        writer.writeInt32("ServerID",GameSetting.Instance.ServerID);
        writer.writeString("RetailUser",actionParam.Get<string>("RetailUser"));
        writer.writeString("passport",actionParam.Get<string>("passport"));
        string password = new DESAlgorithmNew().EncodePwd(actionParam.Get<string>("password"),"<DESKEY>");
        writer.writeString("password",password);
    }
    protected override void DecodePackage(NetReader reader) {
        actionResult = new ActionResult();
        // Reads passportID, password and msg in that order.
        string passportID = reader.readString();
        actionResult["passportID"] = passportID;
        string password= reader.readString();
        actionResult["password"] = password;
        string msg = reader.readString();
        actionResult["msg"] = msg;

        // Stores the server-returned passport ID and password under "username" and "password" so
        // they persist across restarts; this runs before the listener is called.
        PlayerPrefs.SetString("username",passportID);
        PlayerPrefs.SetString("password",password);
        // A listener exception is caught and logged, so decoding still completes and actionResult
        // stays available to GetResponseData.
        if(push != null) {
            try {
                push(actionResult);
            } catch(Exception e) {
                Debug.Log(e.Message);
            }
        }
    }
    /// <summary>
    /// Uses assignment rather than +=, so only the latest listener is called.
    /// </summary>
    public static void setPushListening(Action<ActionResult> push) {
        Action1003.push = push;
    }
    public override ActionResult GetResponseData() {
        return actionResult;
    }
}
