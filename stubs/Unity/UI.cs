// Stand-in for the Unity engine (not rebuilt here): UnityEngine.UI Graphic, Image, Button, Toggle.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        private static readonly Material defaultMaterial = new Material("Default UI Material");
        private Material assigned;

        public Color color { get; set; } = Color.white;

        // The assigned material, else the shared default one.
        public Material material
        {
            get => assigned ?? defaultMaterial;
            set => assigned = value;
        }

        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }

        public float fillAmount { get; set; } = 1f;
    }

    public class Button : Behaviour
    {
        public bool interactable { get; set; } = true;

        public UnityEvent onClick { get; set; } = new UnityEvent();
    }

    public class Toggle : Behaviour
    {
        private bool on = true;

        public bool interactable { get; set; } = true;

        public UnityEvent<bool> onValueChanged { get; set; } = new UnityEvent<bool>();

        // Raises onValueChanged when the value changes.
        public bool isOn
        {
            get => on;
            set
            {
                if (on != value)
                {
                    on = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }
}
