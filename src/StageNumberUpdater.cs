/*
 * Shows a stage number as up to three digit sprites plus a sprite for the endless cycle number. It
 * shifts the target along x so that fewer digits get a larger offset.
 */
using UnityEngine;

public class StageNumberUpdater : MonoBehaviour
{
	public UISprite Sprite0;
	public UISprite Sprite1;
	public UISprite Sprite2;
	public UISprite SpriteEndless;
	public bool IncludeEndless = true;
	public bool SplitLines;

	public Transform TargetSafe { get { return Target != null ? Target : transform; } }
	public Transform Target;
	private float? orgX;

	void Start()
	{
		gameObject.SetActiveRecursively(true);
	}

	public void SetStage(int num)
	{
		// Both values are 1-based. For example, with StagesPerEndless 30, num 31 gives in-cycle 2
		// and cycle 2.
		int in_l = (int)Mathf.Repeat(num, PlayerState.StagesPerEndless) + 1;
		string num_s = in_l.ToString();
		int num_e = (num / PlayerState.StagesPerEndless) + 1;

		float offset = 0;

		// The offset is 55 for one digit, 20 for two and 0 for three or more; only three digits
		// are shown.
		if (in_l < 10)
		{
			Sprite0.enabled = true;
			Sprite1.enabled = false;
			Sprite2.enabled = false;
			offset = 55;
			Sprite0.spriteName = num_s[0].ToString();
		}
		else if (in_l < 100)
		{
			Sprite0.enabled = true;
			Sprite1.enabled = true;
			Sprite2.enabled = false;
			offset = 20;
			Sprite0.spriteName = num_s[0].ToString();
			Sprite1.spriteName = num_s[1].ToString();
		}
		else
		{
			Sprite0.enabled = true;
			Sprite1.enabled = true;
			Sprite2.enabled = true;
			offset = 0;
			Sprite0.spriteName = num_s[0].ToString();
			Sprite1.spriteName = num_s[1].ToString();
			Sprite2.spriteName = num_s[2].ToString();
		}

		SpriteEndless.spriteName = num_e.ToString();

		if (SplitLines)
		{
			if (orgX == null) orgX = TargetSafe.localPosition.x;
			// Example: in split mode, one digit with a first-seen x of 10 gives 55 * 1.15 + 10 =
			// 73.25.
			offset = offset * 1.15f + orgX.Value;
		}

		TargetSafe.localPosition = new Vector3(offset, 0, -200);
	}
}
