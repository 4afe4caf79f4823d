/*
 * Handles picking, aiming and casting of the four slot spells. SetSpell selects a spell when its
 * slot button is pressed. Each Update refreshes the out-of-mana overlays, regenerates mana, moves
 * the cursor to the pointer (snapped to a rail for golems) and casts once the mouse button is
 * released. CastSpell checks SpellAllowed again, spawns the effect for the spell type, deducts the
 * slot's mana cost and starts that slot's cooldown.
 */
using UnityEngine;
using System;

public class SpellCursor : MonoBehaviour
{
    public static readonly int SlotNum = 4;

	public Sprite SpriteRef;
	public Camera CamRef;

    public float SpellCost = 50;

    public GameObject[] SlotButtonRefs = new GameObject[SlotNum];
    public UISprite[] SlotSpriteRefs = new UISprite[SlotNum];
	public SpellCooldown[] SlotCoolRefs = new SpellCooldown[SlotNum];
	public GameObject[] SlotOutOfManaRefs = new GameObject[SlotNum];
    
    public ESpell[] SlotESpells = new ESpell[SlotNum];
    public float[] SlotManaCost = new float[SlotNum];
	
	[HideInInspector]
    public string[] SpellUUIDs = new string[(int)ESpell.COUNT];

    /// <summary>
    /// ESpell.COUNT means no spell is selected.
    /// </summary>
    private ESpell m_spell = ESpell.COUNT;
    public ESpell SelectedSpell
    {
        get
        {
            return m_spell;
        }
        // Every assignment flags a change so Update refreshes the cursor frames; clearing the
        // spell also clears SelectedSlot.
        set
        {
            m_spell = value;
            m_spellChanged = true;
            if(value == ESpell.COUNT)
            {
                SelectedSlot = -1;
            }
        }
    }

	/// <summary>
	/// The rail picked while aiming a golem; CastSpell spawns the golem on it.
	/// </summary>
	int m_railGolem = -1;
	public int SelectedSlot = -1;
	bool m_spellChanged = false;
	/// <summary>
	/// Seconds gathered toward the next mana regen step.
	/// </summary>
	float m_regenAccumulator;

    void Start()
    {
        if (SpriteRef == null || CamRef == null)
        {
            Debug.LogError("DEFENDER: Refs not set", this);
        }
        for (int i = 0; i < SlotNum; i++)
        {
            // Takes the third space-separated word of the button name, ignoring case: a button
            // named "Slot Button Fireball" maps to ESpell.Fireball. A name with fewer words or an
            // unknown spell throws.
            SlotESpells[i] = (ESpell)Enum.Parse(typeof(ESpell), SlotButtonRefs[i].gameObject.name.Split(' ')[2], true);
            if (SlotESpells[i] == ESpell.Golem)
            {
                SlotManaCost[i] = Improvement.GolemManaCost;
            }
            else
            {
                SlotManaCost[i] = SpellImprovments.Get(SlotESpells[i]).ManaCost;
            }
        }
    }

