/*
 * Central state of a unit, through which the other unit components reach one another.
 * ProcessDamage is the single entry point for damage: it lowers HP, creates or updates the pooled
 * health bar, and calls Death at zero. Otherwise it plays the hit reaction, saving the prior
 * animation and movement so AnimHitEnded can restore them. ResetState prepares a pooled unit for
 * reuse by resetting the stats and every component. Death moves the object to the UnitDead layer
 * so the fight checks in UnitHit drop it, and Update keeps the detached health bar over the unit
 * and times out slowdowns.
 */
using UnityEngine;

public class UnitState : MonoBehaviour
{
	public BoxCollider			ColliderRef;
	public Sprite				SpriteRef;
	public UnitStats			StatsRef;
	public UnitMovement			MovementRef;
	public UnitAttack 			AttackRef;
	public UnitHit				HitRef;
	public UnitBoss				BossRef;
	public Poolable				PoolableRef;
	public UnitTimeout			TimeoutRef;
	public SoundPlayer			SndPlayerRef;
	public GolemTimer			GolemRef;
	
	public UnitHpBarTweener		HpBarRef;
	
	public int					Num;
	
	public int					Rail = -1;
	
	/// <summary>
	/// Animation, play mode and movement and attack flags saved before a hit animation, so
	/// AnimHitEnded can restore them.
	/// </summary>
	private EAnim				m_animOld;
	private EPlayMode			m_modeOld;
	private bool				m_attackingOld;
	private bool				m_movingOld;
	
	public Vector3				HpBarDisp;
	
	private bool				m_isDead;
	/// <summary>
	/// m_reduced is set while a ReduceSpeed multiplier is applied; Update restores the speed once
	/// m_reducedTimer reaches m_reducedTimerMax.
	/// </summary>
	private	bool				m_reduced;
	private	float				m_reducedTimer;
	private	float				m_reducedTimerMax;
	
	public bool IsDead
	{
		get
		{
			return m_isDead;
		}
		private set
		{			
			m_isDead = value;
			
			// Change physical state
			if (m_isDead == true)
			{
				// UnitHit drops opponents on this layer from its fights.
				this.gameObject.layer = LayersHelper.UnitDead;
			}
			else
			{
				this.gameObject.layer = LayersHelper.UnitEnemy;
			}
		}
	}
	
	public bool CatchedByTornado
	{
		get
		{
			return HitRef.TornadoCollided != null;
		}
	}

	void Start()
	{
	}

	public void ResetState()
	{
		IsDead = false;

		// Avoid invalid animation while recycling
		m_attackingOld = false;
		m_attackingOld = false;
		// COUNT marks that no animation is saved.
		m_animOld = EAnim.COUNT;
		
		StatsRef.ResetStats();
		if (BossRef != null)
		{
			BossRef.ResetState();
		}
		AttackRef.ResetState();
		MovementRef.ResetState();
		TimeoutRef.ResetState();
		SpriteRef.ResetState();
		if (GolemRef != null)
		{
			GolemRef.ResetState();
		}
		HitRef.ResetState();
		
		HpBarRef = null;
		HpBarDisp = new Vector3(0f, StatsRef.Current.HpBarY * ScreenHelper.NativePx, 0f);
		// ResetSpeed also clears any slowdown left over from the unit's previous life.
		ResetSpeed();
		
		// Always add a bar for a boss
		// - it can't be added later
		if (StatsRef.Current.IsBoss && HpBarRef == null)
		{
			HpBarRef = UnitFactory.Instance.HpBarPool.Get();
			HpBarRef.Unit = this;
			HpBarRef.transform.parent = UnitFactory.Instance.HpBarRoot.transform;
			HpBarRef.IsBoss = true;
			HpBarRef.SliderRef.sliderValue = 1f;
		}
	}
	
	public void AtStopDistance()
	{
		// Only against player
		if (this.gameObject.layer == LayersHelper.UnitEnemy)
		{
			MovementRef.StopMoving();
            SpriteRef.SetAnimInstant(EAnim.Attack, EPlayMode.Forward | EPlayMode.Loop, false);
			AttackRef.StartAttacking();
			
			// Allow flee animation only when already fighting
			if (BossRef != null)
			{
				BossRef.FleeingAllowed = true;
			}
		}
	}
	
	public void CeaseFire()
	{
		if (IsDead == false)
		{
			AttackRef.StopAttacking();
			SpriteRef.SetAnimWaitForEnd(EAnim.Walk, EPlayMode.Forward | EPlayMode.Loop);
		}
	}
	
	public void Attacked()
	{
		if (StatsRef.Current.DiesOnAttack)
		{
			// A unit with DiesOnAttack dies when Attacked is called, instead of playing the attack
			// sound.
			Death();
		}
		else
		{
			SndPlayerRef.PlaySound(ESound.Attack);
		}
	}
	
