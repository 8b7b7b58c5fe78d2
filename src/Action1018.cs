/// <summary>
/// 残局分享 得金
/// </summary>
public class Action1018:GameAction
{
    ActionResult actionResult;
    public Action1018() : base(1018) { }
    protected override void SendParameter(NetWriter writer, ActionParam actionParam) {
        writer.writeInt32("endGameID",actionParam.Get<int>("endGameID"));
    }
    /// <summary>
    /// Reads winCoin and then coin. Only coin reaches PersonalInfo through Logic; winCoin stays in
    /// the result for the caller.
    /// </summary>
    protected override void DecodePackage(NetReader reader) {
        actionResult = new ActionResult();
        int winCoin = reader.getInt();
        actionResult["winCoin"] = winCoin;
        int coin = reader.getInt();
        actionResult["coin"] = coin;
        Logic(actionResult);

    }
    /// <summary>
    /// Overwrites the shared balance with the server's value instead of adding winCoin to it.
    /// </summary>
    public override void Logic(ActionResult actionResult) {
        PersonalInfo.coin = (int)actionResult["coin"];
    }
    public override ActionResult GetResponseData() {
        return actionResult;
    }

}
