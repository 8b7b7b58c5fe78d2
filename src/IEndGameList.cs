/// <summary>A page of end games that EndGame shows and turns.</summary>
public interface IEndGameList
{
    void UpdateInfo();
    void OnClickNext();
    void OnClickPrevious();
}
