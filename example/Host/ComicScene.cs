// The Comic scene: the comic book with its intro and outro pages and a close button.
using UnityEngine;
using static SceneKit;

public static class ComicScene
{
    public static void Build()
    {
        Camera cam;
        UIRoot root = Root(out cam);
        ComicBook book = Make<ComicBook>("ComicBook", root.transform);
        book.IntroRef = Make<UIPanel>("Panel ComicIntro", book.transform).gameObject;
        book.OutroRef = Make<UIPanel>("Panel ComicOutro", book.transform).gameObject;
        Button("UiButton ComicClose", root.transform, "Close", 800f, 450f, book.gameObject).CommandHwBack = "Close";
        Activate(root.gameObject);
    }
}
