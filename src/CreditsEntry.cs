/*
 * Measures one credits entry. The height is the scaled top label height, plus the bottom label
 * height and the InterLine gap when a bottom label exists. It also places the bottom label
 * directly below the top one.
 */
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
		Vector2 topSize = Top.font.CalculatePrintedSize(Top.text, false, UIFont.SymbolStyle.None);
		topSize *= Top.transform.localScale.y;
		TextHeight = topSize.y;

		if (Bottom != null)
		{
			Vector2 bottomSize = Bottom.font.CalculatePrintedSize(Bottom.text, false, UIFont.SymbolStyle.None);
			bottomSize *= Bottom.transform.localScale.y;
			Bottom.transform.localPosition = new Vector3(0, -(topSize.y + InterLine), 0);
			TextHeight += bottomSize.y + InterLine;
		}
	}
}
