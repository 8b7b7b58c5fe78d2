/// <summary>
/// Sends goodsId, price and num as named 32-bit integers and decodes one coin integer from the
/// reply, which GetResponseData returns until the next decode replaces it.
/// </summary>
public class Action2016 : GameAction
{
    private ActionResult actionResult;

	public Action2016():base(2016){}
	protected override void SendParameter(NetWriter writer, ActionParam actionParam )
	{
        writer.writeInt32("goodsId", actionParam.Get<int>("goodsId"));
		writer.writeInt32("price", actionParam.Get<int>("price"));
		writer.writeInt32("num", actionParam.Get<int>("num"));
	}
	protected override void DecodePackage(NetReader reader )
	{
        actionResult = new ActionResult();
        actionResult["coin"] = reader.getInt();
	}
    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
