/*
 * Builds turrets from template children and places up to three of them at fixed screen slots.
 * Start indexes the templates by child name, then calls SpawnTurrets. SpawnTurrets uses Spawn to
 * clone and set up each turret that PlayerState enables, and puts a still sphere decoration beside
 * it. Other code then reaches the spawned turrets through the Instance singleton. It uses that
 * singleton to reset them or to apply timed buffs to every turret present.
 */
using System.Collections.Generic;
using UnityEngine;

public class TurretFactory : MonoBehaviour
{
    public Transform TurretTemplatesRoot;
    public Camera CamRef;
    public Transform TurretsRoot;
    public GameObject TurretPrefab;
    public Transform UnitsRoot;

    public TurretState TurretTop;
    public TurretState TurretMain;
    public TurretState TurretBottom;

    public SpellState SpikeTop;
    public SpellState SpikeMain;
    public SpellState SpikeBottom;

    /// <summary>
    /// This dictionary is static, so its data outlives this component and is filled only while it
    /// is empty. The template dictionary below belongs to each instance and is rebuilt for each new
    /// factory.
    /// </summary>
    private static Dictionary<string, TurretData> s_turretDatas = new Dictionary<string, TurretData>();
    private Dictionary<string, GameObject> s_turretTemplates = new Dictionary<string, GameObject>();

    /// <summary>
    /// These are the spell template ids passed to SpellFactory for the sphere spawned at each
    /// turret slot.
    /// </summary>
    private static readonly string sphereTopId = "13896055668";
    private static readonly string sphereMidId = "13896056240";
    private static readonly string sphereBotId = "13896056256";

    private int m_lastNum;

    public static TurretFactory Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        if (TurretTemplatesRoot == null || TurretsRoot == null || TurretPrefab == null || CamRef == null || UnitsRoot == null)
        {
            Debug.LogError("DEFENDER: Turret Refs not set");
        }

        // Each dictionary is filled only when it is empty. This keeps Add from meeting a key that
        // is already in the dictionary, which would throw.
        var requiresDatas = s_turretDatas.Count == 0;
        var requiresObjects = s_turretTemplates.Count == 0;
        if (requiresDatas || requiresObjects)
        {
            for (var i = 0; i < TurretTemplatesRoot.childCount; i++)
            {
                var child = TurretTemplatesRoot.GetChild(i).gameObject;
                if (requiresDatas)
                {
                    // Every template child must carry a TurretState, and child names must be
                    // unique, or Add throws.
                    s_turretDatas.Add(child.name, child.GetComponent<TurretState>().StatsRef);
                }
                if (requiresObjects)
                {
                    s_turretTemplates.Add(child.name, child);
                }
            }
        }

