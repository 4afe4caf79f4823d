/*
 * Handles everything that strikes a unit, and the fights between opposing units. Trigger callbacks
 * apply damage from attacks and spells, catch the unit in a tornado, start a golem push, or add
 * the opposing unit to UnitsCollided. Update then runs the timed effects each frame: it releases
 * tornadoes, eases the push and prunes dead or misplaced opponents. Damage, movement, attack and
 * animation changes all go through the shared UnitState. ResetState must be called when the unit
 * is reused from the pool, so that no tornado, push or fight carries over into the next life.
 */
using UnityEngine;

using System.Collections.Generic;

public class UnitHit : MonoBehaviour
{
	/// <summary>
	/// A tornado holds a unit for at most 2 s before releasing it.
	/// </summary>
	private const float m_tornadoTimerMax = 2f;
	/// <summary>
	/// Duration of the eased golem push; the tween reaches its destination once this much time has
	/// passed.
	/// </summary>
	private	const float m_pushedTimerMax = 0.5f;

	public UnitState State;
	
	/// <summary>
	/// Colliding spell currently touching this enemy; while it is set, UnitMovement.Update skips
	/// translation, so the unit is held in place.
	/// </summary>
	public GameObject AttackCollided;
	
	/// <summary>
	/// Opposing units this unit is fighting; a non-empty list is exactly what
	/// UnitState.IsFightingGolem reports.
	/// </summary>
	public List<GameObject> UnitsCollided = new List<GameObject>();
	
	public SpellState TornadoCollided;
	/// <summary>
	/// Id of the last tornado that caught or released this unit, with uint.MaxValue meaning none;
	/// TriggerTornado ignores a tornado with this id, so a released unit is not caught again by the
	/// same one.
	/// </summary>
	public uint TornadoOldId = uint.MaxValue;
	
	/// <summary>
	/// Horizontal distance from the tornado's x, kept constant so the unit travels along with the
	/// tornado.
	/// </summary>
	private float m_tornadoOffset;
	private float m_tornadoTimer;

	private	bool		m_pushedByGolem;
	private	float		m_pushedTimer;
	private	Vector3		m_pushedSrc = Vector3.zero;
	private	Vector3		m_pushedDest = Vector3.zero;
	
	void Start()
	{
		if (State == null)
		{
			Debug.LogError("DEFENDER: State not set", this);
		}
		if (State.StatsRef == null)
		{
			Debug.LogError("DEFENDER: State.StatsRef not set", this);
		}
	}

	public void ResetState()
	{
		AttackCollided = null;
		TornadoCollided = null;
		TornadoOldId = uint.MaxValue;
		m_tornadoOffset = 0f;
		m_tornadoTimer = 0f;
		
		m_pushedByGolem = false;
		m_pushedTimer = 0f;

		// Avoid list reallocations
		UnitsCollided.Clear();
	}
	