	public void Update()
	{
		UpdateSpellsAllowed();
		
		// Mana is added in half-second steps: once more than 0.5 s has gathered, the regen rate
		// times all gathered time is added and 0.5 s is removed. For example, rate 4 with 0.52 s
		// gathered adds 2.08 mana and leaves 0.02 s.
		if(Improvement.MagicManaRegen.CurrentValue > 0)
		{
			if(PlayerState.Instance.ManaCurrent < PlayerState.Instance.ManaMax)
			{
				m_regenAccumulator += Time.deltaTime;
				if(m_regenAccumulator > 0.5f)
				{
					PlayerState.Instance.ManaCurrent += Improvement.MagicManaRegen.CurrentValue * m_regenAccumulator;
					m_regenAccumulator -= 0.5f;
				}
			}
			// Overshoot is cut back to ManaMax and the accumulator is cleared.
			if(PlayerState.Instance.ManaCurrent > PlayerState.Instance.ManaMax)
			{
				PlayerState.Instance.ManaCurrent = PlayerState.Instance.ManaMax;
				m_regenAccumulator = 0;
			}
		}

        // At zero HP the selection is dropped, so nothing can be cast.
        if(PlayerState.Instance.HPCurrent <= 0)
        {
            SelectedSpell = ESpell.COUNT;
        }

        // A cast happens on the first frame the left button is not held. A placeable spell
        // released over its own button is cancelled, and a non-placeable one such as a buff must
        // be released over its button. The selection is cleared either way.
        if(SelectedSpell != ESpell.COUNT && !Input.GetMouseButton(0))
        {
            if(IsPlaceable(SelectedSpell))
            {
                if(UICamera.lastHit.collider.gameObject != SlotButtonRefs[SelectedSlot])
                {
                    CastSpell(SelectedSpell, SelectedSlot);
                }
            }
            else
            {
                if(UICamera.lastHit.collider.gameObject == SlotButtonRefs[SelectedSlot])
                {
                    CastSpell(SelectedSpell, SelectedSlot);
                }
            }

            SelectedSpell = ESpell.COUNT;
        }

        if(SelectedSpell != ESpell.COUNT)
        {
            Vector3 pos3 = CamRef.ScreenToWorldPoint(Input.mousePosition);
            // The cursor never goes left of the wall's AbsoluteEdge. Golems snap y to the closest
            // rail, while other spells follow the pointer.
            float x = Mathf.Max(pos3.x, PlayerState.Instance.WallRef.AbsoluteEdge);
            if(m_spell == ESpell.Golem)
            {
                m_railGolem = ScreenHelper.GetClosestRailNum(pos3.y);
            }

            float y = m_spell == ESpell.Golem ? ScreenHelper.RailYs[m_railGolem] : pos3.y;
            transform.position = new Vector3(x, y, DepthHelper.SpellCursor);
        }

		// Only the frame whose index equals the selected spell's enum value is shown.
		// Non-placeable spells, and no selection (COUNT), show none.
		if(m_spellChanged)
		{
            m_spellChanged = false;

            bool isPlaceable = IsPlaceable(SelectedSpell);

            for (int i = 0; i < SpriteRef.AnimCurrentRef.FrameRefs.Length; i++)
            {
                SpriteRef.AnimCurrentRef.FrameRefs[i].SetActive(isPlaceable && i == (int)SelectedSpell);
            }
		}
	}
	
    public void ResetState()
    {
        foreach(SpellCooldown sc in SlotCoolRefs)
        {
            sc.ResetState();
        }
    }

