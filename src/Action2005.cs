/// <summary>
/// 准备开始, no fields; the table comes back as push 2003.
/// </summary>
public class Action2005:BaseAction
{
    public Action2005() : base(2005) { }
    protected override void SendParameter(NetWriter writer, ActionParam actionParam) {
    }
    protected override void DecodePackage(NetReader reader) {
    }
    public override ActionResult GetResponseData() {
        return null;
    }
}
