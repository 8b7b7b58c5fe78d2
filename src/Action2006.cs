/// <summary>
///第一步超时 匹配失败退到上一层界面
/// </summary>
public class Action2006:BaseAction
{
    public Action2006() : base(2006) { }
    protected override void SendParameter(NetWriter writer, ActionParam actionParam) {
    }
    /// <summary>
    /// No fields are read; the arrival of this response alone calls MySceneManager.Back, and
    /// GetResponseData returns null.
    /// </summary>
    protected override void DecodePackage(NetReader reader) {
        MySceneManager.Back();
    }
    public override ActionResult GetResponseData() {
        return null;
    }
}
