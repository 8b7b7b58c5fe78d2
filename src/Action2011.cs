/// <summary>
/// 领取新手礼包: no fields; the answer is the new coin total, GameCoin.
/// </summary>
public class Action2011:BaseAction
{
    ActionResult actionResult;
    public Action2011() : base(2011) { }
    protected override void SendParameter(NetWriter writer, ActionParam actionParam) {
    }
    protected override void DecodePackage(NetReader reader) {
        actionResult = new ActionResult();
        actionResult["GameCoin"] = reader.getInt();
    }
    public override ActionResult GetResponseData() {
        return actionResult;
    }
}