    /// <summary>
    /// Placeable spells are cast at the cursor position; every other spell is cast from its button.
    /// </summary>
    public bool IsPlaceable(ESpell spell)
    {
        if (spell == ESpell.Fireball || spell == ESpell.Icebolt || spell == ESpell.Tornado || spell == ESpell.Roots || spell == ESpell.Golem)
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// The spell name is parsed ignoring case, and the slot is found by matching sender against
    /// SlotButtonRefs. If no button matches, the previous SelectedSlot stays.
    /// </summary>
    public void SetSpell(string spellName, GameObject sender)
    {
        if(!GameState.Instance.AllowInput)
        {
            return;
        }

        object o = Enum.Parse(typeof(ESpell), spellName, true);
        if(o == null)
        {
            Debug.LogError("DEFENDER: Unknown Spell: " + spellName);
            return;
        }
        // No new selection while the stage waits to complete and no units are alive.
        if(GameState.Instance.WaitingForStageComplete && UnitFactory.Instance.AliveUnitsCount == 0)
        {
            return;
        }

        for (int i = 0; i < SlotNum; ++i)
        {
            if (sender == SlotButtonRefs[i])
            {
                SelectedSlot = i;
            }
        }

        if (!SpellAllowed((ESpell)o, SelectedSlot))
        {
            return;
        }

		SelectedSpell = (ESpell)o;
    }

    /// <summary>
    /// Each overlay is switched only when its state disagrees with SpellAllowed, so SetActive is
    /// not called every frame.
    /// </summary>
    public void UpdateSpellsAllowed()
	{
        for(int i = 0; i < SlotNum; ++i)
        {
            if(SlotOutOfManaRefs[i].activeSelf)
            {
                if(SpellAllowed(SlotESpells[i], i))
                {
                    SlotOutOfManaRefs[i].SetActive(false);
                }
            }
            else
            {
                if (!SpellAllowed(SlotESpells[i], i))
                {
                    SlotOutOfManaRefs[i].SetActive(true);
                }
            }
        }
	}

    /// <summary>
    /// Golems are capped at MaxGolemsAllowed, and each buff cannot be recast while its particles
    /// live. Everything else then needs current mana at least equal to the slot cost: 49 mana
    /// against a cost of 50 is refused.
    /// </summary>
    public bool SpellAllowed(ESpell spell, int slot)
    {
        switch (spell)
        {
            case ESpell.Golem:
                if(UnitFactory.Instance.AliveGolemCount >= UnitFactory.MaxGolemsAllowed)
                {
                    return false;
                }
                break;
            case ESpell.BuffAttackSpeed:
                if (SpellEffectBuffSpeed.ParticlesAlive)
                {
                    return false;
                }
                break;
            case ESpell.BuffCritRate:
                if (SpellEffectBuffCrit.ParticlesAlive)
                {
                    return false;
                }
                break;
            case ESpell.WallsHealing:
                if (SpellEffectHealing.ParticlesAlive)
                {
                    return false;
                }
                break;
            default:
                break;
        }
        return PlayerState.Instance.ManaCurrent >= SlotManaCost[slot];
    }

    public void CastSpell(ESpell spell, int slot)
    {
        if (spell == ESpell.COUNT)
        {
            Debug.LogError("cannot cast none spell");
            return;
        }

        // Casting is blocked while the stage waits to end with no units alive.
        if (GameState.Instance.WaitingForStageEnd && UnitFactory.Instance.AliveUnitsCount == 0)
		{
			return;
		}
		
        if(!SpellAllowed(spell, slot))
		{
			return;
		}

        Vector3 pos = transform.position;
        string uuid = SpellUUIDs[(int)spell];
        switch(spell)
        {
            case ESpell.Golem:
			UnitFactory.Instance.SpawnGolem(uuid, pos.x, pos.y, m_railGolem);
            break;

            case ESpell.BuffCritRate:
            SpellEffectBuffCrit.SpawnSpell(TurretFactory.Instance.TurretMain.transform.position);
            break;

            case ESpell.BuffAttackSpeed:
            SpellEffectBuffSpeed.SpawnSpell(TurretFactory.Instance.TurretMain.transform.position);
            break;

            case ESpell.WallsHealing:
            // Healing at full HP returns before any mana is spent or any cooldown starts.
            if (PlayerState.Instance.HPCurrent == PlayerState.Instance.HPMax)
            {
                return;
            }
            // New HP is clamped between the current and maximum HP: 80 of 100 plus a power of 30
            // gives 100.
            float hpNew = Mathf.Clamp(PlayerState.Instance.HPCurrent + SpellImprovments.Get(ESpell.WallsHealing).Power, PlayerState.Instance.HPCurrent, PlayerState.Instance.HPMax);

            SpellEffectHealing.SpawnSpell(TurretFactory.Instance.TurretMain.transform.position);
            PlayerState.Instance.HPCurrent = hpNew;
            break;

            case ESpell.Firewall:
            // The firewall ignores the cursor and spawns at the wall's right edge.
            Vector3 posFWall = new Vector3(PlayerState.Instance.WallRef.RightEdge, 0f, 0f);
            SpellEffectFirewall.SpawnSpell(uuid, posFWall, posFWall, 0);
            break;

            default:
            pos = new Vector3(pos.x, pos.y, 0);
            Vector3 dest;
            AttackData at = SpellFactory.Instance.GetTemplate(uuid);

            // An instant spell uses the cursor point for both positions. A directional spell gets
            // a second point by rotating a leftward vector of length NativeRatio by the template's
            // Direction and adding it to the cursor. That point is then clamped to at least 512
            // native px left of NativeEdgeLeft and at most 512 native px above EdgeTop. A
            // Direction of 0 puts it NativeRatio to the cursor's left.
            if (at.Instant)
            {
                //if not directional then just hit
                dest = new Vector3(pos.x, pos.y, 0);
            }
            else
            {
                Quaternion shiftRot = Quaternion.AngleAxis(at.Direction, Vector3.forward);
                dest = shiftRot * new Vector3(-ScreenHelper.NativeRatio, 0, 0);
                dest = new Vector3(Mathf.Max(dest.x + pos.x, ScreenHelper.NativeEdgeLeft - 512 * ScreenHelper.NativePx), Mathf.Min(dest.y + pos.y, ScreenHelper.EdgeTop + 512 * ScreenHelper.NativePx), dest.z);
            }

            switch (SelectedSpell)
            {
                case ESpell.Fireball:
                    SpellEffectMeteor.SpawnSpell(uuid, dest, pos, 0);
                    break;
                case ESpell.Icebolt:
                    SpellEffectIceMountain.SpawnSpell(uuid, dest, pos, 0);
                    break;
                case ESpell.Tornado:
                    SpellEffectTornado.SpawnSpell(uuid, dest, pos, 0);
                    break;

                case ESpell.Roots:
                    SpellEffectRoots.SpawnSpell(uuid, dest, pos, 0);
                    break;
                default:
                    break;
            }
            break;

        }
        //subtract mana
        PlayerState.Instance.ManaCurrent = Mathf.Clamp(PlayerState.Instance.ManaCurrent - SlotManaCost[slot], 0, PlayerState.Instance.ManaMax);
		
        AnalyticsWrapper.SendEvent("Battle", "CastSpell", SelectedSpell.ToString());
        // The cooldown starts only for casts that reach this point.
        SlotCoolRefs[slot].OnCast();
    }
}
