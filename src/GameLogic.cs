public static class GameLogic
{
    /// <summary>True once count moves have gone by without a capture, limit being the draw rule's.</summary>
    public static bool isDraw(int count, int limit)
    {
        return count >= limit;
    }
}
