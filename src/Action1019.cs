/// <summary>
///残局点赞
/// </summary>
public class Action1019:GameAction
{
    ActionResult actionResult;
    public Action1019() : base(1019) { }
    protected override void SendParameter(NetWriter writer, ActionParam actionParam) {
        writer.writeInt32("endGameID",actionParam.Get<int>("endGameID"));
    }
    /// <summary>
    /// Reads coin and then allCoin; the order must match the server's reply.
    /// </summary>
    protected override void DecodePackage(NetReader reader) {
        actionResult = new ActionResult();
      
        int coin = reader.getInt();
        actionResult["coin"] = coin;
        int allCoin = reader.getInt();
        actionResult["allCoin"] = allCoin;
        Logic(actionResult);

    }
    /// <summary>
    /// Only coin is copied into PersonalInfo; allCoin stays in the result and is available through
    /// GetResponseData.
    /// </summary>
    public override void Logic(ActionResult actionResult) {
        PersonalInfo.coin = (int)actionResult["coin"];
        
    }
    public override ActionResult GetResponseData() {
        return actionResult;
    }

}
