/*
 * Returns a copy of a colour with only its alpha replaced.
 */
using UnityEngine;

public static class ColorExtensions
{
	public static Color ChangeA(this Color col, float a)
	{
		return new Color(col.r, col.g, col.b, a);
	}
}
