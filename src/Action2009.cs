/// <summary>
/// 我单步计时发送
/// -1重新开始 0要求和棋 1认输  2无操作 3分析
/// </summary>
public class Action2009:BaseAction
{
    public Action2009() : base(2009) { }
    /// <summary>
    /// Sends fen, Move and CptDrw in that order; the summary above lists the codes for CptDrw. No
    /// reply fields are read, and GetResponseData returns null.
    /// </summary>
    protected override void SendParameter(NetWriter writer, ActionParam actionParam) {
        writer.writeString("fen",actionParam.Get<string>("fen"));
        writer.writeInt32("Move",actionParam.Get<int>("Move"));
        writer.writeInt32("CptDrw",actionParam.Get<int>("CptDrw"));
    }
    protected override void DecodePackage(NetReader reader) {
    }
    public override ActionResult GetResponseData() {
        return null;
    }
}