	public bool IsFightingGolem
	{
		get
		{
			return HitRef.UnitsCollided.Count > 0;
		}
	}
	
	public void FightingGolemStarted()
	{
		MovementRef.StopMoving();
		SpriteRef.SetAnimInstant(EAnim.Attack, EPlayMode.Forward | EPlayMode.Loop, false);
		AttackRef.StartAttacking();
	}
	
	public void FightingGolemStopped()
	{
		AttackRef.StopAttacking();
		SpriteRef.SetAnimWaitForEnd(EAnim.Walk, EPlayMode.Forward | EPlayMode.Loop);
		MovementRef.StartMoving();
	}
	
	public void Death()
	{
		// This guard keeps the death effects and the KilledUnits count from running twice for one
		// unit.
		if (IsDead)
		{
			return;
		}
		
		// If we still have HP bar, unenroll it
		if (HpBarRef != null)
		{
			HpBarRef.Die();
		}
		
		// Ensure we can't move
		MovementRef.StopMoving();
		
		// Sound
		SndPlayerRef.PlaySound(ESound.Death);
		
		// Bosses exception
		if (BossRef != null)
		{
			// Stomp if fleeing
			if (BossRef.IsFleeing)
			{
				BossRef.StopFleeing();
			}
		}
		
		// Shifts z from the unit depth to the dead-unit depth by the difference of the two
		// DepthHelper values.
		this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z - DepthHelper.Units + DepthHelper.UnitsDead);
		
		SpriteRef.SetAnimInstant(EAnim.Death, EPlayMode.Forward, false);
		
		IsDead = true;
		
