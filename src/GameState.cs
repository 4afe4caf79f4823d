/*
 * Holds the battle's core flags and decides when a stage ends. EndStage only raises a waiting
 * flag, and Update later turns it into GameGuiState.OpenStageFailed after a three-second delay, or
 * into OpenStageCompleted once no units or attacks remain. StartStage resets every subsystem and
 * reopens the HUD. The pause setter swaps the HUD and pause panels, and the stop setter sets
 * Time.timeScale to 0.
 */
using UnityEngine;

public class GameState : MonoBehaviour {
    public static GameState Instance { get; private set; }

    public WallState WallRef;

    [HideInInspector]
    public bool Shoot;
    [HideInInspector]
    public bool AllowInput;

    public float TimeStartStage;
	
    void Awake() {
        Instance = this;
    }

    public bool WaitingForStageComplete {
        get { return m_waitingForStageComplete; }
    }

    public bool WaitingForStageFail {
        get { return m_waitingForStageFail; }
    }

    public bool WaitingForStageEnd {
        get { return m_waitingForStageComplete || m_waitingForStageFail; }
    }

    private bool m_waitingForStageComplete;
    private bool m_waitingForStageFail;
    /// <summary>
    /// m_timerFail counts up with Time.deltaTime, which is scaled time, so the delay does not
    /// advance while GameStopped holds timeScale at 0.
    /// </summary>
    const float m_timerFailMax = 3f;
    private float m_timerFail;

    #region Game logic
    public void Update() {
        // When both flags are set in the same frame, failure wins.
        if (m_waitingForStageComplete && m_waitingForStageFail) {
            m_waitingForStageComplete = false; //fail has higher priority
        }

        // Input and shooting stay off during the delay, and input returns once the failed panel is
        // up.
        if (!m_waitingForStageComplete && m_waitingForStageFail) {
            AllowInput = false;
            Shoot = false;
            m_timerFail += Time.deltaTime;
            if (m_timerFail > m_timerFailMax) {
                GameGuiState.Instance.OpenStageFailed();
                AllowInput = true;
                m_waitingForStageFail = false;
            }
        } else if (!m_waitingForStageFail && m_waitingForStageComplete) {
            // Input stops as soon as no units are alive, while the remaining attacks finish before
            // the completed panel opens.
            if (UnitFactory.Instance.AliveUnitsCount == 0) {
                AllowInput = false;
                Shoot = false;
                if (AttackFactory.Instance.AliveAttacksCount == 0) {
                    m_waitingForStageComplete = false;
                    GameGuiState.Instance.OpenStageCompleted();
                    AllowInput = true;
                }
            }
        }
    }

    public void StartStage() {

        ComicEffect.SmokeNum = 0;
        AttackFactory.Instance.AttacksPool.DestroyExcessive();

        GameGuiState.Instance.StageNumTween.StartTween();
        GameGuiState.Instance.StageNum.SetStage(LevelManager.Instance.CurrentLevelNum);

        TurretFactory.Instance.ResetTurretsState();
        PlayerState.Instance.ResetState();
        GameGuiState.Instance.SpellCursorRef.ResetState();
        WallRef.ResetState();
        m_timerFail = 0f;
        TimeStartStage = Time.realtimeSinceStartup;

        if (!GameGuiState.Instance.PanelHUD.gameObject.activeSelf) {
            GameGuiState.Instance.OpenPanelInstant(GameGuiState.Instance.PanelHUD);
        }

        // Clearing pending ends means a restart during the fail delay does not end the new stage.
        m_waitingForStageComplete = false;
        m_waitingForStageFail = false;
        AllowInput = true;
        GameStopped = false;
    }

    /// <summary>
    /// A loss stops spawning and calls CeaseFire at once, while a win only waits for the field to
    /// clear.
    /// </summary>
    public void EndStage(bool win) {
        if (win) {
            m_waitingForStageComplete = true;
        } else {
            LevelManager.Instance.SpawnEnabled = false;
            UnitFactory.Instance.CeaseFire();
            m_waitingForStageFail = true;
        }
    }
    #endregion

    public void QuitGame() {
        Debug.Log("DEFENDER: Game Quit", this);
        Application.Quit();
    }

    #region Pause state
    private bool m_gamePaused;

    public bool GamePaused {
        get {
            return m_gamePaused;
        }
        set {
            m_gamePaused = value;
            // Runs on every assignment, even when the value is unchanged, so each set triggers a
            // panel swap.
            PausedChanged();
        }
    }

    public void PausedChanged() {
        Debug.Log("DEFENDER: GamePaused Changed to: " + m_gamePaused);
        if (m_gamePaused) {
            GameGuiState.Instance.ChangePanel(GameGuiState.Instance.PanelHUD, GameGuiState.Instance.PanelPause);
        } else {
            GameGuiState.Instance.ChangePanel(GameGuiState.Instance.PanelPause, GameGuiState.Instance.PanelHUD);
        }
    }

    #endregion

    #region Stopped state

    private bool m_gameStopped;

    public bool GameStopped {
        get {
            return m_gameStopped;
        }
        set {
            m_gameStopped = value;
            // 0 freezes scaled time, including deltaTime and physics, and 1 restores normal speed.
            Time.timeScale = m_gameStopped ? 0 : 1;
        }
    }
    #endregion
}
