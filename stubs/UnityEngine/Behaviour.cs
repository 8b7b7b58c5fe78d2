// Stand-in of the Unity engine: MonoBehaviour with its invokes and coroutines.
using System.Collections;

namespace UnityEngine
{
    // Awake, OnEnable, Start, Update and OnDisable are found by name on the runtime type
    // (most-derived first, any visibility) and run by Engine.
    public class MonoBehaviour : Component
    {
        internal bool awoken, on, started;

        // Invokes keep running while the object is inactive, as in Unity; they stop when it is destroyed.
        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Engine.Inv { b = this, m = methodName, at = Time.t + time, rate = repeatRate });
        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.b == (object)this);

        // Runs at once up to the first yield; stops when the object is deactivated or destroyed.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy) { Debug.Log("Coroutine couldn't be started because " + name + " is inactive"); return null; }
            var c = new Coroutine(this, routine);
            c.Step();
            if (!c.done) Engine.coroutines.Add(c);
            return c;
        }

        public static void print(object message) => Debug.Log(message);
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object wait;
        double until;
        int frame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator e) { this.owner = owner; stack.Push(e); }

        // yield null (or anything else) waits a frame; WaitForSeconds, a WWW or a Coroutine wait for themselves.
        internal bool ready => wait is Coroutine c ? c.done : wait is WWW w ? w.isDone
            : Time.frameCount > frame && Time.t + 1e-6 >= until;

        internal void Step()
        {
            while (stack.Count > 0)
            {
                var e = stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception x) { Engine.Log(x, owner); break; }
                if (!more) { stack.Pop(); continue; }
                if (e.Current is IEnumerator inner) { stack.Push(inner); continue; }
                wait = e.Current;
                frame = Time.frameCount;
                until = wait is WaitForSeconds s ? Time.t + s.seconds : 0;
                return;
            }
            done = true;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // Waits for the next round of coroutines, which runs after the frame's updates.
    public sealed class WaitForEndOfFrame { }
}
