// Small helpers that build a scene's objects in code, as the engine would load them from a scene file.
using UnityEngine;

static class SceneKit
{
    /// <summary>A new object at local x, y under parent; a root (no parent) starts inactive: wire it, then Activate it.</summary>
    public static GameObject Make(string name, Transform parent = null, float x = 0f, float y = 0f)
    {
        GameObject go = new GameObject(name);
        if (parent == null)
        {
            go.SetActive(false);
        }
        else
        {
            go.transform.parent = parent;
        }
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }

    /// <summary>A new object under parent holding a component of type T; returns the component.</summary>
    public static T Make<T>(string name, Transform parent, float x = 0f, float y = 0f) where T : Component
    {
        return Make(name, parent, x, y).AddComponent<T>();
    }

    /// <summary>Wakes the roots in order, as a scene load does once every object and reference is in place.</summary>
    public static void Activate(params GameObject[] roots)
    {
        foreach (GameObject root in roots)
        {
            root.SetActive(true);
        }
    }

    /// <summary>A sprite; missing art is a blank placeholder named after the object.</summary>
    public static UISprite Sprite(string name, Transform parent, float x = 0f, float y = 0f)
    {
        UISprite s = Make<UISprite>(name, parent, x, y);
        s.spriteName = name;
        return s;
    }

    public static UILabel Label(string name, Transform parent, string text = "", float x = 0f, float y = 0f)
    {
        UILabel l = Make<UILabel>(name, parent, x, y);
        l.text = text;
        return l;
    }

    /// <summary>A sprite a finger can reach: it has a box collider of w × h pixels.</summary>
    public static GameObject Widget(string name, Transform parent, float x = 0f, float y = 0f, float w = 200f, float h = 100f)
    {
        GameObject go = Sprite(name, parent, x, y).gameObject;
        go.AddComponent<BoxCollider>().size = new Vector3(w, h, 1f);
        return go;
    }

    /// <summary>A button: widget, button colour, click sound and a GameButtonSender of command to target (null: the GUI state).</summary>
    public static GameButtonSender Button(string name, Transform parent, string command, float x = 0f, float y = 0f, GameObject target = null)
    {
        GameObject go = Widget(name, parent, x, y);
        go.AddComponent<UIButtonColor>();
        go.AddComponent<ButtonSound>();
        GameButtonSender b = go.AddComponent<GameButtonSender>();
        b.Command = command;
        b.Target = target;
        return b;
    }

    /// <summary>Buttons (name, command) in a row from the left.</summary>
    public static GameButtonSender[] Row(Transform parent, float y, params (string name, string command)[] buttons)
    {
        GameButtonSender[] row = new GameButtonSender[buttons.Length];
        for (int i = 0; i < buttons.Length; i++)
        {
            row[i] = Button(buttons[i].name, parent, buttons[i].command, -800f + 250f * i, y);
        }
        return row;
    }

    /// <summary>An inactive panel with its PanelTop: top bar, back target, description shown, tutorial screen.</summary>
    public static UIPanel Panel(string name, Transform parent, GameObject top = null, UIPanel back = null, bool description = false, int tutorial = -1)
    {
        UIPanel panel = Make<UIPanel>(name, parent);
        PanelTop p = panel.gameObject.AddComponent<PanelTop>();
        p.PanelTopRef = top;
        p.Back = back;
        p.ShowDesciption = description;
        p.TutorialIndex = tutorial;
        panel.gameObject.SetActive(false);
        return panel;
    }

    public static TextAsset Text(string path)
    {
        return (TextAsset)Resources.Load(path, typeof(TextAsset));
    }

    /// <summary>An inactive UI root with an orthographic camera taking touches: a world unit is a screen pixel, (0,0) the screen's centre.</summary>
    public static UIRoot Root(out Camera cam)
    {
        UIRoot root = Make("UI Root").AddComponent<UIRoot>();
        cam = Make<Camera>("Camera", root.transform);
        cam.transform.localPosition = new Vector3(0f, 0f, -1000f);
        cam.orthographicSize = Screen.height / 2f;
        cam.gameObject.AddComponent<UICamera>();
        return root;
    }
}
