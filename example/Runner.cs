using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Plays the engine's part: starts the game and turns typed commands into input, frames and output.
public static class Runner
{
    public const int DefaultSeed = 1;
    public const int DefaultWidth = 1920;
    public const int DefaultHeight = 1080;

    // Frames between press and release for hold, and between a drag and its end (about 1 s).
    private static readonly int LongFrames = (int)Math.Round(1f / Engine.FrameTime);

    // seed: the random seed; width x height: the window's size in pixels.
    public static void Start(int? seed, int width = DefaultWidth, int height = DefaultHeight)
    {
        // Numbers read and shown the same on every machine.
        CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        Engine.Reset();
        (Engine.ScreenWidth, Engine.ScreenHeight) = (width, height);
        UnityEngine.Random.InitState(seed ?? DefaultSeed);
        Engine.RegisterScene(0, MainMenuScene.Build);
        Engine.RegisterScene(1, GlobalMapScene.Build);
        Engine.RegisterScene(2, BattleScene.Build);
        MainMenuScene.RegisterPrefabs();
        GlobalMapScene.RegisterPrefabs();
        BattleScene.RegisterPrefabs();
        SceneManager.LoadScene(0);
        Settle();
    }

    // Runs one typed command; returns what it printed, the game's output and errors included.
    public static string Execute(string line)
    {
        var (console, errors) = (Console.Out, Console.Error);
        var (captured, reported) = (new StringWriter(), new StringWriter());
        Console.SetOut(captured);
        Console.SetError(reported);
        try
        {
            Run(line, line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
        }
        catch (Exception e)
        {
            Console.Error.WriteLine(e is System.Reflection.TargetInvocationException ? e.InnerException : e);
        }
        finally
        {
            Console.SetOut(console);
            Console.SetError(errors);
        }
        // An exception (the engine reports those thrown in frames) becomes one line, without its stack.
        var lines = reported.ToString().Split('\n').Select(l => l.TrimEnd('\r'))
            .Where(l => l.Length > 0 && !l.TrimStart().StartsWith("at ") && !l.TrimStart().StartsWith("--- "));
        return (captured + string.Concat(lines.Select(l => $"error: {l}\n"))).TrimEnd('\r', '\n');
    }

    private static void Run(string line, string[] words)
    {
        string command = words.FirstOrDefault(), arg1 = words.ElementAtOrDefault(1);
        if (command == null)
        {
            return;
        }
        if (command == "show")
        {
            Active().Select(Describe).Where(s => s != null).ToList().ForEach(Console.WriteLine);
            return;
        }
        if (command == "wait")
        {
            Frames(Math.Max(1, (int)Math.Round(Number(arg1) / Engine.FrameTime)));
            return;
        }
        if (!"click type tap hold drag scroll hover leave".Split(' ').Contains(command))
        {
            Console.WriteLine($"unknown command: {command}");
            return;
        }
        var target = Find(arg1);
        if (target == null || !target.activeInHierarchy)
        {
            Console.WriteLine($"{(target == null ? "no such object" : "not active")}: {arg1}");
            return;
        }
        var point = Engine.ScreenPoint(target.transform);
        var data = new PointerEventData();
        data.position = new Vector2(point.x, point.y);
        var button = target.GetComponent<Button>();
        var toggle = target.GetComponent<Toggle>();
        var field = target.GetComponent<TMP_InputField>();
        bool handled = true;
        switch (command)
        {
            case "click" when button != null:
                handled = button.interactable;
                if (handled)
                {
                    button.onClick.Invoke();
                }
                break;
            case "click" when toggle != null:
                toggle.isOn = !toggle.isOn;
                break;
            case "click":
                // Text line k spans y in (p.y - (k+1)*30, p.y - k*30]: aim at its middle.
                point.y -= (words.Length > 2 ? Number(words[2]) : 0) * 30 + 15;
                data.position = new Vector2(point.x, point.y);
                Engine.SetPointer(point, false);
                handled = Send<IPointerClickHandler>(target, h => h.OnPointerClick(data));
                break;
            case "type" when field != null:
                field.text = Regex.Match(line, @"^\s*\S+\s+\S+ ?(.*)$").Groups[1].Value;
                break;
            case "tap":
            case "hold":
                Engine.SetPointer(point, true);
                Receivers<IPointerDownHandler>().ForEach(h => h.OnPointerDown(data));
                Frames(command == "tap" ? 1 : LongFrames);
                Receivers<IPointerUpHandler>().ForEach(h => h.OnPointerUp(data));
                break;
            case "drag":
                float dx = Number(words.ElementAtOrDefault(2)), dy = Number(words.ElementAtOrDefault(3));
                Send<IBeginDragHandler>(target, h => h.OnBeginDrag(data));
                data.delta = new Vector2(dx, dy);
                data.position = new Vector2(point.x + dx, point.y + dy);
                handled = Send<IDragHandler>(target, h => h.OnDrag(data));
                Frames(handled ? LongFrames : 0);
                Send<IEndDragHandler>(target, h => h.OnEndDrag(data));
                break;
            case "scroll":
                data.scrollDelta = new Vector2(0, Number(words.ElementAtOrDefault(2)));
                handled = Send<IScrollHandler>(target, h => h.OnScroll(data));
                break;
            case "hover":
                Engine.SetPointer(point, false);
                handled = Send<IPointerEnterHandler>(target, h => h.OnPointerEnter(data));
                break;
            case "leave":
                handled = Send<IPointerExitHandler>(target, h => h.OnPointerExit(data));
                break;
            default:
                handled = false;
                break;
        }
        if (!handled)
        {
            Console.WriteLine(button != null && command == "click" ? $"disabled: {arg1}" : $"nothing takes {command} on {arg1}");
            return;
        }
        Settle();
    }

    private static float Number(string text) => float.Parse(text ?? "");

    // Gives the event to each handler of type T on go; false when there is none.
    private static bool Send<T>(GameObject go, Action<T> send)
    {
        var handlers = go.GetComponents<T>();
        Array.ForEach(handlers, send);
        return handlers.Length > 0;
    }

    // The screen's pointer receivers are the handlers on active objects that are not buttons.
    private static List<T> Receivers<T>() => Active().Where(o => o.t.GetComponent<Button>() == null).SelectMany(o => o.t.gameObject.GetComponents<T>()).ToList();

    private static void Frames(int count)
    {
        for (int i = 0; i < count && !Engine.QuitRequested; i++)
        {
            Engine.Frame();
        }
    }

    // One frame; one more when it loaded a scene, so that the new scene's Start has run.
    private static void Settle()
    {
        var first = Engine.Roots.FirstOrDefault();
        Frames(1);
        if (Engine.Roots.Count > 0 && !ReferenceEquals(Engine.Roots[0], first))
        {
            Frames(1);
        }
    }

    // The active objects of the scene with their paths, depth-first in hierarchy order.
    private static IEnumerable<(Transform t, string path)> Active(Transform parent = null, string prefix = "")
    {
        foreach (var t in Children(parent).ToList().Where(c => c.gameObject.activeSelf))
        {
            string path = prefix + Segment(t);
            yield return (t, path);
            foreach (var below in Active(t, path + "/"))
            {
                yield return below;
            }
        }
    }

    // "PATH: text sprite state" when the object shows something, else null; a top object that is not
    // a canvas also gives its world position, and a camera its size and, when not the whole window, its viewport.
    private static string Describe((Transform t, string path) o)
    {
        var go = o.t.gameObject;
        var text = go.GetComponent<TMP_Text>()?.text;
        var image = go.GetComponent<Image>();
        var renderer = go.GetComponent<SpriteRenderer>();
        var button = go.GetComponent<Button>();
        var toggle = go.GetComponent<Toggle>();
        var field = go.GetComponent<TMP_InputField>();
        var camera = go.GetComponent<Camera>();
        var (size, scale) = ((o.t as RectTransform)?.sizeDelta ?? default, o.t.localScale);
        var (at, rect) = (o.t.position, camera?.rect ?? new Rect(0, 0, 1, 1));
        var parts = new[]
        {
            text?.Replace("\r", "").Replace("\n", " | "),
            image == null ? null : Picture(image.sprite, image.color),
            renderer == null ? null : Picture(renderer.sprite, renderer.color),
            image != null && image.fillAmount < 1 ? $"[fill {image.fillAmount:0.##}]" : null,
            image != null && (size.x != 0 || size.y != 0) ? $"[size {size.x:0.##}x{size.y:0.##}]" : null,
            scale.x != 1 || scale.y != 1 ? $"[scale {scale.x:0.##}{(scale.y != scale.x ? $",{scale.y:0.##}" : "")}]" : null,
            button != null && !button.interactable ? "[disabled]" : null,
            toggle == null ? null : toggle.isOn ? "[on]" : "[off]",
            field == null ? null : $"[input: {field.text}]",
            o.t.parent == null && go.GetComponent<Canvas>() == null ? $"[at {Figure(at.x)},{Figure(at.y)}]" : null,
            camera == null ? null : $"[size {Figure(camera.orthographicSize)}]",
            rect.x != 0 || rect.y != 0 || rect.width != 1 || rect.height != 1
                ? $"[rect {Figure(rect.x)},{Figure(rect.y)},{Figure(rect.width)},{Figure(rect.height)}]" : null,
        }.Where(p => !string.IsNullOrEmpty(p)).ToList();
        return parts.Count > 0 ? o.path + ": " + string.Join(" ", parts) : null;
    }

    // Two decimals at most, and 0 for what rounds to it from below.
    private static string Figure(float value) => value.ToString("0.##") is var text && text == "-0" ? "0" : text;

    // A sprite's name, then its colour as #RRGGBBAA when not plain white; nothing when transparent.
    private static string Picture(Sprite sprite, Color c)
    {
        bool white = c.r >= 1 && c.g >= 1 && c.b >= 1 && c.a >= 1;
        var hex = string.Concat(new[] { c.r, c.g, c.b, c.a }.Select(v => $"{(int)Math.Round(v * 255):X2}"));
        return c.a <= 0 ? null : (sprite?.name + (white ? "" : " #" + hex)).Trim();
    }

    // Name among its siblings (or the scene's roots), or Name#k for the k-th of that name.
    private static string Segment(Transform t)
    {
        int k = 1 + Children(t.parent).TakeWhile(s => !ReferenceEquals(s, t)).Count(s => s.name == t.name);
        return k == 1 ? t.name : $"{t.name}#{k}";
    }

    private static IEnumerable<Transform> Children(Transform parent) => parent == null
        ? Engine.Roots.Select(r => r.transform).ToList()
        : Enumerable.Range(0, parent.childCount).Select(i => parent.GetChild(i));

    // Follows a typed path from the scene's roots (inactive objects included); null when not there.
    private static GameObject Find(string path)
    {
        Transform current = null;
        foreach (var segment in (path ?? "").Split('/'))
        {
            var m = Regex.Match(segment, @"^(.+)#(\d+)$");
            string name = m.Success ? m.Groups[1].Value : segment;
            int skip = m.Success ? int.Parse(m.Groups[2].Value) - 1 : 0;
            current = Children(current).Where(s => s.name == name).Skip(skip).FirstOrDefault();
            if (current == null)
            {
                return null;
            }
        }
        return current.gameObject;
    }
}
