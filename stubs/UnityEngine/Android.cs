// Stand-in of the Unity engine: the Android bridge; the current activity is the Activity stand-in.
namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal AndroidJavaObject() { }
        public void Call(string methodName, params object[] args) => Activity.Call(methodName, args);
        public T Call<T>(string methodName, params object[] args) =>
            (T)Convert.ChangeType(Activity.Call(methodName, args), typeof(T));
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
        // Only UnityPlayer.currentActivity is known.
        public T GetStatic<T>(string fieldName) =>
            fieldName == "currentActivity" ? (T)(object)new AndroidJavaObject() : default;
    }

    // A script's listener; the activity calls its methods by name.
    public class AndroidJavaProxy
    {
        public AndroidJavaProxy(string javaInterface) { }
    }
}
