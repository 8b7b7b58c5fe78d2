/// <summary>
/// 修改闲聊昵称
/// </summary>
public class Action1014:BaseAction
{
    ActionResult actionResult;
    public Action1014() : base(1014) { }

    protected override void SendParameter(NetWriter writer, ActionParam actionParam) {
        // Sends the new nickname; the reply is one int stored as GameCoin.
        writer.writeString("NickName",actionParam.Get<string>("NickName"));
    }
    protected override void DecodePackage(NetReader reader) {
        // The coin value is only stored in the result here and is not copied into PersonalInfo.
        actionResult = new ActionResult();
        int GameCoin = reader.getInt();
        actionResult["GameCoin"]=GameCoin;
    }
    public override ActionResult GetResponseData() {
        return actionResult;
    }

}
