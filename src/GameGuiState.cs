/*
 * Drives the battle scene's UI: it swaps panels, reacts to the end of a stage, fills the XP tier
 * bars and the health and mana bars, and runs a queue of post-stage popups. GameState calls
 * OpenStageCompleted or OpenStageFailed, which swap the HUD for an end panel. PopupsAuto then
 * fills m_popupsToOpen through CheckPopups, and OpenNextPopup shows one popup at a time; each
 * popup's buttons close it and ask for the next. When the queue runs dry m_popupsEnded turns true,
 * which releases the replay and next-stage coroutines waiting on it. Panel changes also toggle
 * GameState.GameStopped and the banner, so their order matters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameGuiState : MonoBehaviour {

    /// <summary>
    /// Set in Awake, and other scripts such as GameState reach this object through it; if several
    /// exist in a scene, the last to wake wins.
    /// </summary>
    public static GameGuiState Instance { get; private set; }

    public UIPanel PanelPause;
    public UIPanel PanelHUD;
    public UIPanel PanelStageComplete;
    public UIPanel PanelStageFailed;
    public UIPanel PanelLoading;
    public UIPanel PanelShare;
    public UIPanel PanelFreeCoins;
    public UIPanel PanelRate;
    public UIPanel PanelPopAdfree;
    public UIPanel PanelPopUnlimited;
    public UIPanel PanelPopFreeCoins;
    public UIPanel PanelPopComic;
    public UIPanel PanelPopFacebook;
    public UIPanel PanelPopTwitter;

    /// <summary>
    /// PanelPopEarned shows the text that ShowEarned writes into EarnedTextRef.
    /// </summary>
    public UIPanel PanelPopEarned;
    public UILabel EarnedTextRef;

    /// <summary>
    /// Last panel turned on through OpenPanelInstant. Closing does not clear it, so BackToMenu and
    /// OpenOutro check that it is still active before swapping it out.
    /// </summary>
    public UIPanel PanelActive { get; private set; }
    /// <summary>
    /// True while paused or stopped. Closing the HUD sets GameStopped, so any screen that replaced
    /// the HUD counts as modal.
    /// </summary>
    public bool IsModalPanelOpen { get { return GameState.Instance.GamePaused || GameState.Instance.GameStopped; } }

    public SliderTweener HPBarRef;
    public SliderTweener ManaBarRef;
    public SpellCursor SpellCursorRef;

    public DebugLvlInfo LabelStageRef;

    public StageNumberTweener BossTween;
    public StageNumberTweener StageNumTween;
    public StageNumberUpdater StageNum;
    public StageNumberUpdater StageNumPause;

    public ScoreTextUpdater[] Scores;

    public SliderTweener[] SliderTierRef;
    public GameObject[] OverflowTierRef;

    public Camera UiCam;
    public Camera GameCam;

    /// <summary>
    /// Shared by HpChanged and ManaChanged, so only one low-HP or low-mana alert shows at a time; a
    /// new one spawns only once the previous effect object is gone or inactive.
    /// </summary>
    private GameObject m_alertLowHpMana = null;

    /// <summary>
    /// End-stage panel opened last, either complete or failed. While it is non-null, ShowEarned and
    /// Earned_Ok put the earned popup on top of it instead of swapping out the HUD.
    /// </summary>
    private UIPanel m_panelEndStage;

    /// <summary>
    /// Becomes true when the popup queue is exhausted, when nothing was queued, or on replay from
    /// pause. StageReplayAsync and StageNextAsync wait on it and set it back to false when they
    /// finish.
    /// </summary>
    private bool m_popupsEnded;
    /// <summary>
    /// Filled by CheckPopups in a fixed order and drained one popup at a time by OpenNextPopup.
    /// </summary>
    private Queue<EPopup> m_popupsToOpen = new Queue<EPopup>();

    public bool HardwareBackBlocked;

    /// <summary>
    /// Failures since the last completion. It is sent as the value of the completion analytics
    /// event, then reset to zero.
    /// </summary>
    public int StageFailedCount;
    public int StageCompletedCount;
    public int StagePlayedCount;
    /// <summary>
    /// StageRateCounter and StagePopupCounter mirror PlayerPrefs values that CheckPopups increments
    /// and uses to schedule popups.
    /// </summary>
    public int StageRateCounter;
    public int StagePopupCounter;

    /// <summary>
    /// Awake runs before any Start, so Instance is ready when other objects use it in their Start.
    /// </summary>
    void Awake() {
        Instance = this;
    }

    // Use this for initialization
    void Start () {
        if (PanelPause == null || PanelHUD == null || PanelStageComplete == null) {
            Debug.LogError("DEFENDER: Panels not set", this);
        }
        if (HPBarRef == null || ManaBarRef == null || SpellCursorRef == null) {
            Debug.LogError("DEFENDER: Refs not set", this);
        }

        // Restores the persisted counter; CheckPopups reads it again anyway before incrementing.
        StageRateCounter = PlayerPrefs.GetInt(Popups.RateCounterKey, 0);
	}

    /// <summary>
    /// Closing comes before opening so the banner ends in the state the new panel needs: closing a
    /// non-HUD panel hides the banner, and opening a non-HUD, non-loading panel shows it again. A
    /// null argument is logged, but the other side still runs because both helpers skip null.
    /// </summary>
    public void ChangePanel(UIPanel toClose, UIPanel toOpen) {
        if (toOpen == null || toClose == null) {
            Debug.LogError("DEFENDER: null in toOpen/toClose");
        }
        ClosePanelInstant(toClose);
        OpenPanelInstant(toOpen);
    }

    public void OpenPanelInstant(UIPanel toOpen) {
        if (toOpen != null) {
            // Opening the HUD always resumes time by clearing GameStopped. ClosePanelInstant
            // leaves the HUD active, so an already active HUD is the normal case and returns
            // before the already-open error and the banner change.
            if (toOpen == PanelHUD) {
                GameState.Instance.GameStopped = false;
                if (toOpen.gameObject.activeSelf) {
                    return;
                }
            }
            if (toOpen.gameObject.activeSelf) {
                Debug.LogError("Defender: Already Opened: " + toOpen.gameObject, this);
            } else {
                // PanelActive changes only when the panel actually turns on.
                PanelActive = toOpen;
                toOpen.gameObject.SetActive(true);
            }

            // Banner rule: hidden during play, shown with Set(0.5f, 1f) on every other panel, and
            // left as it is for the loading screen.
            if (TapShowBanner.Instance != null) {
                if (toOpen == PanelHUD) {
                    TapShowBanner.Instance.Hide();
                } else if (toOpen != PanelLoading) {
                    TapShowBanner.Instance.Set(0.5f, 1f);
                }
            }
        }
    }


    public void ClosePanelInstant(UIPanel toClose) {
        if (toClose != null) {
            if (!toClose.gameObject.activeSelf) {
                Debug.LogError("Defender: Already Closed: " + toClose.gameObject, this);
            } else if (toClose == PanelHUD) {
                this.SpellCursorRef.SelectedSpell = ESpell.COUNT;
                GameState.Instance.GameStopped = true;
            } else {
                toClose.gameObject.SetActive(false);
            }

            if (TapShowBanner.Instance != null && toClose != PanelHUD) {
                TapShowBanner.Instance.Hide();
            }
        }
    }

    public void BackFromShare(GameObject sender) {
        ScoreTextUpdater.Instant = true;
        ChangePanel(PanelShare, PanelStageComplete);
    }

    public void BackFromFreeCoins(GameObject sender) {
        ScoreTextUpdater.Instant = true;
        // Returning from free coins resumes the popup chain, so the next queued popup follows, or
        // the queue is marked ended.
        ClosePanelInstant(PanelFreeCoins);
        OpenNextPopup();
    }

    public void OpenStageCompleted() {
        if (LevelManager.Instance != null) {
            // StageToLoad advances first, so the analytics labels below name the next stage;
            // finishing level 4 gives "Stage 5".
            PlayerState.Instance.StageToLoad = LevelManager.Instance.CurrentLevelNum + 1;
        }

        if (PlayerState.Instance.GameCompleted) {
            PlayerPrefsAdv.SetBool(ComicBook.OpenOutroKey, true);
            PlayerPrefsAdv.SetBool(PlayerState.EndlessCompletedKey, true);
            // Remembered for ShouldOpenOutro, so the next BackToMenu or Stage_Next loads the comic
            // scene instead.
            m_gameCompleted = true;
        }

        PlayerState.Instance.CalcScore(true);

        // StageFailedCount is sent before it is reset at the end of this method.
        AnalyticsWrapper.SendEvent("Battle", "StageComplete", "Stage " + PlayerState.Instance.StageToLoad, StageFailedCount);
        // realtimeSinceStartup ignores timeScale, so time spent paused is included; the value is
        // cut to whole seconds for the timing call.
        float spentTime = Time.realtimeSinceStartup - GameState.Instance.TimeStartStage;
        AnalyticsWrapper.SendTiming("Battle", (long)spentTime, "Stage Time", "Stage " + PlayerState.Instance.StageToLoad);

        SetTierBars();

        // Closing the HUD stops the game, setting timeScale to 0, before the end panel appears.
        this.ChangePanel(PanelHUD, PanelStageComplete);
        m_panelEndStage = PanelStageComplete;

        PlayerState.Instance.SaveScore(true, false);
        // Difficulty goes to Hard after a win and to Easy after a loss.
        PlayerState.Instance.Difficulty = EDifficulty.Hard;
        StageCompletedCount++;
        StagePlayedCount++;
        StageFailedCount = 0;
    }

    public void OpenStageFailed() {
        StageFailedCount++;
        StagePlayedCount++;
        PlayerState.Instance.CalcScore(false);

        // StageToLoad is not advanced on failure, so this label adds one to it.
        AnalyticsWrapper.SendEvent("Battle", "StageFailed", (PlayerState.Instance.StageToLoad + 1).ToString());
        SetTierBars();

        this.ChangePanel(PanelHUD, PanelStageFailed);
        m_panelEndStage = PanelStageFailed;

        PlayerState.Instance.SaveScore(true, false);
        PlayerState.Instance.Difficulty = EDifficulty.Easy;
    }

    public void OpenFreeCoins(GameObject sender) {
        OpenPanelInstant(PanelFreeCoins);
    }

    /// <summary>
    /// Fills each tier slider with progress from the current tier's XP threshold to the next
    /// tier's, where TierMinLevel maps a tier to an index into XpTable and both tiers are clamped
    /// to MaxTier. Example: thresholds 100 and 300, Xp 150 and XpStage 100 give a slider of
    /// (150-100)/200 = 0.25 and an overflow target of (250-100)/200 = 0.75, with TierBarOverflowed
    /// as the callback.
    /// </summary>
    public void SetTierBars() {
        int currentXp = PlayerState.Instance.Xp;
        int rewardXp = PlayerState.Instance.Xp + PlayerState.Instance.XpStage;

        int curTier = Mathf.Min(PlayerState.Instance.TierAvailable, PlayerState.Instance.MaxTier);
        int minXpNeeded = PlayerState.Instance.TierMinLevel[curTier];
        float minXp = PlayerState.Instance.XpTable[minXpNeeded];
        int nextTier = Mathf.Min(PlayerState.Instance.TierAvailable + 1, PlayerState.Instance.MaxTier);
        int nextXpNeeded = PlayerState.Instance.TierMinLevel[nextTier];
        float nextXp = PlayerState.Instance.XpTable[nextXpNeeded];

        // Overflow markers start hidden, and only the max-XP branch or TierBarOverflowed shows
        // them.
        foreach (GameObject overflowTier in OverflowTierRef) {
            overflowTier.SetActive(false);
        }

        bool xpMaxed = currentXp >= PlayerState.Instance.MaxXp;
        bool xpOverflowMaxed = rewardXp >= PlayerState.Instance.MaxXp;

        foreach (SliderTweener tier in SliderTierRef) {
            // At max XP every bar is full and every marker reads "Max\nLevel!".
            if (xpMaxed) {
                tier.SliderRef.sliderValue = 1;
                foreach (GameObject overflowTier in OverflowTierRef) {
                    overflowTier.GetComponent<UILabel>().text = "Max\nLevel!";
                    overflowTier.SetActive(true);
                }
            } else {
                tier.SliderRef.sliderValue = (currentXp - minXp) / (nextXp - minXp);
                tier.SetOverflow((rewardXp - minXp) / (nextXp - minXp), TierBarOverflowed, xpOverflowMaxed);
            }
        }

        // CalcTier runs after the bars have been computed from the old TierAvailable.
        PlayerState.Instance.CalcTier();
    }

    
    /// <summary>
    /// Callback handed to SliderTweener.SetOverflow; it shows every overflow marker.
    /// </summary>
    public void TierBarOverflowed() {
        foreach (GameObject overflowTier in OverflowTierRef) {
            overflowTier.SetActive(true);
        }
    }

    /// <summary>
    /// Sets the HP bar to current/max. Only when HP dropped does it spawn the low-HP effect and the
    /// alert sound, once the ratio is 0.4 or less: 30 of 100 gives 0.3 and alerts, while 50 gives
    /// 0.5 and does not.
    /// </summary>
    public void HpChanged(float current, float last, float max) {
        float cur = current / max;
        HPBarRef.Set(cur);

        //alert if lower
        if (current < last) {
            if (m_alertLowHpMana == null || !m_alertLowHpMana.activeSelf) {
                if (cur <= 0.4f) {
                    // Halving the bar's world position moves the effect halfway toward the world
                    // origin.
                    Vector3 spawnPos = this.HPBarRef.transform.position / 2f;
                    m_alertLowHpMana = ComicEffect.Spawn(ComicEffect.LowHpId, spawnPos, true, DepthHelper.Near).gameObject;

                    AudioSource sound = PlayerState.Instance.WallRef.SoundAlert;
                    // The sound plays only if the wall's alert source exists and is not muted.
                    if (sound != null && !sound.mute) {
                        sound.PlayOneShot(sound.clip);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Works like HpChanged but without the drop check or sound, so any update at or below 40% mana
    /// can alert. The effect is placed from the HP bar's position.
    /// </summary>
    public void ManaChanged(float current, float max) {
        float cur = current / max;
        ManaBarRef.Set(cur);

        if (m_alertLowHpMana == null || !m_alertLowHpMana.activeSelf) {
            if (cur <= 0.4f) {
                Vector3 spawnPos = this.HPBarRef.transform.position / 2f;
                m_alertLowHpMana = ComicEffect.Spawn(ComicEffect.LowManaId, spawnPos, true, DepthHelper.Near).gameObject;
            }
        }
    }

    public void Debug_Win(GameObject sender) {
    }

    public void Debug_Lose(GameObject sender) {
    }
    /// <summary>
    /// The fade-in and fade-out callbacks keep GameStopped in step with the HUD, and a panel that
    /// has faded out is deactivated along with its children.
    /// </summary>
    public void PanelFadedIn(GameObject sender) {
        Debug.Log("DEFENDER: ended opening: " + sender);
        if (sender == PanelHUD.gameObject) {
            GameState.Instance.GameStopped = false;
        }
    }
    public void PanelFadedOut(GameObject sender) {
        Debug.Log("DEFENDER: ended closing: " + sender);
        if (sender == PanelHUD.gameObject) {
            GameState.Instance.GameStopped = true;
        }
        sender.SetActiveRecursively(false);
    }

    /// <summary>
    /// If the game is completed and the outro not yet shown, this goes to the outro instead.
    /// Otherwise it sends the stages advanced this session (StageToLoad minus StageStarted), swaps
    /// the open panel for the loading panel, and loads the main menu scene.
    /// </summary>
    public void BackToMenu(GameObject sender) {
        if (ShouldOpenOutro()) {
            OpenOutro(sender);
        } else {
            AnalyticsWrapper.SendEvent("Battle", "Back To Menu", "num of stages", PlayerState.Instance.StageToLoad - PlayerState.Instance.StageStarted);

            if (PanelActive != null && PanelActive.gameObject.activeSelf) {
                ChangePanel(PanelActive, PanelLoading);
            } else {
                OpenPanelInstant(PanelLoading);
            }
            SceneHelper.Load(SceneHelper.MainMenu);
        }
    }

    /// <summary>
    /// Set only by OpenStageCompleted, when PlayerState reports the game completed.
    /// </summary>
    bool m_gameCompleted = false;

    private bool ShouldOpenOutro() {
        if (m_gameCompleted && !PlayerPrefsAdv.GetBool(ComicBook.OutroShownKey, false)) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Handles panels the same way as BackToMenu, but loads the comic scene.
    /// </summary>
    public void OpenOutro(GameObject sender) {
        AnalyticsWrapper.SendEvent("Battle", "Load Outro", "EndlessLvl", PlayerState.Instance.EndlessLevel);

        if (PanelActive != null && PanelActive.gameObject.active) {
            ChangePanel(PanelActive, PanelLoading);
        } else {
            OpenPanelInstant(PanelLoading);
        }
        SceneHelper.Load(SceneHelper.Comic, true);
    }
    /// <summary>
    /// Ignored while stopped, so pausing from an end panel or a popup does nothing. Setting
    /// GamePaused makes GameState swap the HUD for the pause panel.
    /// </summary>
    public void OpenPause(GameObject sender) {
        if (GameState.Instance.GameStopped) {
            return;
        }
        if (!GameState.Instance.GamePaused) {
            GameState.Instance.GamePaused = true;
        }
    }

    /// <summary>
    /// Unpausing swaps back to the HUD, which clears GameStopped and resumes time.
    /// </summary>
    public void ClosePause(GameObject sender) {
        GameState.Instance.GamePaused = false;
    }

    public void Pause_ToggleMusic(GameObject sender) {
        PlayerState.Instance.MusicEnabled = !PlayerState.Instance.MusicEnabled;
    }

    public void Pause_ToggleSound(GameObject sender) {
        PlayerState.Instance.SoundEnabled = !PlayerState.Instance.SoundEnabled;
    }   

    public void HUD_ShootStart(GameObject sender) {

        // Shooting toggles only while SelectedSpell is ESpell.COUNT, the value ClosePanelInstant
        // resets it to, so shoot presses are ignored while a spell is selected.
        if (SpellCursorRef.SelectedSpell == ESpell.COUNT) {
            GameState.Instance.Shoot = true;
        }
    }

    public void HUD_ShootEnd(GameObject sender) {
        if (SpellCursorRef.SelectedSpell == ESpell.COUNT) {
            GameState.Instance.Shoot = false;
        }
    }

    /// <summary>
    /// Expects the button name to have exactly three space-separated words and passes the third as
    /// the spell name; "Btn Spell Fire" gives "Fire".
    /// </summary>
    public void HUD_SelectSpell(GameObject sender) {
        string[] name = sender.name.Split(' ');
        if (name.Length != 3) {
            Debug.LogError("Spell name not set");
        }
        SpellCursorRef.SetSpell(name[2], sender);
    }

    /// <summary>
    /// Counts Stage_Next presses since the last stage advance. StageNextAsync proceeds only for the
    /// first press, and PopupsAuto skips popups while any press is pending.
    /// </summary>
    private int m_nextAsyncPending = 0;

    public void Stage_Replay(GameObject sender) {
        StartCoroutine(StageReplayAsync(sender));
    }

    public void Stage_Replay_Pause(GameObject sender) {
        // The pause panel has no popups to wait for, so the gate is opened directly.
        m_popupsEnded = true;
        StartCoroutine(StageReplayAsync(sender));
    }

    /// <summary>
    /// Waits frame by frame until popups end, then flushes analytics and calls CollectAllSpawned on
    /// the unit, spell and attack factories. It closes whichever end or pause panel is open,
    /// restarts the stage, and closes the popup gate again.
    /// </summary>
    IEnumerator StageReplayAsync(GameObject sender) {
        while (!m_popupsEnded) {
            yield return new WaitForEndOfFrame();
        }
        AnalyticsWrapper.DispatchEvents();

        UnitFactory.Instance.CollectAllSpawned();
        SpellFactory.Instance.CollectAllSpawned();
        AttackFactory.Instance.CollectAllSpawned();

        if (PanelStageComplete.gameObject.activeSelf) {
            ClosePanelInstant(PanelStageComplete);
        } else if (PanelStageFailed.gameObject.activeSelf) {
            ClosePanelInstant(PanelStageFailed);
        } else if (PanelPause.gameObject.activeSelf) {
            ClosePause(sender);
        }

        LevelManager.Instance.RestartStage();

        m_popupsEnded = false;
    }

    public void Stage_Next(GameObject sender) {
        // The outro takes precedence. Otherwise each press raises the pending count before
        // starting its coroutine.
        if (ShouldOpenOutro()) {
            OpenOutro(sender);
        } else {
            m_nextAsyncPending++;
            StartCoroutine(StageNextAsync(sender));
        }
    }

    /// <summary>
    /// Clears the per-stage yang, XP and coin tallies. It starts the popup chain only if popups
    /// have not already ended, no next-stage request is waiting, and CheckPopups queued something.
    /// </summary>
    public void PopupsAuto(bool won) {
        PlayerState.Instance.YangsStage = 0;
        PlayerState.Instance.XpStage = 0;
        PlayerState.Instance.CoinsStage = 0;
        if (!m_popupsEnded && m_nextAsyncPending < 1 && CheckPopups(won)) {
            OpenNextPopup();
        }
    }

    /// <summary>
    /// Two quick presses raise the count to 1 and then 2. The second coroutine sees 2 and exits at
    /// once, while the first advances the stage and sets the count back to zero.
    /// </summary>
    IEnumerator StageNextAsync(GameObject sender) {
        if (m_nextAsyncPending > 1) {
            yield break; //dont send more than 1 "next"
        }
        
        while (!m_popupsEnded) {
            yield return new WaitForEndOfFrame();
        }
        AnalyticsWrapper.DispatchEvents();

        UnitFactory.Instance.CollectAllSpawned();
        SpellFactory.Instance.CollectAllSpawned();
        AttackFactory.Instance.CollectAllSpawned();

        if (PanelStageComplete.gameObject.activeSelf) {
            ClosePanelInstant(PanelStageComplete);
        } else if (PanelStageFailed.gameObject.activeSelf) {
            ClosePanelInstant(PanelStageFailed);
        }

        LevelManager.Instance.NextStage();

        m_nextAsyncPending = 0;
        m_popupsEnded = false;
    }

    public void Goto_Share(GameObject sender) {
        ChangePanel(PanelStageComplete, PanelShare);
    }

    /// <summary>
    /// The share buttons forward "FakeClick" to the pressed object, then return to the
    /// stage-complete panel.
    /// </summary>
    public void Share_Facebook(GameObject sender) {
        sender.SendMessage("FakeClick");
        ChangePanel(PanelShare, PanelStageComplete);
    }
    public void Share_Google(GameObject sender) {
        sender.SendMessage("FakeClick");
        ChangePanel(PanelShare, PanelStageComplete);
    }
    public void Share_Twitter(GameObject sender) {
        sender.SendMessage("FakeClick");
        ChangePanel(PanelShare, PanelStageComplete);
    }

    /// <summary>
    /// Free-coin actions only forward "FakeClick", and the panel stays open until
    /// BackFromFreeCoins.
    /// </summary>
    public void FreecoinsLike(GameObject sender) {
        sender.SendMessage("FakeClick");
    }
    public void FreecoinsTweet(GameObject sender) {
        sender.SendMessage("FakeClick");
    }
    public void FreecoinsRate(GameObject sender) {
        sender.SendMessage("FakeClick");
    }

    /// <summary>
    /// Refreshes every score label and sets the earned text. The popup then goes on top of the
    /// end-stage panel once a stage has ended, or replaces the HUD during play, which stops the
    /// game. If neither applies, nothing opens.
    /// </summary>
    public void ShowEarned(int yangs, int coins) {
        foreach (ScoreTextUpdater score in Scores) {
            score.UpdateValue();
        }
        EarnedTextRef.text = Popups.GetEarnedText(yangs, coins);
        if(m_panelEndStage != null) {
            if (PanelFreeCoins.gameObject.activeSelf) {
                // Remembers that free coins was open underneath, so Earned_Ok can cycle it.
                FreeCoinPreErned = true;
            }
            OpenPanelInstant(PanelPopEarned);
        } else if (PanelHUD.gameObject.activeSelf) {
            this.ChangePanel(PanelHUD, PanelPopEarned);
        }
    }

    private bool FreeCoinPreErned = false;
    /// <summary>
    /// Mirrors ShowEarned: it closes the popup over an end panel, or swaps back to the HUD during
    /// play. Turning PanelFreeCoins off and on makes Unity send its components OnDisable and then
    /// OnEnable.
    /// </summary>
    public void Earned_Ok(GameObject sender) {
        if (m_panelEndStage != null) {
            if (FreeCoinPreErned) {
                this.PanelFreeCoins.gameObject.SetActive(false);
                this.PanelFreeCoins.gameObject.SetActive(true);
                FreeCoinPreErned = false;
            }
            ClosePanelInstant(PanelPopEarned);
        }
        else {
            this.ChangePanel(PanelPopEarned, PanelHUD);
        }
    }

    /// <summary>
    /// An empty queue marks popups as ended, which releases the waiting replay and next-stage
    /// coroutines. Otherwise one popup is dequeued, logged and opened, and its NotNow or Yes
    /// handler calls back here.
    /// </summary>
    public void OpenNextPopup() {
        if (m_popupsToOpen.Count == 0) {
            m_popupsEnded = true;
            return;
        }
        EPopup nextPopup = m_popupsToOpen.Dequeue();
        AnalyticsWrapper.SendEvent("Social", "Show Popup", nextPopup.ToString());
        switch (nextPopup) {
            case EPopup.AdFree:
                OpenPanelInstant(PanelPopAdfree);
                break;
            case EPopup.Comic:
                OpenPanelInstant(PanelPopComic);
                break;
            case EPopup.Freecoins:
                OpenPanelInstant(PanelPopFreeCoins);
                break;
            case EPopup.Rate:
                OpenPanelInstant(PanelRate);
                break;
            case EPopup.Unlimited:
                OpenPanelInstant(PanelPopUnlimited);
                break;
            case EPopup.Facebook:
                OpenPanelInstant(PanelPopFacebook);
                break;
            case EPopup.Twitter:
                OpenPanelInstant(PanelPopTwitter);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Raises the persisted counters and queues popups. The rate counter counts wins and any stage
    /// from 3 on, and the popup counter counts every call. After incrementing: Rate at rate count
    /// 3, 17, 31; AdFree at popup count 11, 23, 35; Comic at stage 3 or rate count 20, 38, 56;
    /// Facebook at 8, 26, 44; Twitter at 14, 32, 50. C# remainder keeps the sign, so counts below
    /// an offset never match. Freecoins queues whenever coins are under 3000 or yangs under 5.
    /// </summary>
    public bool CheckPopups(bool won = false) {
        m_popupsEnded = false;

        int curStage = PlayerState.Instance.StageToLoad;
        if (won || (!won && curStage >= 3)) {
            StageRateCounter = PlayerPrefs.GetInt(Popups.RateCounterKey, 0);
            StageRateCounter++;
            PlayerPrefs.SetInt(Popups.RateCounterKey, StageRateCounter);
        }
        StagePopupCounter = PlayerPrefs.GetInt(Popups.StagePopupKey, 0);
        StagePopupCounter++;
        PlayerPrefs.SetInt(Popups.StagePopupKey, StagePopupCounter);


        // Saved at once, so the counters persist even if the app closes during the popups.
        PlayerPrefs.Save();

        if (PlayerState.Instance.Coins < 3000 || PlayerState.Instance.Yangs < 5) {
            m_popupsToOpen.Enqueue(EPopup.Freecoins);
        }
        if (!PlayerPrefsAdv.GetBool(Popups.RateOpenedKey, false) && ((StageRateCounter - 3) % 14) == 0) {
            m_popupsToOpen.Enqueue(EPopup.Rate);
        }
        if (!PlayerState.Instance.AdsFree && ((StagePopupCounter - 11) % 12) == 0) {
            m_popupsToOpen.Enqueue(EPopup.AdFree);
        }
        if (!PlayerPrefsAdv.GetBool(Popups.ComicOpenedKey, false)) {
            if ((curStage == 3) || ((StageRateCounter - 20) >= 0 && (StageRateCounter - 20) % 18 == 0)) {
                m_popupsToOpen.Enqueue(EPopup.Comic);
            }

        }
        if (!PlayerPrefsAdv.GetBool(Popups.FacebookOpenedKey, false) && ((StagePopupCounter - 8) % 18) == 0) {
            m_popupsToOpen.Enqueue(EPopup.Facebook);
        } 
        if (!PlayerPrefsAdv.GetBool(Popups.TwitterOpenedKey, false) && ((StagePopupCounter - 14) % 18) == 0) {
            m_popupsToOpen.Enqueue(EPopup.Twitter);
        }

        // Returns whether anything was queued; with nothing queued the gate opens at once.
        if (m_popupsToOpen.Count > 0) {
            return true;
        }
        m_popupsEnded = true;
        return false;
    }

    /// <summary>
    /// True while popups are queued or any popup, end panel or fullscreen ad is showing. It returns
    /// false early when popups have ended and more than one next-stage request is pending.
    /// </summary>
    public bool CheckPopupsPending() {
        if (m_popupsToOpen.Count > 0) {
            return true;
        }
        if (m_popupsEnded && m_nextAsyncPending > 1) {
            return false;
        }
        if (PanelRate.gameObject.activeSelf || PanelPopAdfree.gameObject.activeSelf || PanelPopComic.gameObject.activeSelf || 
            PanelPopFreeCoins.gameObject.activeSelf || PanelPopUnlimited.gameObject.activeSelf || PanelStageComplete.gameObject.activeSelf 
            || PanelStageFailed.gameObject.activeSelf || PanelPopFacebook.gameObject.activeSelf || PanelPopTwitter.gameObject.activeSelf || TapShowFullscreen.Opened) {
            return true;
        }
        return false;
    }

    public void Adfree_NotNow(GameObject sender) {
        if (PanelPopAdfree.gameObject.activeSelf) {
            ClosePanelInstant(PanelPopAdfree);
            OpenNextPopup();
        }
    }
    public void Adfree_Yes(GameObject sender) {
        if (PanelPopAdfree.gameObject.activeSelf) {
            // Calls EarnBonus with GotoTreasuryKey and loads the main menu without opening the
            // remaining queued popups; Unlimited_Yes does the same.
            Popups.EarnBonus(Popups.GotoTreasuryKey, 0, 0);
            ChangePanel(PanelPopAdfree, PanelLoading);
            SceneHelper.Load(SceneHelper.MainMenu);
        }
    }

    public void Unlimited_NotNow(GameObject sender) {
        if (PanelPopUnlimited.gameObject.activeSelf) {
            ClosePanelInstant(PanelPopUnlimited);
            OpenNextPopup();
        }
    }
    public void Unlimited_Yes(GameObject sender) {
        if (PanelPopUnlimited.gameObject.activeSelf) {
            Popups.EarnBonus(Popups.GotoTreasuryKey, 0, 0);
            ChangePanel(PanelPopUnlimited, PanelLoading);
            SceneHelper.Load(SceneHelper.MainMenu);
        }
    }

    public void FreeCoins_NotNow(GameObject sender) {
        if (PanelPopFreeCoins.gameObject.activeSelf) {
            ClosePanelInstant(PanelPopFreeCoins);
            OpenNextPopup();
        }
    }
    public void FreeCoins_Yes(GameObject sender) {
        if (PanelPopFreeCoins.gameObject.activeSelf) {
            // Leads into the full free-coins panel, and BackFromFreeCoins resumes the chain from
            // there.
            ChangePanel(PanelPopFreeCoins, PanelFreeCoins);
        }
    }

    public void Comic_NotNow(GameObject sender) {
        if (PanelPopComic.gameObject.activeSelf) {
            ClosePanelInstant(PanelPopComic);
            OpenNextPopup();
        }
    }
    public void Comic_Yes(GameObject sender) {
        if (PanelPopComic.gameObject.activeSelf) {
            // Calls EarnBonus with the battle-after-comic key before loading the comic scene.
            Popups.EarnBonus(Popups.GotoBattleAfterComicKey, 0, 0);
            ChangePanel(PanelPopComic, PanelLoading);
            SceneHelper.Load(SceneHelper.Comic, true);
        }
    }

    public void Rate_NotNow(GameObject sender) {
        if (PanelRate.gameObject.activeSelf) {
            ClosePanelInstant(PanelRate);
            OpenNextPopup();
        }
    }
    public void Rate_Yes(GameObject sender) {
        if (PanelRate.gameObject.activeSelf) {
            // The Rate, Facebook and Twitter Yes handlers forward "FakeClick" to the button, then
            // continue the chain like NotNow.
            sender.SendMessage("FakeClick");
            ClosePanelInstant(PanelRate);
            OpenNextPopup();
        }
    }

    public void Facebook_NotNow(GameObject sender) {
        if (PanelPopFacebook.gameObject.activeSelf) {
            ClosePanelInstant(PanelPopFacebook);
            OpenNextPopup();
        }
    }
    public void Facebook_Yes(GameObject sender) {
        if (PanelPopFacebook.gameObject.activeSelf) {
            sender.SendMessage("FakeClick");
            ClosePanelInstant(PanelPopFacebook);
            OpenNextPopup();
        }
    }

    public void Twitter_NotNow(GameObject sender) {
        if (PanelPopTwitter.gameObject.activeSelf) {
            ClosePanelInstant(PanelPopTwitter);
            OpenNextPopup();
        }
    }
    public void Twitter_Yes(GameObject sender) {
        if (PanelPopTwitter.gameObject.activeSelf) {
            sender.SendMessage("FakeClick");
            ClosePanelInstant(PanelPopTwitter);
            OpenNextPopup();
        }
    }
}
