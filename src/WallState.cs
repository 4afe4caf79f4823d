/*
 * Sizes and places the wall and its collider, turns the player's health into a damage stage, and
 * shows that stage. Enemy attacks entering the trigger lower PlayerState HP. HPChanged maps the
 * health fraction onto HPLevels and spawns smoke when the stage worsens. Update applies a new
 * stage half a second later through StateChanged, which swaps frames, hides spikes and ends the
 * stage when the wall is destroyed. ResetState restores the intact wall.
 */
using UnityEngine;

public class WallState : MonoBehaviour
{
	public	Sprite		SpriteRef;
	public	BoxCollider	BoxRef;
	public AudioSource SoundAlert;
	
	/// <summary>
	/// Health fraction thresholds by stage index; the index is cast to EWallState, so the enum
	/// order must follow this array.
	/// </summary>
	public float[] HPLevels = new float[]{1f, 0.666f, 0.333f, 0f};
	
	public EWallState CurrentState;
	
	// Animation trigger
	private	EWallState m_oldState = EWallState.COUNT;

	/// <summary>
	/// Last stage that produced smoke; smoke only spawns when the stage goes past it.
	/// </summary>
	private	EWallState m_oldStateSmoke;
	/// <summary>
	/// Shared delay timer: HPChanged restarts it, and Update applies a pending stage once it
	/// reaches 0.5 s.
	/// </summary>
	private	float m_timerSmoke = 0f;
	
	public float Edge = 600f; // distance from left edge of the screen plus padding in pixels
	public float Scale = 1.06f;

	public float RightEdge
	{
		get
		{
			return BoxRef.bounds.max.x;
		}
	}
	
	public float AbsoluteEdge
	{
		get
		{
			// Wall edge in world units: the left native screen edge plus Edge pixels scaled by
			// NativePx.
			return ScreenHelper.NativeEdgeLeft + Edge * ScreenHelper.NativePx;
		}
	}
	
	/// <summary>
	/// The collider size is divided by Scale so its world size stays Edge pixels once localScale is
	/// applied; for example, Scale 1.06 gives a factor of about 0.943.
	/// </summary>
	void Start()
	{
		if (SpriteRef == null)
		{
			Debug.LogError("DEFENDER: SpriteRef not set", this);
		}
		
		if (BoxRef == null)
		{
			Debug.LogError("DEFENDER: Collider not set", this);
		}
		
		// Wall length in world units
		float wallSize = Edge * ScreenHelper.NativePx;

		// Inverse scale to correct collider size
		float wallScaleInv = 1f / Scale;
		
		// Set size (the collider has already proper orientation and center)
		BoxRef.size = new Vector3(wallSize * wallScaleInv, wallScaleInv, ScreenHelper.SceneDepth);
		
		// Shift into the left corner and pull back to the measured EDGE (not sprite)
		BoxRef.center = new Vector3()
		{
			x = -ScreenHelper.NativeRatio / 2f + wallSize / 2f,
			z = -ScreenHelper.SceneDepth / 2f,
		};
	
		// Possition the wall by its sprite
		this.transform.position = new Vector3()
		{
			x = ScreenHelper.NativeEdgeLeft + ScreenHelper.NativeRatio / 2f - 2f * ScreenHelper.NativePx,
			y = 0.5f * ScreenHelper.NativePx,
			z = DepthHelper.Wall
		};
		
		// Scale it up a bit
		this.transform.localScale = new Vector3(Scale, Scale, 1f);
		
		// Other state init
		ResetState();
	}
	
	public void ResetState()
	{
		CurrentState = EWallState.Normal;
		m_oldStateSmoke = EWallState.Normal;
		BoxRef.enabled = true;
		StateChanged();
		m_timerSmoke = 0f;
	}
	
