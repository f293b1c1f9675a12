// Stand-in for the Unity engine (not rebuilt here): MonoBehaviour, its lifecycle (Awake, Start, Update, OnDisable) and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Empty in this stub: there is no enabled flag, so a behaviour follows only its GameObject's
    /// active state, unlike Unity's Behaviour, which can be switched off on its own through
    /// enabled.
    /// </summary>
    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        // Runs the routine to its first yield at once; the engine resumes it each frame after Update.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine is null)
            {
                throw new ArgumentNullException(nameof(routine));
            }
            if (!gameObject.activeInHierarchy)
            {
                Console.Error.WriteLine($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            Engine.Coroutines.Add(c);
            Life.Step(c);
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (!(routine is null) && ReferenceEquals(routine.owner, this))
            {
                routine.Finish();
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Engine.Coroutines.FindAll(c => ReferenceEquals(c.owner, this) && ReferenceEquals(c.routine, routine)).ForEach(c => c.Finish());
        }

        public void StopAllCoroutines() => Life.StopAll(this);
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool finished;
        internal object waitFor;
        internal int yieldFrame;
        internal double until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }

        internal void Finish()
        {
            finished = true;
            Engine.Coroutines.Remove(this);
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitWhile
    {
        internal readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate) => this.predicate = predicate;
    }

    // The engine's side of the lifecycle: callbacks found by reflection (cached per type) and the coroutine stepper.
    internal static class Life
    {
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void Call(MonoBehaviour mb, string name)
        {
            Type type = mb.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; m is null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                        null, Type.EmptyTypes, null);
                }
                methods[(type, name)] = m;
            }
            if (m is null)
            {
                return;
            }
            try
            {
                if (m.Invoke(mb, null) is IEnumerator routine)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Engine.Report(e.InnerException);
            }
        }

        internal static MonoBehaviour[] Behaviours(GameObject g) => g.components.OfType<MonoBehaviour>().ToArray();

        // Awake once, when the behaviour's object is active in the loaded scene (not while a scene is being built).
        internal static void Awake(MonoBehaviour mb)
        {
            if (!mb.awoken && !Engine.Deferring && mb.Alive && mb.gameObject.inScene && mb.gameObject.activeInHierarchy)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
        }

        /// <summary>
        /// Only Awake is called for the newly active objects here; Unity also calls OnEnable on
        /// each of their behaviours when they become active.
        /// </summary>
        internal static void Activated(GameObject root)
        {
            foreach (GameObject g in ActiveIn(root))
            {
                Array.ForEach(Behaviours(g), Awake);
            }
        }

        // The objects of the subtree that are active in the hierarchy, depth first.
        internal static List<GameObject> ActiveIn(GameObject root)
        {
            var found = new List<GameObject>();
            void Visit(Transform t)
            {
                if (t.owner.activeInHierarchy)
                {
                    found.Add(t.owner);
                    t.children.ForEach(Visit);
                }
            }
            Visit(root.transform);
            return found;
        }

        // Objects that stopped being active: their coroutines stop and awoken behaviours get OnDisable.
        internal static void Deactivated(List<GameObject> objects)
        {
            foreach (GameObject g in objects)
            {
                Array.ForEach(Behaviours(g), Disable);
            }
        }

        internal static void Disable(MonoBehaviour mb)
        {
            StopAll(mb);
            if (mb.awoken)
            {
                Call(mb, "OnDisable");
            }
        }

        internal static void StopAll(MonoBehaviour mb) => Engine.Coroutines.FindAll(c => ReferenceEquals(c.owner, mb)).ForEach(c => c.Finish());

        // Runs the coroutine until its next yield (a yielded IEnumerator runs nested) or its end.
        internal static void Step(Coroutine c)
        {
            try
            {
                while (!c.finished)
                {
                    IEnumerator top = c.stack.Peek();
                    if (!top.MoveNext())
                    {
                        c.stack.Pop();
                        if (c.stack.Count == 0)
                        {
                            c.Finish();
                        }
                        continue;
                    }
                    if (c.finished)
                    {
                        return;
                    }
                    if (top.Current is IEnumerator nested)
                    {
                        c.stack.Push(nested);
                        continue;
                    }
                    c.waitFor = top.Current;
                    c.yieldFrame = Engine.FrameCount;
                    if (c.waitFor is WaitForSeconds w)
                    {
                        c.until = Engine.Now + w.seconds;
                    }
                    return;
                }
            }
            catch (Exception e)
            {
                Engine.Report(e);
                c.Finish();
            }
        }

        // Once per frame, after Update: resumes every coroutine whose wait is over (never in the frame it yielded).
        internal static void ResumeCoroutines()
        {
            foreach (Coroutine c in Engine.Coroutines.ToArray())
            {
                if (c.finished || c.yieldFrame >= Engine.FrameCount)
                {
                    continue;
                }
                if (!c.owner.Alive || !c.owner.gameObject.activeInHierarchy)
                {
                    c.Finish();
                    continue;
                }
                bool ready;
                try
                {
                    ready = c.waitFor switch
                    {
                        WaitForSeconds _ => Engine.Now >= c.until - 1e-6,
                        WaitWhile w => !w.predicate(),
                        Coroutine other => other.finished,
                        _ => true,
                    };
                }
                catch (Exception e)
                {
                    Engine.Report(e);
                    c.Finish();
                    continue;
                }
                if (ready)
                {
                    Step(c);
                }
            }
        }
    }
}