	void Update()
	{
		if (AttackCollided != null)
		{
			// Attacks (both ours and theirs) are disabled via the pool
			// Hence this object (created by the attack) might no longer be valid
			
			if (this.gameObject.layer == LayersHelper.UnitEnemy)
			{
				// Clearing the reference once the pooled spell is deactivated lets UnitMovement
				// resume translating the unit.
				if (AttackCollided.gameObject.activeSelf == false)
				{
					AttackCollided = null;
				}
			}
		}
		
		// Tornado timeout
		if (TornadoCollided != null && State.IsDead == false)
        {
			bool end = false;
			if (TornadoCollided.gameObject.activeSelf == false)
			{
				end = true;
			}
			else
			{
				// Example: at 60 fps each frame adds about 0.017 s, so the unit is released after
				// roughly 120 frames.
				m_tornadoTimer += Time.deltaTime;
				if (m_tornadoTimer >= m_tornadoTimerMax)
				{
					end = true;
				}
			}
			
			// Release this unit from the tornado
			if (end)
			{
				// Remembering the id makes TriggerTornado ignore this tornado if the unit still
				// touches it.
				TornadoOldId = TornadoCollided.UniqueNum;
				
				// Cleanup
				TornadoCollided = null;
				m_tornadoOffset = 0f;
				m_tornadoTimer = 0f;
				// StartMoving refuses while CatchedByTornado is true, so TornadoCollided must
				// already be cleared, as it is above, before movement is restarted here.
				State.SpriteRef.SetAnimInstant(EAnim.Walk, EPlayMode.Forward | EPlayMode.Loop, false);
				State.MovementRef.StartMoving();
			}
			else
			{
				// Hack to sync units with tornadoes
				this.transform.position = new Vector3(TornadoCollided.transform.position.x + m_tornadoOffset, this.transform.position.y, this.transform.position.z);
			}
		}
		
		// Golem push
		if (m_pushedByGolem)
		{
			m_pushedTimer += Time.deltaTime;
			// The eased time is capped at 0.5 s, so the unit reaches m_pushedDest at 0.5 s and is
			// held there until the timer passes 1 s.
			this.transform.position = Vector3.Lerp(m_pushedSrc, m_pushedDest, Tweeners.ExpoEaseOut(Mathf.Min(m_pushedTimer, m_pushedTimerMax), 0f, 1f, m_pushedTimerMax));
			if (m_pushedTimer >= 1f)
			{
				m_pushedByGolem = false;
				m_pushedTimer = 0f;
				// A unit that picked up an opponent during the push stays in that fight instead of
				// walking on.
				if (UnitsCollided.Count == 0)
				{
					State.MovementRef.StartMoving();
				}
			}
		}
		
		// Fighting golem
		if (UnitsCollided.Count != 0)
		{
			// Some units may be dying or already dead
			// Doing this by adding a "dead" layer, checked against UnitsCollided.Remove(...)
			if (this.gameObject.layer == LayersHelper.UnitPlayer || this.gameObject.layer == LayersHelper.UnitEnemy)
			{
				// Removals are collected first because the list cannot be changed while foreach
				// walks it.
				List<GameObject> itemsForRemoval = new List<GameObject>();
				foreach (GameObject item in this.UnitsCollided)
				{
					// Dead
					if (item.layer == LayersHelper.UnitDead)
					{
						itemsForRemoval.Add(item);
						continue;
					}
					
					// Potentially (but not yet) dying
					// Dirty hack until all fighting logic is fixed - ensure caught units are on the proper side
					if (this.gameObject.layer == LayersHelper.UnitPlayer)
					{
						// A player unit keeps only opponents whose left edge is at or to the right
						// of its own center.
						if (item.collider.bounds.min.x < State.ColliderRef.bounds.center.x)
						{
							itemsForRemoval.Add(item);
						}
					}
					if (this.gameObject.layer == LayersHelper.UnitEnemy)
					{
						// An enemy keeps only opponents whose right edge is at or to the left of
						// its own center.
						if (item.collider.bounds.max.x > State.ColliderRef.bounds.center.x)
						{
							itemsForRemoval.Add(item);
						}
					}
				}
				
				for (int i = 0; i < itemsForRemoval.Count; i++)
				{
					UnitsCollided.Remove(itemsForRemoval[i]);
				}
			}
			
			// List recounted
			if (this.UnitsCollided.Count == 0)
			{
				State.FightingGolemStopped();
			}
		}
		else
		{
			if (State.IsFightingGolem)
			{
				State.FightingGolemStopped();
			}
		}
	}
	
	void OnTriggerExit(Collider colliderInfo)
	{
		// Fighting golem
		if (UnitsCollided.Count != 0)
		{
			if (this.gameObject.layer == LayersHelper.UnitPlayer || this.gameObject.layer == LayersHelper.UnitEnemy)
			{
				// It could be "dying" or already dead
				if (UnitsCollided.Contains(colliderInfo.gameObject))
				{
					UnitsCollided.Remove(colliderInfo.gameObject);
				}
			}
			
			// List recounted
			if (this.UnitsCollided.Count == 0)
			{
				State.FightingGolemStopped();
			}
		}
		
		// Attacks
		if (AttackCollided != null)
		{
			// Attacks (both ours and theirs) are disabled via the pool (see the top of Update)
			// Hence this object (created by the attack) might no longer be valid
			
			if (this.gameObject.layer == LayersHelper.UnitEnemy)
			{
				// Only the tracked spell leaving clears the hold; any other collider leaving
				// leaves AttackCollided in place.
				if (colliderInfo.gameObject == AttackCollided)
				{
					AttackCollided = null;
				}
			}
		}
	}

	void OnTriggerStay(Collider colliderInfo)
	{
		if (State.IsDead)
		{
			return;
		}
		
		// 3. DoT (spell is directly on unit)
		if (colliderInfo.gameObject.layer == LayersHelper.SpellCollidable)
		{
			SpellState spell = colliderInfo.GetComponent<SpellState>();
			// Runs once per physics step while the spell overlaps. Passing onhit false makes
			// ProcessDamage use DpsSum times the fixed step; for example, 20 per second at a 0.02
			// s step removes 0.4 HP per call.
			if (spell.StatsRef.DamagePS > 0f)
			{
				State.ProcessDamage(spell.DamageSum, spell.DpsSum, 0f, 0f, false);
			}
		}
	}
	
	public void TriggerTornado(SpellState spell)
	{
		// Bosses are untouched by tornado
		if (State.StatsRef.Current.IsBoss)
		{
			return;
		}
		
		// Only process new tornadoes
		if (TornadoOldId != spell.UniqueNum)
		{
			TornadoOldId = spell.UniqueNum;
			TornadoCollided = spell;
			// Example: a unit at x 3 and a tornado at x 1 give an offset of 2, which Update keeps
			// while the tornado moves.
			m_tornadoOffset = this.transform.position.x - spell.transform.position.x;
			
			// Stop
			if (State.MovementRef.IsMoving)
			{
				State.MovementRef.StopMoving();
			}
			
			if (State.AttackRef.IsAttacking)
			{
				State.AttackRef.StopAttacking();
			}
		}
	}
	
