// Stand-in for Unity's engine (UnityEngine): GameObject - components, activation, Find, messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene, activeSelfRaw = true;
        public int layer;
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        // Out of the scene (prefab templates, copies under construction) when inScene is false.
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = (Transform)Attach(typeof(Transform));
            if (inScene) Engine.EnterScene(this);
        }

        public bool activeSelf => activeSelfRaw;
        public bool activeInHierarchy => inScene && !destroyed && ActiveChain;
        internal bool ActiveChain => activeSelfRaw && (transform.parent is null || transform.parent.gameObject.ActiveChain);

        public void SetActive(bool value)
        {
            if (activeSelfRaw == value) return;
            activeSelfRaw = value;
            if (inScene) Engine.RefreshTree(this);
        }

        internal Component Attach(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) is null) AddComponent(r.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            Component c = Attach(type);
            if (c is MonoBehaviour mb && inScene) Engine.Refresh(mb);
            return c;
        }

        public T GetComponent<T>() { foreach (Component c in components) if (c is T t) return t; return default; }
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);

        IEnumerable<GameObject> Tree(bool includeInactive)
        {
            if (!includeInactive && !ActiveChain) yield break;
            yield return this;
            foreach (Transform c in transform.children.ToArray())
                foreach (GameObject g in c.gameObject.Tree(includeInactive)) yield return g;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.components.OfType<T>()).ToArray();

        // Messages go to every MonoBehaviour of the (active) object that has the method.
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            Engine.Missing(Engine.SendTo(this, methodName, value), methodName, options);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool found = false;
            for (Transform t = transform; t is not null; t = t.parent) found |= Engine.SendTo(t.gameObject, methodName, value);
            Engine.Missing(found, methodName, options);
        }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) => SendMessageUpwards(methodName, null, options);

        public Renderer renderer => GetComponent<Renderer>();
        public GUITexture guiTexture => GetComponent<GUITexture>();

        // "name" or "a/b" (a path ending at the object; "/a/b" starts at a root); active objects only.
        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject g in Engine.objects)
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                Transform t = g.transform;
                int i = parts.Length - 1;
                for (; i >= 0 && t is not null && t.name == parts[i]; i--) t = t.parent;
                if (i < 0 && (!rooted || t is null)) return g;
            }
            return null;
        }
    }
}
