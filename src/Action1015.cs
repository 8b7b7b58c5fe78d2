/// <summary>
/// 提交残局(Y)
/// </summary>
public class Action1015:GameAction
{
    ActionResult actionResult;
    public Action1015() : base(1015) { }
    /// <summary>
    /// Sends name, fen and price in that order; the server answers with one coin int.
    /// </summary>
    protected override void SendParameter(NetWriter writer, ActionParam actionParam) {
        writer.writeString("name",actionParam.Get<string>("name"));
        writer.writeString("fen",actionParam.Get<string>("fen"));
        writer.writeInt32("price",actionParam.Get<int>("price"));
    }

    protected override void DecodePackage(NetReader reader) {
        actionResult = new ActionResult();
        int coin = reader.getInt();
        actionResult["coin"] = coin;
        // Logic copies the coin into PersonalInfo.coin, so the shared balance updates as soon as
        // the response is decoded.
        Logic(actionResult);
    }
    public override void Logic(ActionResult actionResult) {
        // The cast needs a boxed int, which DecodePackage always stores under "coin".
        PersonalInfo.coin = (int)actionResult["coin"];
    }
    public override ActionResult GetResponseData() {
        return actionResult;
    }
}
