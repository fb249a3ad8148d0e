// Stand-in for Unity's MonoBehaviour, coroutines, yield instructions and Time: life-cycle
// methods are found by name (private included) and called by Engine's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                // This stub logs a warning, while Unity reports this case as an error. In both, no
                // coroutine starts and null comes back.
                Debug.LogWarning($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }
        public void StopCoroutine(Coroutine routine) => routine?.Stop();
        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time);
        public void CancelInvoke() => Engine.CancelInvokes(this);
        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        Func<bool> ready = () => true;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal void Stop() => done = true;

        internal void Step()
        {
            if (done) return;
            if (owner.destroyed || !owner.gameObject.activeInHierarchy) { done = true; return; }
            if (!ready()) return;
            while (stack.Count > 0)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; return; }
                if (done) return;
                if (!more) { stack.Pop(); continue; }
                object current = top.Current;
                int frame = Time.frameCount;
                switch (current)
                {
                    case WaitForSeconds w:
                        float until = Time.time + w.seconds;
                        ready = () => Time.frameCount > frame && Time.time >= until - 1e-5f;
                        return;
                    case Coroutine c:
                        ready = () => c.done;
                        return;
                    case AsyncOperation op:
                        ready = () => op.isDone;
                        return;
                    case IEnumerator nested:
                        stack.Push(nested);
                        continue;
                    default:
                        ready = () => Time.frameCount > frame;
                        return;
                }
            }
            done = true;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }
}
