/// <summary>
/// 离开房间, no fields; the one left gets push 2013.
/// </summary>
public class Action2002:BaseAction
{
    public Action2002() : base(2002) { }
    protected override void SendParameter(NetWriter writer, ActionParam actionParam) {
    }
    protected override void DecodePackage(NetReader reader) {
    }
    public override ActionResult GetResponseData() {
        return null;
    }
}
