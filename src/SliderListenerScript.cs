/*
 * Maps a slider step to world y as (1 - step) * ratio, so step 0 gives ratio and step 1 gives 0.
 * Update snaps y to 0 whenever it is above 4 or below -ratio.
 */
using UnityEngine;

public class SliderListenerScript : MonoBehaviour
{
	public float ratio = 1;

	private void OnSliderChange(float step)
    {
		this.transform.position = new Vector3(this.transform.position.x, (1 - step) * ratio, this.transform.position.z);
	}

	private void Update()
    {
		if (this.transform.position.y > 4 || this.transform.position.y < -ratio)
		{
			this.transform.position = new Vector3(this.transform.position.x, 0, this.transform.position.z);
		}
	}
}
