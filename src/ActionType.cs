/// <summary>Table actions; each value is the id of the action sent to the server.</summary>
public enum ActionType
{
    Loss = 1008,
    Draw = 1010,
    Ready = 2005,
    ChangeTable = 2007,
}
