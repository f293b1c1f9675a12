// Stand-in for the Unity engine (not rebuilt here): Sprite, SpriteRenderer, Material, Shader, Gradient, Canvas, CanvasGroup.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;

        public bool flipX { get; set; }
    }

    public class Material : Object
    {
        private readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();
        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();

        internal Material(string name) => this.name = name;

        // A copy of source with its properties.
        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<int, Color>(source.colors);
            floats = new Dictionary<int, float>(source.floats);
        }

        public void SetColor(int nameID, Color value) => colors[nameID] = value;

        public void SetFloat(int nameID, float value) => floats[nameID] = value;
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        // A stable id per property name.
        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id))
            {
                id = ids.Count + 1;
                ids[name] = id;
            }
            return id;
        }
    }

    [System.Serializable]
    public class Gradient
    {
        // The colours at time 0 and 1; a new gradient is white throughout.
        private Color from = Color.white;
        private Color to = Color.white;

        public Color Evaluate(float time)
        {
            float t = Mathf.Clamp01(time);
            return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
        }
    }

    // Marks a screen-space overlay canvas root: positions below it are screen pixels.
    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }
}
