/// <summary>
/// 我重连发 
/// 自己逻辑取坐标位置
/// </summary>
public class Action2008:BaseAction
{
    ActionResult actionResult;
    public Action2008() : base(2008) { }
    protected override void SendParameter(NetWriter writer, ActionParam actionParam) {
    }
    /// <summary>
    /// Reads GameCoin and then leftTimes. Nothing is sent and nothing is copied into PersonalInfo,
    /// so callers read both values through GetResponseData.
    /// </summary>
    protected override void DecodePackage(NetReader reader) {
        actionResult = new ActionResult();
        int GameCoin = reader.getInt();
        actionResult["GameCoin"]=GameCoin;
         int leftTimes = reader.getInt();
        actionResult["leftTimes"]=leftTimes;//残局用
    }
    public override ActionResult GetResponseData() {
        return actionResult;
    }
}
