/// <summary>
/// 换桌, no fields; the new table comes back as push 2003.
/// </summary>
public class Action2007:BaseAction
{
    public Action2007() : base(2007) { }
    protected override void SendParameter(NetWriter writer, ActionParam actionParam) {
    }
    protected override void DecodePackage(NetReader reader) {
    }
    public override ActionResult GetResponseData() {
        return null;
    }
}
