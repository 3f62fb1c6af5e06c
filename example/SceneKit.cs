using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the scene builders make objects with: named objects and UI parts under a parent, buttons
/// wired as in the editor, blank placeholder art, and prefabs (assets outside the scene).
/// </summary>
public static class SceneKit
{
    public static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        return Obj(name, parent, active).AddComponent<T>();
    }

    public static GameObject Ui(string name, Transform parent, bool active = true)
    {
        GameObject go = Obj(name, parent, active);
        go.AddComponent<RectTransform>();
        return go;
    }

    public static Text Label(string name, Transform parent, string text = "", bool active = true)
    {
        Text t = Ui(name, parent, active).AddComponent<Text>();
        t.text = text;
        return t;
    }

    public static Image Picture(string name, Transform parent, bool active = true)
    {
        Image i = Ui(name, parent, active).AddComponent<Image>();
        i.sprite = Sprite(name);
        return i;
    }

    /// <summary>A button whose click calls target's method by name, as a listener wired in the editor.</summary>
    public static Button Button(string name, Transform parent, Component target = null, string method = null, params object[] args)
    {
        GameObject go = Ui(name, parent);
        go.AddComponent<Image>().sprite = Sprite(name);
        Button b = go.AddComponent<Button>();
        if (target != null) b.onClick.AddPersistentListener(target, method, args);
        return b;
    }

    /// <summary>Adds one more editor-wired call to a button.</summary>
    public static Button Also(this Button b, Component target, string method, params object[] args)
    {
        b.onClick.AddPersistentListener(target, method, args);
        return b;
    }

    /// <summary>Adds a call that shows or hides an object, as SetActive wired in the editor.</summary>
    public static Button Shows(this Button b, GameObject target, bool show = true)
    {
        b.onClick.AddPersistentListener(target, "SetActive", show);
        return b;
    }

    public static Sprite Sprite(string name)
    {
        Sprite s = UnityEngine.Sprite.Create(Texture(name), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }

    public static Texture2D Texture(string name)
    {
        return new Texture2D(2, 2) { name = name };
    }

    public static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    public static Material Material(string name)
    {
        return new Material { name = name, mainTexture = Texture(name) };
    }

    public static T[] Many<T>(int count, Func<int, T> make)
    {
        var items = new T[count];
        for (int i = 0; i < count; i++) items[i] = make(i);
        return items;
    }

    public static GameObject Prefab(string name, Action<GameObject> build = null)
    {
        return EngineHost.MakePrefab(name, build);
    }
}