		PlayerState.Instance.KilledUnits++;
	}
	
	// Called on unit reset (the stats are restored in the whole to default speed) or whenever the stat are changed
	public void ResetSpeed()
	{
		StatsRef.ResetSpeed();
		MovementRef.SpeedChanged();
		
		// AnimRefs slots used here are 0 walk, 1 attack, 2 hit (may be absent) and 3 death, each
		// set from its matching fps stat.
		SpriteRef.AnimRefs[(int)EAnim.Walk].Fps = StatsRef.Current.FpsWalk;
		if (SpriteRef.AnimRefs[(int)EAnim.Hit] != null)
		{
			SpriteRef.AnimRefs[(int)EAnim.Hit].Fps = StatsRef.Current.FpsHit;
		}
		SpriteRef.AnimRefs[(int)EAnim.Attack].Fps = StatsRef.Current.FpsAttack;
		SpriteRef.AnimRefs[(int)EAnim.Death].Fps = StatsRef.Current.FpsDeath;
		
		m_reducedTimer = 0f;
		m_reducedTimerMax = 0f;
		m_reduced = false;
	}
	
	// Called on tornado/force wave spell effect
	public void ReduceSpeed(float multiplier, float time)
	{
		// The timer restarts on every call, so a repeated slowdown extends its duration, but the
		// multiplier is only applied once while m_reduced is set.
		m_reducedTimer = 0f;
		m_reducedTimerMax = time;
		if (m_reduced)
		{
			return;
		}
		
		// A zero multiplier means the hit carries no slowdown; the timer values set above stay
		// unused because m_reduced is still false.
		if (multiplier <= 0f)
		{
			return;
		}
		
		// Example: Speed 100 with multiplier 0.5 gives 50, and walk fps 12 becomes 6. The int
		// casts truncate, and Update later calls ResetSpeed to restore both.
		StatsRef.Current.Speed = (int)(StatsRef.Current.Speed * multiplier);
		
		MovementRef.SpeedChanged();
		
		SpriteRef.AnimRefs[(int)EAnim.Walk].Fps = (int)(StatsRef.Current.FpsWalk * multiplier);
		if (SpriteRef.AnimRefs[(int)EAnim.Hit] != null)
		{
			SpriteRef.AnimRefs[(int)EAnim.Hit].Fps = (int)(StatsRef.Current.FpsHit * multiplier);
		}
		SpriteRef.AnimRefs[(int)EAnim.Attack].Fps = (int)(StatsRef.Current.FpsAttack * multiplier);
		
		m_reduced = true;
	}
	
	public void HpTweenEnded()
	{
		if (HpBarRef != null)
		{
			// Returns the bar to the pool; ProcessDamage takes a new one on the next hit.
			UnitFactory.Instance.HpBarPool.Add(HpBarRef);
			HpBarRef = null;
		}
	}
	
	public void Update()
	{
		if (HpBarRef != null)
		{
			HpBarRef.transform.position = new Vector3()
			{
				 x = transform.position.x * 2f,
				// The unit itself is centered at origin (just like bars), but the unit's coordinates were 
				// divided by 2; multiplying the bar coordinates by unit factor *2
				y = (transform.position.y + HpBarDisp.y) * 2f,
				// This must be calculated for all units on each frame, as the bar is NOT a child under unit
			};
		}
		
		if (m_reduced)
		{
			m_reducedTimer += Time.deltaTime;
			if (m_reducedTimer >= m_reducedTimerMax)
			{
				ResetSpeed();
			}
		}
	}
	
	// Processed on every frame against SpellState.DpsSum or on hit against SpellState.HitSum
	public void ProcessDamage(float dmgSum, float dmgPs, float reduceSpeed, float reduceTime = 0f, bool onhit = true, bool byHelper = false)
	{
		// Units already at zero HP ignore further damage, so Death is not reached twice from here.
		if (StatsRef.Current.HP <= 0f)
		{
			return;
		}
		float hpOld = StatsRef.Current.HP;
		if (onhit)
		{
			StatsRef.Current.HP -= dmgSum;
			
			// Applies slowdown (frozen wave, tornado)
			ReduceSpeed(reduceSpeed, reduceTime);
		}
		else
		{
			// Damage over time: the per-second rate times the fixed step, since this branch is
			// called once per physics step.
			StatsRef.Current.HP -= dmgPs * Time.fixedDeltaTime;
		}
		
		if (StatsRef.Current.HP < 0f)
		{
			// Clamped so the bar fraction never goes below zero.
			StatsRef.Current.HP = 0f;
		}
		
		// Create bar
		if (StatsRef.Current.IsBoss == false && HpBarRef == null)
		{
			// Non-boss units get a bar only once they are hurt; bosses get theirs in ResetState.
			HpBarRef = UnitFactory.Instance.HpBarPool.Get();
			
			HpBarRef.Unit = this;
			HpBarRef.transform.parent = UnitFactory.Instance.HpBarRoot.transform;
			HpBarRef.IsBoss = false;
		}
		
		// Update old values do dest values
		if (HpBarRef != null)
		{
			// Example: with HpMax 200, HP falling from 150 to 120 sets the bar to 0.6, with 0.75
			// as the previous value.
			HpBarRef.Set(StatsRef.Current.HP / StatsRef.HpMax, hpOld / StatsRef.HpMax);
		}
		
		if (StatsRef.Current.HP <= 0f)
		{
			Death();
		}
		
		if (!onhit)
		{
			return;
		}
		
		// Reached only for direct hits that left the unit alive.
		if (StatsRef.Current.HP > 0f)
		{
			// Hit
			if (BossRef != null)
			{
				// Boss flees
                if (byHelper == false)
                {
					// Hits from helpers do not make a boss flee.
					BossRef.StartFleeing();
				}
				
				// Short hit sound
				SndPlayerRef.PlaySound(ESound.Hit);
			}
			else if (SpriteRef.AnimCurrent != EAnim.Hit)
			{
				// Backup anim
				m_movingOld = MovementRef.IsMoving;
				m_attackingOld = AttackRef.IsAttacking;
				m_animOld = SpriteRef.AnimCurrent;
				m_modeOld = SpriteRef.Mode;
				
				// Animate target hit
				// On fighting golem, hit anim would disrupt the attack loop
				if (IsFightingGolem == false)
				{
					SndPlayerRef.PlaySound(ESound.Hit);
					SpriteRef.SetAnimInstant(EAnim.Hit, EPlayMode.Forward, false);
				}
			}
		}
		
		// Stop moving to "allow" hit animation to play
		// - if the unit is not fighting against the golem
		// - exception for bosses (they do keep on walking on hit)
		if (BossRef == null)
		if (IsFightingGolem == false)
		{
			// Only non-boss units outside a fight stop here; AnimHitEnded restarts them from the
			// saved flags.
			MovementRef.StopMoving();
			AttackRef.StopAttacking();
		}
	}
	
	// Anim events
	public void AnimDeathEnded(MonoBehaviour sender)
	{
		// Start Timeout mode
		TimeoutRef.enabled = true;
	}
	
	/// <summary>
	/// Runs when the hit animation ends. It restores the saved animation without end events, and
	/// restarts movement or attacking only if they were active before the hit.
	/// </summary>
	public void AnimHitEnded(MonoBehaviour sender)
	{
		// Debug (hit anim is disrupted halfway through and another anim can't
		// be played, because the event subscribes and our hit anim doesn't have anim end cue
		if (SpriteRef.AnimCurrent != EAnim.Hit)
		{
			Debug.LogWarning("DEFENDER: Unit not in hit mode" + this.gameObject.name);
			return;
		}
		
		// Restore old anim, don't fire end events etc.
		// Avoids recursion :]
		SpriteRef.SetAnimInstant(m_animOld, m_modeOld, false);
		
		// Restore old anims
		if (m_movingOld)
		{
			MovementRef.StartMoving();
		}
		if (m_attackingOld)
		{
			AttackRef.StartAttacking();
		}
	}
}
