/// <summary>
/// 请求账号信息
/// </summary>
public class Action1006:BaseAction
{
    ActionResult actionResult;
    public Action1006() : base(1006) { }
    protected override void SendParameter(NetWriter writer, ActionParam actionParam) {
        // Sends only the password; the reply is one string stored under "ret".
        writer.writeString("password",actionParam.Get<string>("password"));
    }
    /// <summary>
    /// Creates a new result each time, so results that callers already hold are not changed.
    /// </summary>
    protected override void DecodePackage(NetReader reader) {
        actionResult = new ActionResult();
        string ret = reader.readString();
        actionResult["ret"] = ret;
    }
    public override ActionResult GetResponseData() {
        return actionResult;
    }
}
