// Stand-in for the Unity engine (not rebuilt here): Engine, the hooks by which example/ plays the engine's part (scenes, prefabs, frames, pointer).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Plays the engine's part by hand: scenes and prefabs are registered as builder callbacks,
    /// SetPointer queues input for the next frame, and each Frame call loads any pending scene,
    /// starts and updates the running behaviours, resumes coroutines and flushes scheduled
    /// destroys. Reset clears all this shared static state, and Frame may not be called from inside
    /// a frame.
    /// </summary>
    public static class Engine
    {
        /// <summary>
        /// Each frame counts as a fixed 0.05 seconds (Now is FrameCount × FrameTime), unlike Unity,
        /// where frame time follows real time.
        /// </summary>
        public const float FrameTime = 0.05f;
        public const float LineHeight = 30f;

        internal static readonly List<GameObject> SceneObjects = new List<GameObject>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly Dictionary<string, Object> Loaded = new Dictionary<string, Object>();
        private static readonly List<Object> doomed = new List<Object>();
        private static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        private static int? pendingScene;
        private static bool inFrame;
        private static bool downNext;
        internal static bool Deferring;
        internal static bool BuildingPrefab;
        internal static bool MouseDown;
        internal static int Serial;
        internal static int FrameCount;
        internal static Vector3 MousePosition;
        internal static System.Random Rng = new System.Random();

        // Root objects of the loaded scene, in creation order.
        public static IReadOnlyList<GameObject> Roots => SceneObjects.FindAll(g => g.transform.parentTransform is null);

        public static bool QuitRequested { get; internal set; }

        // The window's size in pixels, which Screen.width and Screen.height return.
        public static int ScreenWidth { get; set; } = 1920;

        public static int ScreenHeight { get; set; } = 1080;

        internal static double Now => FrameCount * (double)FrameTime;

        public static void Reset()
        {
            foreach (GameObject g in SceneObjects.Concat(prefabs.Values))
            {
                g.destroyed = true;
            }
            SceneObjects.Clear();
            Coroutines.Clear();
            Loaded.Clear();
            doomed.Clear();
            scenes.Clear();
            prefabs.Clear();
            pendingScene = null;
            inFrame = downNext = Deferring = BuildingPrefab = MouseDown = false;
            Serial = FrameCount = 0;
            MousePosition = Vector3.zero;
            QuitRequested = false;
            Rng = new System.Random();
        }

        public static void RegisterScene(int index, Action build) => scenes[index] = build;

        // The root (named after the last path segment) and whatever build adds stay outside the scene; no lifecycle runs on them.
        public static void RegisterPrefab(string path, Action<GameObject> build)
        {
            bool outer = BuildingPrefab;
            BuildingPrefab = true;
            try
            {
                var root = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
                build(root);
                prefabs[path] = root;
            }
            finally
            {
                BuildingPrefab = outer;
            }
        }

        // One frame: pending scene load, Start, Update, coroutines, end-of-frame destroys, scene load asked for during the frame.
        public static void Frame()
        {
            if (inFrame)
            {
                throw new InvalidOperationException("Engine.Frame called inside a frame.");
            }
            inFrame = true;
            try
            {
                FrameCount++;
                MouseDown = downNext;
                downNext = false;
                LoadPendingScene();
                MonoBehaviour[] behaviours = SceneObjects.SelectMany(Life.Behaviours).ToArray();
                foreach (MonoBehaviour mb in behaviours)
                {
                    if (!mb.started && Runs(mb))
                    {
                        mb.started = true;
                        Life.Call(mb, "Start");
                    }
                }
                // Only Start and Update are called by name here; Unity also calls FixedUpdate and
                // LateUpdate each frame, which this loop never does.
                foreach (MonoBehaviour mb in behaviours)
                {
                    if (mb.started && Runs(mb))
                    {
                        Life.Call(mb, "Update");
                    }
                }
                Life.ResumeCoroutines();
                FlushDestroys();
                LoadPendingScene();
            }
            finally
            {
                inFrame = false;
                MouseDown = false;
            }
        }

        // Input.mousePosition = screenPoint; GetMouseButtonDown(0) == down during the next frame only.
        public static void SetPointer(Vector3 screenPoint, bool down)
        {
            MousePosition = screenPoint;
            downNext = down;
        }

        // Under a Canvas (overlay) the position itself; else where Camera.main shows the position.
        public static Vector3 ScreenPoint(Transform t)
        {
            for (Transform p = t; !(p is null); p = p.parentTransform)
            {
                if (!(p.GetComponent<Canvas>() is null))
                {
                    return t.position;
                }
            }
            Camera camera = Camera.main;
            return camera is null ? t.position : camera.WorldToScreenPoint(t.position);
        }

        private static bool Runs(MonoBehaviour mb) => mb.awoken && mb.Alive && mb.gameObject.activeInHierarchy;

        internal static GameObject Prefab(string path) => prefabs.TryGetValue(path, out GameObject p) ? p : null;

        internal static void LoadScene(int index)
        {
            if (!scenes.ContainsKey(index))
            {
                throw new ArgumentException($"Scene with build index {index} is not registered.");
            }
            pendingScene = index;
        }

        // The old scene's objects go, builder i runs with Awake deferred, then Awake runs in creation order.
        private static void LoadPendingScene()
        {
            if (pendingScene is int index)
            {
                pendingScene = null;
                foreach (GameObject g in Roots)
                {
                    DestroyNow(g);
                }
                SceneObjects.RemoveAll(g => g.destroyed);
                Deferring = true;
                try
                {
                    scenes[index]();
                }
                finally
                {
                    Deferring = false;
                }
                foreach (GameObject g in SceneObjects.ToArray())
                {
                    Array.ForEach(Life.Behaviours(g), Life.Awake);
                }
            }
        }

        internal static void ScheduleDestroy(Object obj)
        {
            if (!doomed.Contains(obj))
            {
                doomed.Add(obj);
            }
        }

        private static void FlushDestroys()
        {
            while (doomed.Count > 0)
            {
                Object[] batch = doomed.ToArray();
                doomed.Clear();
                foreach (Object obj in batch)
                {
                    DestroyNow(obj);
                }
            }
            SceneObjects.RemoveAll(g => g.destroyed);
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                Life.Deactivated(Life.ActiveIn(go));
                go.transform.parentTransform?.children.Remove(go.transform);
                go.transform.parentTransform = null;
                MarkDestroyed(go.transform);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.gameObject.activeInHierarchy)
                    {
                        Life.Disable(mb);
                    }
                    Life.StopAll(mb);
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else if (!(obj is Transform))
            {
                obj.destroyed = true;
            }
        }

        private static void MarkDestroyed(Transform t)
        {
            t.owner.destroyed = true;
            t.owner.components.ForEach(c => c.destroyed = true);
            Array.ForEach(Life.Behaviours(t.owner), Life.StopAll);
            t.children.ForEach(MarkDestroyed);
        }

        internal static void Report(Exception e) => Console.Error.WriteLine(e);
    }
}
