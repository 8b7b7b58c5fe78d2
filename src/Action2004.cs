/// <summary>
///离开或退出房间(Y) 需要验证是否正在对局 是否可以请求 客户端返回我的状态 
/// </summary>
public class Action2004:BaseAction
{
    ActionResult actionResult;
    public Action2004() : base(2004) { }
    protected override void SendParameter(NetWriter writer, ActionParam actionParam) {
        // Sends the room and table to leave; the reply is a single int flag.
        writer.writeInt32("RoomId",actionParam.Get<int>("RoomId"));
        writer.writeInt32("TableId",actionParam.Get<int>("TableId"));
    }
    protected override void DecodePackage(NetReader reader) {
        // Each decode creates a new result, so GetResponseData returns only the latest flag.
        actionResult = new ActionResult();
        int isExit = reader.getInt();
        actionResult["isExit"]=isExit; //是否退出0不退出1 
    }
    public override ActionResult GetResponseData() {
        return actionResult;
    }
}
