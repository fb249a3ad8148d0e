// Small helpers the scene builders use to make objects and set what the inspector would.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builders that create GameObjects and attach components in code, standing in for values an
/// inspector would set.
/// </summary>
public static class Ui
{
    /// <summary>
    /// Builds a RectTransform object unless rect is false. SetParent with false keeps the object's
    /// local values, so a new child sits at its parent's origin.
    /// </summary>
    public static GameObject Node(string name, Transform parent, bool active = true, bool rect = true)
    {
        var go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    public static GameObject Node3D(string name, Transform parent, Vector3 position, bool active = true)
    {
        // Passes rect false, so the object gets a plain Transform. The position is local to the
        // parent, or world when the parent is null.
        var go = Node(name, parent, active, false);
        go.transform.localPosition = position;
        return go;
    }

    /// <summary>
    /// On an active object Unity runs the component's Awake inside AddComponent, so values given
    /// through set are not there yet during Awake.
    /// </summary>
    public static T Add<T>(GameObject go, Action<T> set = null) where T : Component
    {
        var c = go.AddComponent<T>();
        set?.Invoke(c);
        return c;
    }

    /// <summary>
    /// The cast holds because Node builds a RectTransform by default.
    /// </summary>
    public static RectTransform Rect(string name, Transform parent, bool active = true) => (RectTransform)Node(name, parent, active).transform;

    public static Image Image(string name, Transform parent, bool active = true) => Add<Image>(Node(name, parent, active));

    public static Text Text(string name, Transform parent, string text = "", bool active = true) => Add<Text>(Node(name, parent, active), t => t.text = text);

    /// <summary>A button: an Image that takes touches and a Button whose onClick runs the action.</summary>
    public static Button Button(string name, Transform parent, UnityAction onClick, bool active = true)
    {
        var go = Node(name, parent, active);
        go.AddComponent<Image>();
        var b = go.AddComponent<Button>();
        b.onClick.AddListener(onClick);
        return b;
    }

    public static AudioSource Sound(string name, Transform parent) => Add<AudioSource>(Node(name, parent, true, false));
}
