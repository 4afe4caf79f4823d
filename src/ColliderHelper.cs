/*
 * Sets a box collider's size and centre from native-pixel values scaled by NativePx, with the full
 * scene depth.
 */
using UnityEngine;

static class ColliderHelper
{
	public static void SetCollider(ref BoxCollider collider, float offsetX, float offsetY, float sizeX, float sizeY)
	{
		collider.size = new Vector3(sizeX * ScreenHelper.NativePx, sizeY * ScreenHelper.NativePx, ScreenHelper.SceneDepth);
		collider.center = new Vector3(offsetX * ScreenHelper.NativePx, offsetY * ScreenHelper.NativePx);
	}
}
