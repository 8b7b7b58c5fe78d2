// Stand-in of the game's Android activity (placeholder until the activity helper fills it in).
namespace UnityEngine
{
    public static class Activity
    {
        public static object Call(string method, object[] args) { return null; }
        public static void Pause() { }
        public static void Resume() { }
    }
}
