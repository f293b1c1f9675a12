// Stand-in for the Unity engine (not rebuilt here): Time, Random, Debug, Application, Input and the script attributes.
using System;

namespace UnityEngine
{
    public static class Time
    {
        // The fixed frame step.
        public static float deltaTime => Engine.FrameTime;

        // The sum of the frame steps so far.
        public static float time => (float)Engine.Now;
    }

    public static class Random
    {
        public static void InitState(int seed) => Engine.Rng = new System.Random(seed);

        // min inclusive, max exclusive (min when max <= min).
        public static int Range(int minInclusive, int maxExclusive)
            => maxExclusive > minInclusive ? Engine.Rng.Next(minInclusive, maxExclusive) : minInclusive;

        // Both ends inclusive.
        public static float Range(float minInclusive, float maxInclusive)
            => minInclusive + (float)(Engine.Rng.Next(0, int.MaxValue) / (double)(int.MaxValue - 1)) * (maxInclusive - minInclusive);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static void Quit() => Engine.QuitRequested = true;
    }

    public static class Input
    {
        public static Vector3 mousePosition => Engine.MousePosition;

        public static bool GetMouseButtonDown(int button) => button == 0 && Engine.MouseDown;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type type;

        public RequireComponent(Type requiredComponent) => type = requiredComponent;
    }
}
