// The Credits scene: the credits text set up as entries that scroll up; the main menu comes back once the end has left the view.
using UnityEngine;
using static SceneKit;

public static class CreditsScene
{
    public static void Build()
    {
        Camera cam;
        UIRoot root = Root(out cam);
        UIFont font = Make<UIFont>("Font", root.transform);

        // The entry prefab: a template outside the scene (its holder stays inactive); clones come out active
        GameObject prefabs = Make("Prefabs");
        GameObject entry = Make("Entry", prefabs.transform);
        CreditsEntry ce = entry.AddComponent<CreditsEntry>();
        ce.Top = Line("Top", entry.transform, font, 48f);
        ce.Bottom = Line("Bottom", entry.transform, font, 36f);

        GameObject scroller = Make("Scroller", root.transform);
        scroller.AddComponent<CreditsScroller>().Speed = 200f;
        CreditsSetup setup = scroller.AddComponent<CreditsSetup>();
        setup.CreditsText = Text("Credits");
        setup.PrefabEntry = entry;
        setup.EntriesDistance = 60f;
        setup.EndCube = Make("End", root.transform);
        setup.EndCube.AddComponent<CreditsEnd>().WaitAfter = 1f;

        Activate(root.gameObject);
    }

    static UILabel Line(string name, Transform parent, UIFont font, float size)
    {
        UILabel l = Label(name, parent);
        l.font = font;
        l.transform.localScale = new Vector3(size, size, 1f);
        return l;
    }
}
