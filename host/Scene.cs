// The host's part of the engine: builds the scenes in code, as Unity would load them (objects
// created, fields set, then activated), and keeps each screen button's wiring (its onClick).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>Command name to the buttons that answer it, each with what its press does.</summary>
    public static Dictionary<string, List<KeyValuePair<Button, Action>>> Buttons = new Dictionary<string, List<KeyValuePair<Button, Action>>>();
    /// <summary>The screens and panels that `look` names when they are shown.</summary>
    public static List<GameObject> Screens = new List<GameObject>();
    /// <summary>The screens that cover the game: while one is shown, only the buttons on it answer.</summary>
    public static List<GameObject> Covers = new List<GameObject>();

    public static void Load(string name)
    {
        Buttons.Clear();
        Screens.Clear();
        Covers.Clear();
        if (name == "Menu") MenuScene.Build();
        else if (name == "Game") GameScene.Build();
        else throw new ArgumentException("no scene " + name);
    }

    public static GameObject Go(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent);
        if (!active) go.SetActive(false);
        return go;
    }

    public static GameObject Screen(string name, Transform parent, bool active = false)
    {
        var go = Go(name, parent, active);
        Screens.Add(go);
        return go;
    }

    public static RectTransform Rect(string name, Transform parent)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent);
        return (RectTransform)go.transform;
    }

    public static Text Label(string name, Transform parent, string text = "")
    {
        var t = Go(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    public static Button Button(string command, string name, Transform parent, Action press)
    {
        var b = Go(name, parent).AddComponent<Button>();
        Wire(command, b, press);
        return b;
    }

    public static void Wire(string command, Button b, Action press)
    {
        if (!Buttons.ContainsKey(command)) Buttons[command] = new List<KeyValuePair<Button, Action>>();
        Buttons[command].Add(new KeyValuePair<Button, Action>(b, press));
    }

    public static Sprite Sprite(string name)
    {
        return new Sprite { name = name };
    }

    public static bool Pressable(Button b)
    {
        return b.gameObject.activeInHierarchy && b.enabled && b.interactable;
    }

    static bool On(Transform t, GameObject screen)
    {
        for (; t != null; t = t.parent)
            if (t == screen.transform) return true;
        return false;
    }

    /// <summary>Presses the first button of the command that is on screen; false if none is.</summary>
    public static bool Press(string command)
    {
        List<KeyValuePair<Button, Action>> list;
        if (!Buttons.TryGetValue(command, out list)) return false;
        var shown = Covers.FindAll(c => c.activeInHierarchy);
        foreach (var p in list)
            if (Pressable(p.Key) && (shown.Count == 0 || shown.Exists(c => On(p.Key.transform, c)))) { p.Value(); return true; }
        return false;
    }
}
