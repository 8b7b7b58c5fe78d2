/// <summary>
/// 求和, no fields; the offer reaches the opponent as push 1011.
/// </summary>
public class Action1010:BaseAction
{
    public Action1010() : base(1010) { }
    protected override void SendParameter(NetWriter writer, ActionParam actionParam) {
    }
    protected override void DecodePackage(NetReader reader) {
    }
    public override ActionResult GetResponseData() {
        return null;
    }
}
