/// <summary>
/// 同步计时(Y) 第一次发送相关计时参数为0操作类型时为0
/// </summary>
public class Action2001:BaseAction
{
    /// <summary>
    /// Replaced on each decode, so GetResponseData returns the latest timing snapshot.
    /// </summary>
    ActionResult actionResult;
    public Action2001() : base(2001) { }

    /// <summary>
    /// RoomId and Op are always sent, and any extra fields depend on Op. Op 0 adds the initial
    /// timings, fen and tableCoin, Op 3 adds TableId, and other values add nothing.
    /// </summary>
    protected override void SendParameter(NetWriter writer, ActionParam actionParam) {
        writer.writeInt32("RoomId",actionParam.Get<int>("RoomId"));
        int op = actionParam.Get<int>("Op");//[0发送初始fen计时参数 1落棋 2离开时计时 3除第一步和最后一步余下全循环发送]
        writer.writeInt32("Op",op);
        if(op == 0){
            writer.writeInt32("allTime",actionParam.Get<int>("allTime"));
            writer.writeInt32("moveTime",actionParam.Get<int>("moveTime"));
            writer.writeInt32("countdownTime",actionParam.Get<int>("countdownTime"));
            writer.writeString("fen",actionParam.Get<string>("fen"));
            writer.writeInt32("tableCoin",actionParam.Get<int>("tableCoin"));
        }else if(op == 3){
            // If reading TableId throws, the exception is caught and logged, and the request is
            // sent without it.
            try {
                int TableId = actionParam.Get<int>("TableId");
                writer.writeInt32("TableId",TableId);
            } catch {
                UnityEngine.Debug.Log("TableId不存在");
            }
            
        }
    }
    protected override void DecodePackage(NetReader reader) {
        actionResult = new ActionResult();
        // Three floats in seconds, then fen and tableCoin; the order must match the server's.
        float allTime = reader.getFloat();//总时长；单位：秒
        actionResult["allTime"]=allTime;
        float moveTime = reader.getFloat();//每步时长；单位：秒
        actionResult["moveTime"]=moveTime;
        float countdownTime = reader.getFloat();//倒计时；单位:秒
        actionResult["countdownTime"]=countdownTime;
        string fen = reader.readString();
        actionResult["fen"]=fen;
        int tableCoin = reader.getInt();
        actionResult["tableCoin"]=tableCoin;
        // Logic then copies every field into PersonalInfo, so other code sees the synced clock
        // right away.
        Logic(actionResult);
    }
    public override void Logic(ActionResult actionResult) {
        // These casts rely on the boxed types stored above (float for the times, string for fen,
        // int for coin); any other type would throw InvalidCastException.
        PersonalInfo.allTime = (float)actionResult["allTime"];
        PersonalInfo.moveTime = (float)actionResult["moveTime"];
        PersonalInfo.countdownTime = (float)actionResult["countdownTime"];
        PersonalInfo.fen =(string) actionResult["fen"];
        PersonalInfo.tableCoin = (int)actionResult["tableCoin"];
    }
    public override ActionResult GetResponseData() {
        return actionResult;
    }
}
