using UnityEngine;

internal class CreditsEntry : MonoBehaviour
{
	[HideInInspector]
	public float TextHeight;

	public UILabel Top;
	public UILabel Bottom;
	public static float InterLine = 10;

	public void RecalcSize()
	{
		Vector2 toH = Top.font.CalculatePrintedSize(Top.text, false, UIFont.SymbolStyle.None);
		toH *= Top.transform.localScale.y;
		TextHeight = toH.y;

		if (Bottom != null)
		{
			Vector2 tmp = Bottom.font.CalculatePrintedSize(Bottom.text, false, UIFont.SymbolStyle.None);
			tmp *= Bottom.transform.localScale.y;
			Bottom.transform.localPosition = new Vector3(0, -(toH.y + InterLine), 0);
			TextHeight += tmp.y + InterLine;
		}
	}
}
