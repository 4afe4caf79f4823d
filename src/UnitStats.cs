/*
 * Holds a unit's base values and level modifiers, and derives its current HP and speed from them.
 */
using UnityEngine;

public class UnitStats : MonoBehaviour
{
	public UnitInstance Inst;
	
	[SerializeField]
	public UnitData Current;
	
	public float MaxHp;
	public float MaxSpeed;
	
	public float		DmgLvlMod;
	public float		SpdLvlMod;
	public float		HpLvlMod;
	
	void Start()
	{
		if (Inst == null)
		{
			Debug.LogError("DEFENDER: UnitInstance is null");
		}
	}
	
	public void ResetSpeed()
	{
		// Timings
		float speedTime = ScreenHelper.NativeWidth / MaxSpeed;
		Current.Speed = ScreenHelper.NativeWidth / (speedTime - SpdLvlMod);
	}
	
	public void ResetStats()
	{
		// Example: MaxHp 200 and HpLvlMod 10 give 200 + 10 * 2 = 220, which also becomes HpMax for
		// the bar fraction.
		Current.HP = MaxHp + HpLvlMod * (MaxHp / 100f); // LevelMod = %
		m_hpMax = Current.HP;
	}
	
	private float m_hpMax;
	public float HpMax
	{
		get
		{
			return m_hpMax;
		}
	}
}
