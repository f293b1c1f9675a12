// Stand-in for the Unity engine (not rebuilt here): Object (name, Destroy, Instantiate, Unity's null equality) and the cloner behind Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Instantiate here copies only GameObjects and Components and throws NotSupportedException for
    /// any other Object, unlike Unity, which also clones assets such as ScriptableObjects and
    /// Materials.
    /// </summary>
    public class Object
    {
        private string objectName = "";
        internal bool destroyed;

        public string name
        {
            get => GetName();
            set => SetName(value);
        }

        internal virtual string GetName() => objectName;

        internal virtual void SetName(string value) => objectName = value;

        // False once destroyed: such an object equals null, as in Unity.
        internal virtual bool Alive => !destroyed;

        public static void Destroy(Object obj)
        {
            if (!(obj is null))
            {
                Engine.ScheduleDestroy(obj);
            }
        }

        public static T Instantiate<T>(T original) where T : Object => Cloner.Instantiate(original, null, true);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Cloner.Instantiate(original, parent, false);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
            => Cloner.Instantiate(original, parent, worldPositionStays);

        public static bool operator ==(Object a, Object b) => Same(a, b);

        public static bool operator !=(Object a, Object b) => !Same(a, b);

        public static implicit operator bool(Object obj) => !Same(obj, null);

        public override bool Equals(object other) => other is Object o ? Same(this, o) : other is null && !Alive;

        public override int GetHashCode() => base.GetHashCode();

        private static bool Same(Object a, Object b)
        {
            if (a is null)
            {
                return b is null || !b.Alive;
            }
            if (b is null)
            {
                return !a.Alive;
            }
            return ReferenceEquals(a, b);
        }
    }

    // Instantiate: copies a GameObject hierarchy with its components and their serialized fields.
    internal static class Cloner
    {
        internal static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            if (original is null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source is null)
            {
                throw new NotSupportedException("Only GameObjects and Components can be instantiated here.");
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(source, map);
            root.name = source.name + "(Clone)";
            Transform rt = root.transform;
            if (!(parent is null))
            {
                rt.parentTransform = parent;
                parent.children.Add(rt);
            }
            if (parent is null || worldPositionStays)
            {
                rt.position = source.transform.position;
            }
            foreach (var pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, (Component)pair.Value, map);
                }
            }
            Life.Activated(root);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(src.name) { layer = src.layer };
            copy.active = src.activeSelf;
            map[src] = copy;
            var from = (RectTransform)src.transform;
            var to = (RectTransform)copy.transform;
            map[from] = to;
            to.localPosition = from.localPosition;
            to.localScale = from.localScale;
            to.rotation = from.rotation;
            to.sizeDelta = from.sizeDelta;
            foreach (Component c in src.components)
            {
                if (!(c is Transform))
                {
                    var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.Attach(clone);
                    map[c] = clone;
                }
            }
            foreach (Transform child in from.children)
            {
                Transform ct = CloneTree(child.gameObject, map).transform;
                ct.parentTransform = to;
                to.children.Add(ct);
            }
            return copy;
        }

        // Public and [SerializeField] fields of game scripts, all fields of engine components,
        // as far as Unity would serialize them; references inside the copied hierarchy are remapped.
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !Serialized(f.FieldType))
                    {
                        continue;
                    }
                    if (engine || f.IsPublic || f.IsDefined(typeof(SerializeField)))
                    {
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
                    }
                }
            }
        }

        // As Unity's serializer does, a serialized field of a [Serializable] class type (e.g. Gradient) is never null.
        internal static void FillSerialized(Component c)
        {
            for (Type t = c.GetType(); t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && ft.IsClass && ft != typeof(string)
                        && !ft.IsArray && !typeof(Object).IsAssignableFrom(ft) && Serialized(ft) && f.GetValue(c) is null
                        && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        f.SetValue(c, Activator.CreateInstance(ft));
                    }
                }
            }
        }

        private static bool Serialized(Type t)
        {
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return Serialized(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serialized(t.GetGenericArguments()[0]);
            }
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType
                && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Array array:
                    var a = (Array)array.Clone();
                    for (int i = 0; i < a.Length; i++)
                    {
                        a.SetValue(CopyValue(a.GetValue(i), map), i);
                    }
                    return a;
                case IList list when value.GetType().IsGenericType:
                    var l = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        l.Add(CopyValue(item, map));
                    }
                    return l;
                // A [Serializable] class instance is returned as the same reference, so original
                // and copy share it, unlike Unity's Instantiate, which gives the copy its own
                // instance of each serialized class value.
                default:
                    return value;
            }
        }
    }
}
