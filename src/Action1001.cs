/// <summary>
/// 取最新版本号(Y)  没有请求参数；需回发新版本号：versionCode（int）；需记录和校验客户端更新版本按钮：minVersionCode；更新地址URL：updataUrl。
/// </summary>
public class Action1001:GameAction
{
    /// <summary>
    /// Built fresh on each DecodePackage call and stays null until a response has been decoded.
    /// </summary>
    ActionResult actionResult;
    public Action1001() : base(1001) { }
    protected override void SendParameter(NetWriter writer, ActionParam actionParam) {

    }
    /// <summary>
    /// Reads two ints and then a string in the server's order; reordering these reads would put
    /// values under the wrong keys.
    /// </summary>
    protected override void DecodePackage(NetReader reader) {
        actionResult = new ActionResult();
        actionResult["versionCode"] = reader.getInt();
        actionResult["minVersionCode"] = reader.getInt();
        actionResult["updataUrl"] = reader.readString();
    }
    public override ActionResult GetResponseData() {
        return actionResult;
    }


}
