public static class Util
{
    /// <summary>The text without its control characters (such as the NULs that end a char buffer).</summary>
    public static string DeleteUnVisibleChar(string text)
    {
        return new string(text.Where(c => !char.IsControl(c)).ToArray());
    }
}
