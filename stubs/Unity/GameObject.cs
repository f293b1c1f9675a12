// Stand-in for the Unity engine (not rebuilt here): GameObject (name, layer, active flag, components, Find) and Component.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A new GameObject here always gets a RectTransform as its transform, unlike Unity, where new
    /// GameObject(name) gets a plain Transform, so casting any object's transform to RectTransform
    /// succeeds in this stub.
    /// </summary>
    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject => owner;

        public Transform transform => owner?.transform;

        internal override string GetName() => owner?.name;

        internal override void SetName(string value) => owner.name = value;

        internal override bool Alive => !destroyed && !(owner is null) && owner.Alive;

        public T GetComponent<T>() => owner.GetComponent<T>();

        // The nearest component of type T on this object or an ancestor that is active.
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; !(t is null); t = t.parentTransform)
            {
                if (t.owner.activeInHierarchy && t.owner.GetComponent<T>() is T found)
                {
                    return found;
                }
            }
            return default;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly int serial;
        internal readonly bool inScene;
        internal bool active = true;
        private readonly Transform tr;

        public GameObject(string name)
        {
            this.name = name;
            serial = ++Engine.Serial;
            inScene = !Engine.BuildingPrefab;
            tr = new RectTransform();
            Attach(tr);
            if (inScene)
            {
                Engine.SceneObjects.Add(this);
            }
        }

        public Transform transform => tr;

        public GameObject gameObject => this;

        public int layer { get; set; }

        public bool activeSelf => active;

        public bool activeInHierarchy => Alive && active && (tr.parentTransform is null || tr.parentTransform.owner.activeInHierarchy);

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (components.Find(r.type.IsInstanceOfType) is null)
                {
                    AddComponent(r.type);
                }
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Cloner.FillSerialized(c);
            Attach(c);
            if (c is MonoBehaviour mb)
            {
                Life.Awake(mb);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        public void SetActive(bool value)
        {
            if (value == active)
            {
                return;
            }
            if (!value)
            {
                List<GameObject> wasActive = Life.ActiveIn(this);
                active = false;
                Life.Deactivated(wasActive);
            }
            else
            {
                active = true;
                Life.Activated(this);
            }
        }

        // The first active object of the loaded scene with that name, or at that a/b path ("/a/b": from a root).
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject g in Engine.SceneObjects.ToArray())
            {
                if (g.activeInHierarchy && g.name == parts[0] && (!name.StartsWith("/") || g.tr.parentTransform is null))
                {
                    Transform hit = Walk(g.tr, parts, 1);
                    if (!(hit is null))
                    {
                        return hit.owner;
                    }
                }
            }
            return null;
        }

        private static Transform Walk(Transform t, string[] parts, int i)
        {
            if (i == parts.Length)
            {
                return t;
            }
            foreach (Transform child in t.children)
            {
                if (child.owner.active && child.name == parts[i] && Walk(child, parts, i + 1) is Transform hit)
                {
                    return hit;
                }
            }
            return null;
        }
    }
}
