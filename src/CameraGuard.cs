/*
 * Forces this object's camera into the fixed setup the other helpers assume: origin position, no
 * rotation, orthographic size 0.5 (one unit of visible height), near plane 0 and far plane
 * DepthHelper.Far, with a warning for each value it resets.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
class CameraGuard : MonoBehaviour
{
	void Awake()
	{
		if(transform.position != Vector3.zero)
		{
			Debug.LogWarning("DEFENDER: Resetting Camera Position");
			transform.position = Vector3.zero;
		}
		if(transform.rotation != Quaternion.identity)
		{
			Debug.LogWarning("DEFENDER: Resetting Camera Rotation");
			transform.rotation = Quaternion.identity;
		}
		if(camera.orthographicSize != 0.5f)
		{
			Debug.LogWarning("DEFENDER: Resetting Camera Ortho Size");
			camera.orthographicSize = 0.5f;
		}
		if(camera.nearClipPlane != 0)
		{
			Debug.LogWarning("DEFENDER: Resetting Camera Near Plane");
			camera.nearClipPlane = 0;
		}
		if(camera.farClipPlane != DepthHelper.Far)
		{
			Debug.LogWarning("DEFENDER: Resetting Camera Far Plane");
			camera.farClipPlane = DepthHelper.Far;
		}
	}
}
