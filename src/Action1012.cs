/// <summary>
/// 笑脸操作(Y)  操作类型Op：1查看付费明细；2使用笑脸，参数：从推送接收到的参数 3取消笑脸 4赠送笑脸5 取消赠送
/// </summary>
public class Action1012:BaseAction
{
    public Action1012() : base(1012) { }
    protected override void SendParameter(NetWriter writer, ActionParam actionParam) {
        // Sends only the operation code Op. This class reads no reply fields, so GetResponseData
        // always returns null.
        writer.writeInt32("Op",actionParam.Get<int>("Op"));
    }
    protected override void DecodePackage(NetReader reader) {

    }
    public override ActionResult GetResponseData() {
        return null;
    }
}
