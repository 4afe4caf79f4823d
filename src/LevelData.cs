/*
 * Serializable level description: unit spawn list, tick rate, slot count, background and BossId
 * values.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class LevelData
{
    public List<UnitInstance> Units = new List<UnitInstance>();
    public float TicksPerSecond;
    public int UnitSlots;
    public string Background;
    public string BossId;
    public string BossId2;
}
