/// <summary>
/// 残局下载(ZY)  残局购买 和闯关
/// </summary>
public class Action1017:GameAction
{
    ActionResult actionResult;
    public Action1017() : base(1017) { }
    protected override void SendParameter(NetWriter writer, ActionParam actionParam) {
        // Sends only the end-game ID; the reply is a single coin int.
        writer.writeInt32("endGameID",actionParam.Get<int>("endGameID"));
    }

    protected override void DecodePackage(NetReader reader) {
        actionResult = new ActionResult();
        int coin = reader.getInt();
        actionResult["coin"] = coin;
        // Logic writes that coin value into PersonalInfo.coin, replacing the shared balance.
        Logic(actionResult);
    }
    public override void Logic(ActionResult actionResult) {
        PersonalInfo.coin = (int)actionResult["coin"];
    }
    public override ActionResult GetResponseData() {
        return actionResult;
    }

}