	// Projectiles and other harmful junk
	public void OnTriggerEnter(Collider colliderInfo)
	{
		// 3. Projectile collision with harmful things
		if (State.IsDead)
		{
			return;
		}

		// Enemy
		if (this.gameObject.layer == LayersHelper.UnitEnemy)
		{
			// 0. Player attack
			if (colliderInfo.gameObject.layer == LayersHelper.AttackPlayer)
			{
				// Each handled collider returns at once, so one trigger applies only one effect.
				AttackState attack = colliderInfo.GetComponent<AttackState>();

                attack.HitRef.HitFeedback(this.transform.position, State.HpBarDisp);
				State.ProcessDamage(attack.DamageSum, attack.DpsSum, 0f, 0f, true, attack.SpawnedByHelper);
				return;
			}
			
			// 1. Player spell projectile
			if (colliderInfo.gameObject.layer == LayersHelper.SpellCollidable)
			{
				SpellState spell = colliderInfo.GetComponent<SpellState>();
				
				// Attack type?
				if (spell.StatsRef.Collides)
				{
					// Colliding spells hold the enemy through AttackCollided until the spell
					// leaves or is deactivated.
					AttackCollided = spell.gameObject;
				}
				
				// Tornado
				if (spell.TornadoRef != null)
				{
					TriggerTornado(spell);
				}
				
				// Hit damage
				State.ProcessDamage(spell.DamageSum, spell.DpsSum, spell.StatsRef.ReduceSpeed, spell.ReduceTime);
				return;
			}
		}
		
		// Player
		if (this.gameObject.layer == LayersHelper.UnitPlayer)
		{
			// Golem for catcher check
			if (colliderInfo.gameObject.layer == LayersHelper.GolemCatcher)
			{
				State.GolemRef.TeleportGolem();
				return;
			}
			
			// Enemy attack
			if (colliderInfo.gameObject.layer == LayersHelper.AttackEnemy)
			{
				AttackState attack = colliderInfo.GetComponent<AttackState>();
				State.ProcessDamage(attack.DamageSum, attack.DpsSum, 0f);
				return;
			}
		}

		// 4. Unit collision
		if ((this.gameObject.layer == LayersHelper.UnitPlayer && colliderInfo.gameObject.layer == LayersHelper.UnitEnemy) || 
			(this.gameObject.layer == LayersHelper.UnitEnemy && colliderInfo.gameObject.layer == LayersHelper.UnitPlayer))
		{
			
			// Wall push
			if (this.gameObject.layer == LayersHelper.UnitEnemy && State.StatsRef.Current.IsBoss == false)
			{
				// Golem - 50px hmm
				if (colliderInfo.transform.position.x >= PlayerState.Instance.WallRef.AbsoluteEdge - 50f * ScreenHelper.NativePx)
				{
					// Push zone: the player unit's x must lie between 50 px left and 100 px right
					// of the wall edge, with pixels scaled by NativePx. The enemy then slides 300
					// px to the right over the push duration.
					if (colliderInfo.transform.position.x <= PlayerState.Instance.WallRef.AbsoluteEdge + 100f * ScreenHelper.NativePx)
					{
						if (State.AttackRef.IsAttacking)
						{
							State.AttackRef.StopAttacking();
						}
						m_pushedByGolem = true;
						m_pushedTimer = 0f;
						m_pushedSrc = this.transform.position;
						m_pushedDest = this.transform.position + new Vector3(300f * ScreenHelper.NativePx, 0f, 0f);
					}
				}
			
				// Since units go from right to left, when one unit is being pushed away
				// other's may try to step in, cutting this one off ("I'm here just for a while" pattern)
				// Additionally this also solves an issue when a moving unit would hit a dying one
				// and get blocked from walking futher
				if (colliderInfo.collider.bounds.max.x > State.ColliderRef.bounds.center.x)
				{
					// Returning here skips adding the opponent, so an enemy only fights player
					// units that lie in front of it on the left.
					return;
				}
			}
				
			// Player at least as well

			// Ditto
			if (this.gameObject.layer == LayersHelper.UnitPlayer)
			{
				if (colliderInfo.collider.bounds.min.x < State.ColliderRef.bounds.center.x)
				{
					return;
				}
			}

			// Suck them in
			if (!UnitsCollided.Contains(colliderInfo.gameObject))
			{
				// Only the first opponent starts the fight; later ones just join the list.
				if (!State.IsFightingGolem)
				{
					State.FightingGolemStarted();
				}
				UnitsCollided.Add(colliderInfo.gameObject);
			}
		}
	}
}
