/// <summary>
/// 刷新残局是否可购买 
/// </summary>
public class Action1016:GameAction
{
    ActionResult actionResult;
    public Action1016() : base(1016) { }
    protected override void SendParameter(NetWriter writer, ActionParam actionParam) {
        // Sends the paging parameters plus mode; the reply is a count followed by that many
        // records.
        writer.writeInt32("PageIndex",actionParam.Get<int>("PageIndex"));
        writer.writeInt32("PageSize",actionParam.Get<int>("PageSize"));
        writer.writeInt32("mode",actionParam.Get<int>("mode"));
    }
    protected override void DecodePackage(NetReader reader) {
        actionResult = new ActionResult();
        // Count drives the loop; a count of zero leaves only the "Count" entry.
        int Count = reader.getInt();
        actionResult["Count"] = Count;
        // Each record is stored under its index as a string key, for example the third record
        // under "2", so callers loop from 0 to Count-1 and look up i.ToString().
        for(int i = 0;i < Count;i++)
        {
            ActionResult result = new ActionResult();
            result["endGameID"] = reader.getInt();
            result["userId"] = reader.getInt();
            result["name"] = reader.readString();
            result["fen"] = reader.readString();
            result["price"] = reader.getInt();
            result["allCoin"] = reader.getInt();
            result["times"] = reader.getInt();
            // Each record has eight fields read in this exact order; one missing or extra read
            // would shift every record after it.
            result["CreateDate"] = reader.getDateTime();
            actionResult[i.ToString()] = result;
        }

    }
    public override ActionResult GetResponseData() {
        return actionResult;
    }


}
