// Stands in for the Scut client's GameAction: one request/reply type per action id.
public abstract class GameAction
{
    public int ActionId { get; private set; }

    protected GameAction(int actionId)
    {
        ActionId = actionId;
    }

    protected internal abstract void SendParameter(NetWriter writer, ActionParam actionParam);
    protected internal abstract void DecodePackage(NetReader reader);
    public abstract ActionResult GetResponseData();
    public virtual void Logic(ActionResult actionResult) { }
}
