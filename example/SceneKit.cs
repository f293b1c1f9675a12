using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// Small helpers the scene builders share (use with `using static SceneKit;`).
public static class SceneKit
{
    // A child of parent (or a root when parent is null) at localPosition x, y.
    public static GameObject Make(Transform parent, string name, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    // A child with component T, which is returned.
    public static T Add<T>(Transform parent, string name, float x = 0, float y = 0) where T : Component
    {
        return Make(parent, name, x, y).AddComponent<T>();
    }

    // A root object with a screen-space overlay Canvas.
    public static GameObject Canvas(string name)
    {
        var go = Make(null, name);
        go.AddComponent<Canvas>();
        return go;
    }

    // A child with TextMeshProUGUI holding text.
    public static TextMeshProUGUI Text(Transform parent, string name, string text = "", float x = 0, float y = 0)
    {
        var t = Add<TextMeshProUGUI>(parent, name, x, y);
        t.text = text;
        return t;
    }

    // A child with Image and Button, a child "Text" label, and onClick wired when given.
    public static Button Button(Transform parent, string name, string label, UnityAction onClick = null, float x = 0, float y = 0)
    {
        var go = Make(parent, name, x, y);
        go.AddComponent<Image>();
        var button = go.AddComponent<Button>();
        Text(go.transform, "Text", label);
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        return button;
    }
}
