/*
 * Loads stage definitions from text resources, caches them by wrapped stage number and releases
 * their units over time. LoadStage fills a queue with units whose templates exist and starts a
 * stage clock at the first unit's time. Each Update advances that clock and moves due units into a
 * pending queue, dropping units not flagged for the current difficulty. It spawns pending units
 * while alive plus pending units fit the level's slot limit. After the last regular unit the
 * manager ends the stage, or it shows the boss banner, spawns the boss and ends the stage once
 * nothing is left alive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[Serializable]
public class UnitInstance
{
	public string TemplateId;
	public int Tick;
	public int Rail;
    public bool SpawnOnEasy;
    public bool SpawnOnHard;

	/// <summary>
	/// The boss rail is drawn with the integer Random.Range, whose upper bound is exclusive, so it
	/// falls in 0..RailNum-1.
	/// </summary>
	public static readonly int RailNum = 7;
}

class LevelManager: MonoBehaviour
{
    public static LevelManager Instance { get; private set; }
	///path to all the levels
	private static readonly string s_path = "GameData/Levels/";
    /// <summary>
    /// A BossId equal to this value marks a level without a boss.
    /// </summary>
    private static string m_withoutBoss = "0";

    public int CurrentLevelNum { get; private set; }

    /// <summary>
    /// Mathf.Repeat folds the ever-growing stage number into 0..StagesPerEndless-1; with 10 stages
    /// per endless run, stage 23 loads level 3.
    /// </summary>
    public int CurrentLevelNumWrapped { get { return (int)Mathf.Repeat(CurrentLevelNum, PlayerState.StagesPerEndless); } }
	public float CurrentTime { get; private set; }
	public float CurrentTimeVisible { get; private set; }
	public float CurrentLevelDuration { get; private set; }
    public int UnitsLeft { get { return m_queueUnits.Count; } }

    public bool LevelWithBoss { get { return CurrentLevel.BossId != m_withoutBoss || CurrentLevel.BossId2 != m_withoutBoss; } }

    public bool SpawnEnabled = true;
	
    SortedDictionary<int, LevelData> m_levelsCache;
    LevelData CurrentLevel;

    /// <summary>
    /// Units not yet due, in level order. The loop in Update stops at the first unit still ahead,
    /// so units must be sorted by tick.
    /// </summary>
    Queue<UnitInstance> m_queueUnits;
    /// <summary>
    /// Units that are due and allowed on this difficulty but are held back until slots free up.
    /// </summary>
    Queue<UnitInstance> m_queueToSpawn;

	bool WaitingForBoss = false;
	bool BossSpawned = false;
    bool WaitForSlots = false;

	public Background BackRef;

    /// <summary>
    /// Smallest tick in the level, so the clock starts at the first unit's time instead of zero.
    /// </summary>
    int m_lowestTick = 0;
    //sometimes spawned units tick with greater delay that first unit spawned. this causes units to spawn with delay. fix:
    //wait 1 frame after level loaded
    bool m_postStart = false;

    void Start()
    {
        if (BackRef == null)
        {
            Debug.LogError("DEFENDER: Refs not set", this);
        }
        Instance = this;

        CurrentLevelNum = PlayerState.Instance.StageToLoad;
		LoadStage(CurrentLevelNumWrapped);
    }

	public void RestartStage()
	{
		LoadStage(CurrentLevelNumWrapped);
	}

	public void NextStage()
	{   
        CurrentLevelNum++;
        LoadStage(CurrentLevelNumWrapped);
	}

	/// <summary>
	/// Takes level i from the cache or from Resources as GameData/Levels/level_NNN, with i padded
	/// to three digits (7 gives level_007). It then rebuilds both queues, resets the boss flags and
	/// starts the stage through GameState.
	/// </summary>
	public void LoadStage(int i)
	{
        if (m_levelsCache == null)
        {
            m_levelsCache = new SortedDictionary<int, LevelData>();
        }

        if (!m_levelsCache.ContainsKey(i))
        {
            TextAsset asset = (TextAsset)Resources.Load(string.Format("{0}level_{1:000}", s_path, i));
            if (asset == null)
            {
                Debug.LogError("DEFENDER: Level def not found: " + i, this);
            }

            LevelData l = LevelDeserializer.Deserialize(asset.text);

            if (asset == null)
            {
                Debug.LogError("DEFENDER: Cannot create level def: " + i, this);
            }
            else
            {
                m_levelsCache.Add(i, l);
            }
            // The parsed LevelData stays in the cache, so the raw text asset can be released.
            Resources.UnloadAsset(asset);
        }
        else
        {
            Debug.LogWarning("DEFENDER: Level cached");
        }
        CurrentLevel = m_levelsCache[i];
	
		// Uses the last unit's tick, so the unit list must be non-empty: tick 600 at 20 ticks per
		// second gives 30 seconds.
		CurrentLevelDuration = CurrentLevel.Units[CurrentLevel.Units.Count - 1].Tick / CurrentLevel.TicksPerSecond;

		BackRef.SetBackground(CurrentLevel.Background);

		m_queueUnits = new Queue<UnitInstance>();
        m_queueToSpawn = new Queue<UnitInstance>();
        // This sentinel is larger than any expected tick, so the first unit always lowers it.
        m_lowestTick = 99999999;
		foreach(UnitInstance ui in CurrentLevel.Units)
		{
            // Unknown templates are logged and left out of the queue, but their tick still counts
            // toward m_lowestTick below.
            if(!UnitFactory.Instance.ContainsTemplate(ui.TemplateId))
            {
                Debug.LogError(string.Format("DEFENDER: Unknown unit id: {0} at level {1}, rail {2}, tick {3}", new object[] { ui.TemplateId, i, ui.Rail, ui.Tick }));
            }
            else
            {
                m_queueUnits.Enqueue(ui);
            }
			if(ui.Tick < m_lowestTick)
			{
				m_lowestTick = ui.Tick;
			}
		}

        GameState.Instance.StartStage();

        // With a lowest tick of 40 at 20 ticks per second the clock starts at 2 seconds, so the
        // first unit is due at once.
        CurrentTime = m_lowestTick / CurrentLevel.TicksPerSecond;
        CurrentTimeVisible = CurrentTime;

        SpawnEnabled = true;
        BossSpawned = false;
        WaitingForBoss = false;

        m_postStart = true;
	}

    /// <summary>
    /// Zeroes the static particle counters of the three buff spells, so that SpellAllowed does not
    /// treat particles from the previous stage as alive.
    /// </summary>
    private void PostStageStarted()
    {
        SpellEffectBuffSpeed.ResetParticles();
        SpellEffectBuffCrit.ResetParticles();
        SpellEffectHealing.ResetParticles();
    }

    void Update()
    {
        if (m_postStart)
        {
            PostStageStarted();
            m_postStart = false;
        }

        if (GameState.Instance.GameStopped)
        {
            return;
        }

        // Nothing advances or spawns during the first second after the scene loads.
        if (Time.timeSinceLevelLoad < 1)
        {
            return;
        }

        if (!SpawnEnabled)
        {
            return;
        }

        // This branch is reached once the last regular unit has been dequeued and every pending
        // unit has spawned. Without a boss the stage ends at once. Otherwise the boss banner tween
        // starts when the field is clear, and the boss spawns on a random rail once the tween
        // reports its out phase.
        if(WaitingForBoss && m_queueToSpawn.Count == 0)
		{
			if(CurrentLevel.BossId == m_withoutBoss)
			{
				WaitingForBoss = false;
				GameState.Instance.EndStage(true);
			}
			else if(!GameGuiState.Instance.BossTween.AnyOn && UnitFactory.Instance.AliveUnitsCount == 0)
			{
				GameGuiState.Instance.BossTween.StartTween();
			}
			else if(GameGuiState.Instance.BossTween.m_tweenOut)
			{
				UnitFactory.Instance.SpawnUnit(new UnitInstance
					{
						TemplateId = CurrentLevel.BossId, 
						Rail = UnityEngine.Random.Range(0, UnitInstance.RailNum),
					}, CurrentLevelNum);

				WaitingForBoss = false;
				BossSpawned = true;
			}
			return;
		}
		
		///if boss spawned then wait for all units to die and end 
		if(BossSpawned)
		{
			if(UnitFactory.Instance.AliveUnitsCount == 0)
			{            
                Debug.Log("DEFENDER: Unit Queue empty. Waiting for units to disappear", this);
                GameState.Instance.EndStage(true);
			}
			return;
		}
        
		// The stage clock only runs while alive plus pending units fit in UnitSlots, so a full
		// field pauses the schedule. With 5 slots, 4 alive and 1 pending still advances; 5 alive
		// and 1 pending does not.
		if(UnitFactory.Instance.AliveUnitsCount + m_queueToSpawn.Count <= CurrentLevel.UnitSlots)
        {
            CurrentTime += Time.deltaTime;
        }

		///any dequeued but not spawned units inc the visible time
        if (m_queueToSpawn.Count == 0 || (m_queueToSpawn.Count != 0 && CurrentTimeVisible <= m_queueToSpawn.Peek().Tick / CurrentLevel.TicksPerSecond))
		{
			CurrentTimeVisible += Time.deltaTime;
		}
		
		// Every unit whose time has come moves in one frame. The last one dequeued sets
		// WaitingForBoss even if the difficulty filter then drops it.
		while(m_queueUnits.Count > 0 && CurrentTime >= m_queueUnits.Peek().Tick / CurrentLevel.TicksPerSecond)
        {
            UnitInstance u = m_queueUnits.Dequeue();
            if(m_queueUnits.Count == 0)
            {
                //when dequeued all regular units then queue boss (or the end of a stage without one)
                WaitingForBoss = true;
            }

            // Any difficulty other than Easy or Hard keeps every unit.
            if(PlayerState.Instance.Difficulty == EDifficulty.Easy && !u.SpawnOnEasy)
            {
                continue; // dequeued but not spawned
            }

            if (PlayerState.Instance.Difficulty == EDifficulty.Hard && !u.SpawnOnHard)
            {
                continue; // dequeued but not spawned
            }

            //if dequeued then moveit to spawn queue
            m_queueToSpawn.Enqueue(u);
		}
		///spawn regular units as it is
		if(UnitFactory.Instance.AliveUnitsCount + m_queueToSpawn.Count <= CurrentLevel.UnitSlots)
		{
	        // The slot check already counts the pending units, so when it passes, all due pending
	        // units spawn together in this frame.
	        while(m_queueToSpawn.Count > 0 && CurrentTime >= m_queueToSpawn.Peek().Tick / CurrentLevel.TicksPerSecond)
	        {
	            UnitInstance u = m_queueToSpawn.Dequeue();
				UnitFactory.Instance.SpawnUnit(u, CurrentLevelNumWrapped);
	        }
		}
    }
}
