/// <summary>
/// Abstract GameAction subclass that only passes its action id to the base.
/// </summary>
public abstract class BaseAction : GameAction {
    protected BaseAction(int actionId) : base(actionId) {
    }
}