	public void HPChanged(float current, float max)
	{
		CurrentState = EWallState.Normal;
		
		// Change state
		for (int i = 0; i < HPLevels.Length; i++)
		{
			// The loop keeps the last threshold that the fraction is at or below. For example, 0.5
			// passes 1 and 0.666 and gives stage 1, while 0.2 gives stage 2.
			if (current / max <= HPLevels[i])
			{
				CurrentState = (EWallState)i;
			}
		}
		
		// Create effects (smoke)
		if (CurrentState > m_oldStateSmoke)
		{
			// Six rows, each spawned with a 65% chance, spaced 1/6 world unit apart and starting
			// 0.5 below the wall's y; z shifts with y by UnitRail for depth sorting.
			for (int i = 0; i < 6; i++)
			{
				// Some may be skipped:
				if (Random.Range(0f, 1f) < 0.65f)
				{
					// Spawn at left top corner and step by rows down
					Vector3 result;
					result = new Vector3()
					{
						x = AbsoluteEdge - 50f * ScreenHelper.NativePx,
						y = this.transform.position.y + i * 2f / 12f - 0.5f,
					};
					
					// Z sorting
					SpellState spell = ComicEffect.Spawn(ComicEffect.SmokeId, result, false, DepthHelper.Wall - 0.05f - -result.y * DepthHelper.UnitRail);
					
					// Smoke only:
					// Rand frame
					spell.SpriteRef.RandomizeFrame();
				}
			}
			
			// Reset old state
			m_oldStateSmoke = CurrentState;
			// Restarting the shared timer delays the visual stage change in Update by another 0.5
			// s.
			m_timerSmoke = 0f;
		}
	}
	
	public void StateChanged()
	{
		// Animate by altering frames state (active state is considered to be the actual frame)
		for (int i = 0; i < SpriteRef.AnimCurrentRef.FrameRefs.Length; i++)
		{
			// Only the frame whose index matches the stage is active, so the frames must be
			// ordered like the enum.
			SpriteRef.AnimCurrentRef.FrameRefs[i].SetActive(i == (int)CurrentState);
		}
		
		switch (CurrentState)
		{
			case EWallState.HDamage:
			if (TurretFactory.Instance.SpikeMain != null)
				TurretFactory.Instance.SpikeMain.gameObject.SetActive(false);
			break;
			
			case EWallState.Destroyed:
			if (TurretFactory.Instance.SpikeTop != null)
				TurretFactory.Instance.SpikeTop.gameObject.SetActive(false);
			if (TurretFactory.Instance.SpikeMain != null)
				TurretFactory.Instance.SpikeMain.gameObject.SetActive(false);
			if (TurretFactory.Instance.SpikeBottom != null)
				TurretFactory.Instance.SpikeBottom.gameObject.SetActive(false);
			break;
			
			default:
			if (TurretFactory.Instance.SpikeTop != null)
				TurretFactory.Instance.SpikeTop.gameObject.SetActive(true);
			if (TurretFactory.Instance.SpikeMain != null)
				TurretFactory.Instance.SpikeMain.gameObject.SetActive(true);
			if (TurretFactory.Instance.SpikeBottom != null)
				TurretFactory.Instance.SpikeBottom.gameObject.SetActive(true);
			break;
		}
		
		// End the game if destroyed
		if (CurrentState == EWallState.Destroyed)
		{
			// The disabled collider and the Destroyed check in OnTriggerEnter both stop further
			// attacks from counting.
			GameState.Instance.EndStage(false);
			
			// Disable the collider as well
			BoxRef.enabled = false;
		}
	}
	
	private void OnApplicationQuit()
	{
		// Can't do more frame swapping after the app gets destroyed...
		DestroyImmediate(SpriteRef);
	}
	
	// Acquire damage from attack when hit
	private void OnTriggerEnter(Collider colliderInfo)
	{
		// Does not matter after destroyed
		// - no limits right now
		if (CurrentState == EWallState.Destroyed)
		{
			return;
		}
		
		// Get damage
		AttackState attack = colliderInfo.GetComponent<AttackState>();
		// Attacks flagged Shake shake the camera fully; all others shake it by half.
		if (attack.StatsRef.Shake)
		{
			CameraShake.Instance.EnableShake();
		}
		else
		{
			CameraShake.Instance.EnableShakeHalf();
		}
		
		// Damage is taken from the player's HP rather than from a field of the wall.
		PlayerState.Instance.HPCurrent -= attack.DamageSum;
	}

	public void Update()
	{
		// m_oldState starts at COUNT, so the first stage is applied once after 0.5 s, even though
		// ResetState already called StateChanged.
		if (CurrentState != m_oldState)
		{
			m_timerSmoke += Time.deltaTime;
			if (m_timerSmoke >= 0.5f)
			{
				m_timerSmoke = 0f;
				StateChanged();
				m_oldState = CurrentState;
			}
		}
	}
}
