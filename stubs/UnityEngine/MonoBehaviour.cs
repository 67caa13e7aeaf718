// Stand-in for Unity's engine (UnityEngine): Component, Behaviour, MonoBehaviour (coroutines, Invoke) and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get { return go.name; } set { go.name = value; } }

        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public Component GetComponent(string type) => go.GetComponent(type);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessageUpwards(methodName, value, options);
        public void SendMessageUpwards(string methodName, SendMessageOptions options) => go.SendMessageUpwards(methodName, options);

        public Renderer renderer => go.renderer;
        public GUITexture guiTexture => go.guiTexture;
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && go.inScene && !destroyed) Engine.Refresh(mb);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, onState, started;
        [NonSerialized] internal List<Coroutine> coroutines = new List<Coroutine>();
        [NonSerialized] internal List<Invocation> invokes = new List<Invocation>();

        // Runs at once up to the first yield, as in Unity; refused on an inactive object.
        public Coroutine StartCoroutine(IEnumerator routine) => Begin(routine, null);
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var m = Engine.FindMethod(GetType(), methodName, value != null);
            if (m is null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return Begin((IEnumerator)Engine.Call(this, m, value), methodName);
        }
        Coroutine Begin(IEnumerator routine, string name)
        {
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + go.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this, name = name };
            c.stack.Push(routine);
            coroutines.Add(c);
            c.Advance();
            return c;
        }
        public void StopCoroutine(string methodName) { foreach (Coroutine c in coroutines.ToArray()) if (c.name == methodName) c.Stop(); }
        public void StopAllCoroutines() { foreach (Coroutine c in coroutines.ToArray()) c.Stop(); }

        // Timers in scaled time; they keep running while the behaviour is disabled, as in Unity.
        public void Invoke(string methodName, float time) => invokes.Add(new Invocation { name = methodName, due = Time.time + time, rate = -1 });
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            invokes.Add(new Invocation { name = methodName, due = Time.time + time, rate = repeatRate });
        public void CancelInvoke() => invokes.Clear();

        internal void RunInvokes()
        {
            foreach (Invocation inv in invokes.ToArray())
                while (!destroyed && invokes.Contains(inv) && Time.time >= inv.due)
                {
                    if (inv.rate > 0) inv.due += inv.rate; else invokes.Remove(inv);
                    // A missing method is skipped silently here; Unity logs an error.
                    Engine.Send(this, inv.name, null);
                }
        }
    }

    internal sealed class Invocation { public string name; public float due, rate; }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// Has no isDone or progress here, and when yielded it resumes on the next frame; Unity waits
    /// until the operation is done.
    /// </summary>
    public class AsyncOperation : YieldInstruction { }

    // A running coroutine: a stack of iterators (a yielded IEnumerator runs nested) and what it waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string name;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        object wait;
        float until;
        int frame;

        internal void Stop() { done = true; owner.coroutines.Remove(this); }

        internal bool Ready =>
            wait is Coroutine c ? c.done :
            Time.frameCount > frame && (wait is WaitForSeconds ? Time.time >= until : wait is not WWW w || w.isDone);

        internal void Advance()
        {
            while (!done)
            {
                if (stack.Count == 0) { Stop(); return; }
                IEnumerator top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (done) return;
                if (!moved) { stack.Pop(); continue; }
                if (top.Current is IEnumerator nested) { stack.Push(nested); continue; }
                wait = top.Current;
                frame = Time.frameCount;
                if (wait is WaitForSeconds s) until = Time.time + s.seconds;
                return;
            }
        }
    }
}
