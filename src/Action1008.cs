/// <summary>
/// 认输, no fields; the result comes as push 1009.
/// </summary>
public class Action1008:BaseAction
{
    public Action1008() : base(1008) { }
    protected override void SendParameter(NetWriter writer, ActionParam actionParam) {
    }
    protected override void DecodePackage(NetReader reader) {
    }
    public override ActionResult GetResponseData() {
        return null;
    }
}
