// Stand-in for the NGUI UI library's widgets: UIWidget, UISprite, UIFilledSprite, UILabel and UIFont. They keep their
// state only; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot
    {
        Top,
        Center,
        Bottom
    }

    public Color color = Color.white;
    public Pivot pivot = Pivot.Center;
}

public class UISprite : UIWidget
{
    public string spriteName = "";
}

public class UIFilledSprite : UISprite
{
    public float fillAmount = 1f;
}

public class UILabel : UIWidget
{
    public string text = "";
    public UIFont font;
    public int lineWidth;
    public Color effectColor = Color.black;
}

public class UIFont : MonoBehaviour
{
    public enum SymbolStyle
    {
        None
    }

    /// <summary>Width of one character, in line heights.</summary>
    const float CharWidth = 0.5f;

    /// <summary>Size in line heights: longest line times the character width, by the number of lines.</summary>
    public Vector2 CalculatePrintedSize(string text, bool encoding, SymbolStyle symbolStyle)
    {
        string[] lines = (text ?? "").Split('\n');
        int longest = 0;
        foreach (string line in lines) longest = Mathf.Max(longest, line.Length);
        return new Vector2(longest * CharWidth, lines.Length);
    }
}