        SpawnTurrets();
    }

    public bool ContainsData(string name)
    {
        return s_turretDatas.ContainsKey(name);
    }

    public TurretData GetData(string name)
    {
        return s_turretDatas[name];
    }

    public TurretState Spawn(string turretName, Vector3 pos, bool player)
    {
        if (!s_turretDatas.ContainsKey(turretName))
        {
            Debug.LogError(string.Format("DEFENDER: Unknown turret name: \"{0}\"", turretName));
            return null;
        }

        // Spawn checks only the data dictionary, so the template dictionary must hold the same
        // names.
        var templ = s_turretTemplates[turretName];
        var turret = Instantiate(templ) as GameObject;
        // The name gets a running counter padded to three digits; for example, the eighth spawn of
        // "X" is "X#007".
        turret.name = string.Format("{0}#{1:000}", turretName, m_lastNum++);
        turret.transform.parent = TurretsRoot;
        var s = turret.GetComponent<TurretState>();

        // This switches off the whole hierarchy and then reactivates only the root. Children stay
        // off until they are switched on again, as the sprite is below.
        turret.SetActiveRecursively(false);
        turret.SetActive(true);
        // Only one controller is switched on: the player controller for a player turret, otherwise
        // the AI controller.
        if (player)
        {
            s.CtrlPlayerRef.On = true;
        }
        else
        {
            s.CtrlAiRef.On = true;
        }

        turret.transform.position = pos;
        // The target size is at least 0.5. A Scale of 0.3 becomes 0.5, while a Scale of 1.2 stays
        // 1.2.
        var scale = Mathf.Max(s.StatsRef.Scale, 0.5f);
        turret.GetComponent<BounceInScale>().MaxSize = scale;
        // The turret starts with zero width and height. BounceInScale receives the target size
        // through MaxSize.
        turret.transform.localScale = new Vector3(0, 0, 1);

        s.ResetState();
        s.UnitsRoot = UnitsRoot;
        s.SpriteRef.gameObject.SetActive(true);
        s.SpriteRef.SetAnimInstant(EAnim.Walk, EPlayMode.Forward | EPlayMode.Loop, false);
        s.AttackRef.Activate();
        return s;
    }

    /// <summary>
    /// Positions are measured in native pixels from the left and top screen edges, then converted
    /// with NativePx. The top and bottom slots are AI turrets, and only the middle slot is
    /// player-controlled. Each turret gets the improvement values for its own slot.
    /// </summary>
    public void SpawnTurrets()
    {
        if (PlayerState.Instance.TurretTopOn)
        {
            var posTop = new Vector3();
            posTop.x = ScreenHelper.NativeEdgeLeft + 141 * ScreenHelper.NativePx;
            posTop.y = ScreenHelper.EdgeTop - 107 * ScreenHelper.NativePx;
            posTop.z = DepthHelper.Turret - 1 * DepthHelper.TurretInst;
            TurretTop = Spawn(PlayerState.Instance.TurretTopId, posTop, false);
            TurretTop.SpriteRef.RandomizeFrame();
            TurretTop.ImpAtkSpeed = Improvement.Turret1AttackSpeed.CurrentValue;
            TurretTop.ImpCritDamage = Improvement.Turret1CritDamage.CurrentValue;
            TurretTop.ImpCritRate = Improvement.Turret1CritRate.CurrentValue;
            TurretTop.ImpDamage = Improvement.Turret1Damage.CurrentValue;

            var posSphereTop = new Vector3();
            posSphereTop.x = ScreenHelper.NativeEdgeLeft + 148 * ScreenHelper.NativePx;
            posSphereTop.y = ScreenHelper.EdgeTop - 158.5f * ScreenHelper.NativePx;
            // The sphere sits 0.05 in front of its turret on z. Its start and end positions are
            // the same.
            posSphereTop.z = DepthHelper.Turret - 1 * DepthHelper.TurretInst - 0.05f;
            SpikeTop = SpellFactory.Instance.SpawnSpell(sphereTopId, posSphereTop, posSphereTop, LayersHelper.SpellEffect);
            // With its animation paused and its movement and collider disabled, the sphere neither
            // moves nor hits anything. Reparenting keeps it under TurretsRoot with the turrets.
            SpikeTop.SpriteRef.PauseAnim(true);
            SpikeTop.MovementRef.enabled = false;
            SpikeTop.ColliderRef.enabled = false;
            SpikeTop.transform.parent = TurretsRoot;
        }

        if (PlayerState.Instance.TurretMidOn)
        {
            var posMid = new Vector3();
            posMid.x = ScreenHelper.NativeEdgeLeft + 90 * ScreenHelper.NativePx;
            posMid.y = ScreenHelper.EdgeTop - 407 * ScreenHelper.NativePx;
            posMid.z = DepthHelper.Turret - 1 * DepthHelper.TurretInst;
            // The middle turret uses the general weapon improvements, not the turret ones.
            TurretMain = Spawn(PlayerState.Instance.TurretMidId, posMid, true);
            TurretMain.SpriteRef.RandomizeFrame();
            TurretMain.ImpAtkSpeed = Improvement.WeaponAttackSpeed.CurrentValue;
            TurretMain.ImpCritDamage = Improvement.WeaponCritDamage.CurrentValue;
            TurretMain.ImpCritRate = Improvement.WeaponCritRate.CurrentValue;
            TurretMain.ImpDamage = Improvement.WeaponDamage.CurrentValue;

            var posSphereMid = new Vector3();
            posSphereMid.x = ScreenHelper.NativeEdgeLeft + 98 * ScreenHelper.NativePx;
            posSphereMid.y = ScreenHelper.EdgeTop - 475 * ScreenHelper.NativePx;
            posSphereMid.z = DepthHelper.Turret - 1 * DepthHelper.TurretInst - 0.05f;
            SpikeMain = SpellFactory.Instance.SpawnSpell(sphereMidId, posSphereMid, posSphereMid, LayersHelper.SpellEffect);
            SpikeMain.SpriteRef.PauseAnim(true);
            SpikeMain.MovementRef.enabled = false;
            SpikeMain.ColliderRef.enabled = false;
            SpikeMain.transform.parent = TurretsRoot;
        }

        if (PlayerState.Instance.TurretBottomOn)
        {
            var posBot = new Vector3();
            posBot.x = ScreenHelper.NativeEdgeLeft + 78 * ScreenHelper.NativePx;
            posBot.y = ScreenHelper.EdgeTop - 770 * ScreenHelper.NativePx;
            posBot.z = DepthHelper.Turret - 1 * DepthHelper.TurretInst;
            TurretBottom = Spawn(PlayerState.Instance.TurretBottomId, posBot, false);
            TurretBottom.SpriteRef.RandomizeFrame();
            TurretBottom.ImpAtkSpeed = Improvement.Turret2AttackSpeed.CurrentValue;
            TurretBottom.ImpCritDamage = Improvement.Turret2CritDamage.CurrentValue;
            TurretBottom.ImpCritRate = Improvement.Turret2CritRate.CurrentValue;
            TurretBottom.ImpDamage = Improvement.Turret2Damage.CurrentValue;

            var posSphereBot = new Vector3();
            posSphereBot.x = ScreenHelper.NativeEdgeLeft + 91 * ScreenHelper.NativePx;
            posSphereBot.y = ScreenHelper.EdgeTop - 843 * ScreenHelper.NativePx;
            posSphereBot.z = DepthHelper.Turret - 1 * DepthHelper.TurretInst - 0.05f;
            SpikeBottom = SpellFactory.Instance.SpawnSpell(sphereBotId, posSphereBot, posSphereBot, LayersHelper.SpellEffect);
            SpikeBottom.SpriteRef.PauseAnim(true);
            SpikeBottom.MovementRef.enabled = false;
            SpikeBottom.ColliderRef.enabled = false;
            SpikeBottom.transform.parent = TurretsRoot;
        }
    }

    /// <summary>
    /// TurretTop and TurretBottom are checked for null because their slots can be switched off.
    /// TurretMain is reset without a check.
    /// </summary>
    public void ResetTurretsState()
    {
        TurretMain.ResetState();
        if (TurretTop != null)
        {
            TurretTop.ResetState();
        }
        if (TurretBottom != null)
        {
            TurretBottom.ResetState();
        }
    }

    /// <summary>
    /// Each present turret that has a TurretBuff gets the same duration and amount. Turrets without
    /// the component are skipped.
    /// </summary>
    public void BuffAttackSpeed(float time, float amount)
    {
        if (TurretMain != null)
        {
            var buff = TurretMain.gameObject.GetComponent<TurretBuff>();
            if (buff != null)
            {
                buff.AttackSpeed(time, amount);
            }
        }
        if (TurretTop != null)
        {
            var buff = TurretTop.gameObject.GetComponent<TurretBuff>();
            if (buff != null)
            {
                buff.AttackSpeed(time, amount);
            }
        }
        if (TurretBottom != null)
        {
            var buff = TurretBottom.gameObject.GetComponent<TurretBuff>();
            if (buff != null)
            {
                buff.AttackSpeed(time, amount);
            }
        }
    }

    /// <summary>
    /// Buffs crit rate through the same per-turret checks as BuffAttackSpeed.
    /// </summary>
    public void BuffCritRate(float time, float amount)
    {
        if (TurretMain != null)
        {
            var buff = TurretMain.gameObject.GetComponent<TurretBuff>();
            if (buff != null)
            {
                buff.CritRate(time, amount);
            }
        }
        if (TurretTop != null)
        {
            var buff = TurretTop.gameObject.GetComponent<TurretBuff>();
            if (buff != null)
            {
                buff.CritRate(time, amount);
            }
        }
        if (TurretBottom != null)
        {
            var buff = TurretBottom.gameObject.GetComponent<TurretBuff>();
            if (buff != null)
            {
                buff.CritRate(time, amount);
            }
        }
    }
}
