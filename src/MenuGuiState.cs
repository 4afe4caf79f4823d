/*
 * Drives the main menu: it keeps one panel visible at a time, tracks which shop item is selected,
 * shows that item's description and price, and charges coins or yangs when the buy button is
 * pressed. Button handlers call OpenPanel, which hides the previous panel and reads the new
 * panel's PanelTop to set the top bars, banner, help, description and back button. Moving between
 * ordinary panels also clears the selection through SelectPanel. SelectItem, SelectSpell and
 * GotoSpellDetails set Selected, whose setter lights or greys the buy button. BuySelected then
 * reads Selected to find an improvement, a spell or a helper turret to charge for. First-run
 * popups run as coroutines that later reopen the panel saved in m_panelBeforeParental.
 */
using UnityEngine;

public class MenuGuiState : MonoBehaviour
{
	#region Single references
	/// <summary>
	/// Assigned in Awake, so each scene load replaces it with the newest menu.
	/// </summary>
	public static MenuGuiState Instance = null;
	/// <summary>
	/// Static, so it survives scene reloads: the first Start in a process shows the splash and sets
	/// it, and later loads, such as the reload in ResetSlot, open the main panel directly.
	/// </summary>
	public static bool SplashCookie = false;
	/// <summary>
	/// UpdateTiers runs its body only while this is true and clears it, so tier locking happens
	/// once per menu load.
	/// </summary>
	private bool m_updateTiers = true;
	/// <summary>
	/// Cleared by UpdateSpells and set again after each spell purchase, so spell button colours are
	/// rebuilt only when they may have changed.
	/// </summary>
	private bool m_updateSpells = true;

	public UnityEngine.GameObject PanelWaitingIAB;
	public UIPanel PanelSplash;
	public UIPanel PanelAreYouSureQuit;
	public UIPanel PanelMain;
	public UIPanel PanelSettings;
	public UIPanel PanelAreYouSureReset;

	public UIPanel PanelWeapon;
	public UIPanel PanelWeaponTypes;
	public UIPanel PanelWeaponPassive;

	public UIPanel PanelMagic;
	public UIPanel PanelMagicTypes;
	public UIPanel PanelMagicSpell;
	public UIPanel PanelMagicPassive;

	public UIPanel PanelWall;
	public UIPanel PanelWallTurret1;
	public UIPanel PanelWallTurret2;

	public UIPanel PanelGolem;

	public UIPanel PanelLoading;

	public UIPanel PanelGetMore;
	public UIPanel PanelHelpButton;
	public UIPanel PanelDalmevanFullscreen;
	public UIPanel PanelFreeCoins;
	public UIPanel PanelConnection;
	public UIPanel PanelPopPostInstall;

	public GameObject[] PanelsTop;
	public UIPanel PanelDescription;
	public UIPanel PanelBack;

	public UILabel DescLabel;

	public UIPanel PanelPopParental;

	public UIPanel PanelEarned;
	public UILabel LabelEarned;

	public UIPanel PanelPopEndless;
	public UILabel EndlessText;

	/// <summary>
	/// SetPrice writes the same text into every label here.
	/// </summary>
	public UILabel[] PriceLabel;
	/// <summary>
	/// SetPriceActive toggles index 0 and UpdateSpellDetail toggles index 1, so at least two
	/// entries are needed.
	/// </summary>
	public GameObject[] BuyParent;

	public UILabel DescSpellLabel;
	public UISprite DescSpellSprite;
	public DragDropCursor SpellDragRef;

	public SliderTweener SliderTierRef;
	public StageNumberUpdater StageNumRef;

	public GameObject TutorialRef;


	public GameObject SelectedSign;

	/// <summary>
	/// SelectWeapons indexes these with the stored turret number minus one, so turret 1 to 5 maps
	/// to index 0 to 4.
	/// </summary>
	public GameObject[] WeaponsFire = new GameObject[5];
	public GameObject[] WeaponsWater = new GameObject[5];
	public GameObject[] WeaponsWind = new GameObject[5];
	public GameObject[] WeaponsEarth = new GameObject[5];

	public ScoreTextUpdater[] ScoreCoins;
	public ScoreTextUpdater[] ScoreYangs;

	public BoxCollider BuyClick;
	UISprite m_buySprite;
	public bool AllowSetSpell;
	#endregion

	#region Reference handling
	/// <summary>
	/// Dark grey shared by locked weapon buttons, locked spells and the disabled buy button.
	/// </summary>
	public static readonly Color ColBlocked = new Color(0.25f, 0.25f, 0.25f, 1f);
	PanelTop m_panelCurrent;
	/// <summary>
	/// Reads the UIPanel off the PanelTop stored by the last OpenPanel call, so it only has meaning
	/// once a panel has been opened.
	/// </summary>
	public UIPanel PanelCurrent
	{
		get { return m_panelCurrent.GetComponent<UIPanel>(); }
	}
	/// <summary>
	/// Filled in Start; ClosePanels deactivates every entry except the one passed.
	/// </summary>
	System.Collections.Generic.List<UIPanel> m_panels;

	string m_selected;
	/// <summary>
	/// Assigning any non-null id lights the buy button; assigning null greys it and hides the price
	/// through UpdateBuyButton.
	/// </summary>
	private string Selected
	{
		get { return m_selected; }
		set
		{
			m_selected = value;
			UpdateBuyButton(m_selected != null);
		}
	}
	GameObject SelectedGob;
	/// <summary>
	/// True only when the selected object carries a GameButtonSender; GotoHelp uses this and
	/// m_selectedSpell to decide whether to hand SelectedGob to the tutorial.
	/// </summary>
	bool m_selectedBuyable = false;
	bool m_selectedSpell = false;

	/// <summary>
	/// Panel reopened when the parental, post-install or endless popup is dismissed.
	/// </summary>
	UIPanel m_panelBeforeParental;
	UIPanel m_freecoinsBack;

	/// <summary>
	/// Update keeps SelectedSign on this transform every frame while the weapon types panel is
	/// active.
	/// </summary>
	Transform m_selectedWeapon;
	#endregion


	#region Beginning and end
	private void Awake()
	{
		Instance = this;
	}

	private void Start()
	{
		// Restores normal time flow, so the menu animates even if a scene left timeScale changed.
		Time.timeScale = 1f;

		m_panels = new System.Collections.Generic.List<UIPanel>()
		{
			PanelSplash,
			PanelAreYouSureQuit,
			PanelMain,
			PanelSettings,
			PanelWeapon,
			PanelWeaponTypes,
			PanelWeaponPassive,
			PanelMagic,
			PanelMagicTypes,
			PanelMagicSpell,
			PanelMagicPassive,
			PanelWall,
			PanelWallTurret1,
			PanelWallTurret2,
			PanelGolem,
			PanelGetMore,
		};

		// Cached so UpdateBuyButton can recolour the buy sprite without looking it up each time.
		m_buySprite = BuyClick.GetComponent<UISprite>();

		StageNumRef.SetStage(PlayerState.Instance.StageToLoad);

		if (SplashCookie)
		{
			GotoMain(gameObject);
		}
		else
		{
			SplashCookie = true;
			OpenPanel(PanelSplash);
		}

		// One-shot flag: it is cleared and saved before the jump to the get-more panel, so the
		// jump happens on one load only.
		if (PlayerPrefsAdv.GetBool(Popups.GotoTreasuryKey))
		{
			PlayerPrefsAdv.SetBool(Popups.GotoTreasuryKey, false);
			PlayerPrefs.Save();
			GotoMore(gameObject);
		}

		// WaitForParental sets this key itself, so the parental popup appears until it has been
		// opened once.
		if (!PlayerPrefsAdv.GetBool(Popups.ParentalOpenedKey, false))
		{
			StartCoroutine(WaitForParental());
		}

		if (PlayerPrefsAdv.GetBool(PlayerState.EndlessCompletedKey, false))
		{
			StartCoroutine(WaitForEndless());
		}
	}

	/// <summary>
	/// Waits 5 seconds, opens the parental popup, polls every half second until it is inactive,
	/// then opens the post-install popup, whose OK button returns to the saved panel.
	/// </summary>
	System.Collections.IEnumerator WaitForParental()
	{
		yield return new WaitForSeconds(5f);
		// Captured before OpenPanel, because OpenPanel hides the current panel and replaces
		// m_panelCurrent.
		m_panelBeforeParental = PanelCurrent;
		PlayerPrefsAdv.SetBool(Popups.ParentalOpenedKey, true);
		PlayerPrefs.Save();
		OpenPanel(PanelPopParental);

		// Parental_OK reopens the saved panel, and OpenPanel deactivates the popup as the current
		// panel, which ends this loop.
		while (PanelPopParental.gameObject.activeSelf)
		{
			yield return new WaitForSeconds(0.5f);
		}

		OpenPanel(PanelPopPostInstall);
	}

	/// <summary>
	/// Polls for about one second (10 checks 0.1 s apart); if the loading panel appears the
	/// coroutine stops before marking the popup shown, so it can appear on a later menu visit.
	/// </summary>
	System.Collections.IEnumerator WaitForEndless()
	{
		if (PlayerPrefsAdv.GetBool(Popups.PopEndlessShownKey, false))
			yield break;
		for (int i = 0; i < 10; i++)
		{
			if (PanelLoading.gameObject.activeSelf)
				//Do not show when not in main menu
				yield break;
			yield return new WaitForSeconds(0.1f);
		}
		m_panelBeforeParental = PanelCurrent;
		PlayerPrefsAdv.SetBool(Popups.PopEndlessShownKey, true);
		// Clearing the completed flag as well means the popup needs a fresh endless completion
		// before Start queues it again.
		PlayerPrefsAdv.SetBool(PlayerState.EndlessCompletedKey, false);
		PlayerPrefs.Save();
		OpenPanel(PanelPopEndless);
	}

	/// <summary>
	/// Started by OpenPanel when the main panel opens and DalmevanFullscreen.Check passes; one
	/// second later the banner is hidden and the fullscreen panel replaces main.
	/// </summary>
	System.Collections.IEnumerator WaitForDalmevan()
	{
		yield return new WaitForSeconds(1f);
		DalmevanFullscreen.Save();
		TapShowBanner.Instance.Hide();
		OpenPanel(PanelDalmevanFullscreen);
	}
	#endregion

	#region Triggers
	void PostInstall_OK(UnityEngine.GameObject sender)
	{
		// Grants 3000 coins and 5 yangs, saves them at once and refreshes every score label before
		// returning to the saved panel.
		PlayerState.Instance.Coins += 3000;
		PlayerState.Instance.Yangs += 5;
		PlayerState.Instance.SaveScore(false, true);
		UpdateScore();
		OpenPanel(m_panelBeforeParental);
	}

	void Parental_OK(UnityEngine.GameObject sender)
	{
		OpenPanel(m_panelBeforeParental);
	}

	void Endless_OK(UnityEngine.GameObject sender)
	{
		OpenPanel(m_panelBeforeParental);
	}

	void Update()
	{
		if (m_selectedWeapon != null)
		{
			if (PanelWeaponTypes.gameObject.activeSelf)
			{
				SelectedSign.transform.position = m_selectedWeapon.position;
			}
		}
	}

	public void ToggleMusic(GameObject sender)
	{
		PlayerState.Instance.MusicEnabled = !PlayerState.Instance.MusicEnabled;
	}

	public void ToggleSound(GameObject sender)
	{
		PlayerState.Instance.SoundEnabled = !PlayerState.Instance.SoundEnabled;
	}

	void ClosePanels(UIPanel except)
	{
		foreach (var p in m_panels)
		{
			if (p != except)
				p.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The previous panel is hidden before the new one is shown, and every panel passed in must
	/// carry a PanelTop, since its settings drive the rest of this method.
	/// </summary>
	public void OpenPanel(UIPanel pan)
	{
		if (m_panelCurrent != null)
			m_panelCurrent.gameObject.SetActive(false);

		if (pan == PanelMain && DalmevanFullscreen.Check())
		{
			StartCoroutine(WaitForDalmevan());
		}

		//Enable
		pan.gameObject.SetActive(true);

		UIPanel current = m_panelCurrent == null ? null : m_panelCurrent.GetComponent<UIPanel>();
		// SelectPanel clears the selection on ordinary panel changes. It is skipped when entering
		// or leaving the get-more or earned panels, so a selection survives that detour. It is
		// also skipped on the very first call, because m_panelCurrent is still null.
		if (pan != PanelGetMore && m_panelCurrent != null && current != PanelGetMore
			&& pan != PanelEarned && m_panelCurrent != null && current != PanelEarned)
		{
			//Fix for selected sign
			SelectPanel(pan.gameObject);
		}

		// Those two panels hide the selection marker; on other panels it is shown again if
		// something is still selected.
		if (pan == PanelGetMore || pan == PanelEarned)
		{
			SelectedSign.SetActive(false);
		}
		else if (Selected != null)
		{
			SelectedSign.SetActive(true);
		}

		// Drops any spell icon being dragged, so a drag cannot carry across panels.
		if (SpellDragRef.SpriteName != null)
			SpellDragRef.SpriteName = null;

		m_panelCurrent = pan.GetComponent<PanelTop>();
		foreach (var go in PanelsTop)
		{
			go.SetActive(go == m_panelCurrent.PanelTopRef);
		}
		if (m_panelCurrent.ShowBanner)
			TapShowBanner.Instance.Set(m_panelCurrent.BannerX, m_panelCurrent.BannerY);
		else
			TapShowBanner.Instance.Hide();

		// A TutorialIndex of -1 means the panel has no help button.
		PanelHelpButton.gameObject.SetActive(m_panelCurrent.TutorialIndex != -1);

		PanelDescription.gameObject.SetActive(m_panelCurrent.ShowDesciption);
		// The back button needs both ShowBack and a Back target, and is hidden on the earned panel
		// regardless.
		PanelBack.gameObject.SetActive(m_panelCurrent.ShowBack && m_panelCurrent.Back != null
			&& m_panelCurrent.gameObject != PanelEarned.gameObject);
	}

	public void GotoFreeCoins(GameObject sender)
	{
		// Remembered so BackFromFreeCoins returns to the panel that opened free coins.
		m_freecoinsBack = PanelCurrent;
		OpenPanel(PanelFreeCoins);
	}

	public void BackFromFreeCoins(GameObject sender)
	{
		OpenPanel(m_freecoinsBack);
	}

	/// <summary>
	/// Returns to the current panel's Back target, but does nothing while the purchase waiting
	/// overlay is active.
	/// </summary>
	public void GoBack(GameObject sender)
	{
		//Disable back button during iap purchase
		if (!PanelWaitingIAB.gameObject.activeSelf)
			OpenPanel(m_panelCurrent.Back);
	}

	public void GotoSplash(GameObject sender)
	{
		OpenPanel(PanelSplash);
	}

	public void GotoMain(GameObject sender)
	{
		OpenPanel(PanelMain);
	}

	public void GotoReset(GameObject sender)
	{
		OpenPanel(PanelAreYouSureReset);
	}

	/// <summary>
	/// Reloading the scene rebuilds the menu from the reset data; SplashCookie stays true, so it
	/// reopens on the main panel.
	/// </summary>
	public void ResetSlot(GameObject sender)
	{
		PlayerState.Instance.ResetSlot();
		AnalyticsWrapper.SendEvent("Settings", "Reset", "Slot 0");
		Application.LoadLevel(Application.loadedLevel);
	}

	public void ResetDebug(GameObject sender)
	{
	}

	public void MainGotoWeapon(GameObject sender)
	{
		OpenPanel(PanelWeapon);
	}

	#region Weapon
	/// <summary>
	/// Finds the button of the stored mid turret and marks it selected. Example: a stored value
	/// such as "fireTurret3" becomes "fire-3", giving type "fire" and index 2, so WeaponsFire[2] is
	/// chosen. The type "air" maps to WeaponsWind.
	/// </summary>
	public void SelectWeapons()
	{
		string selStr = PlayerPrefs.GetString(PlayerState.TurretMidKey, PlayerState.TurretMidDefault);
		string[] selArr = selStr.Replace("Turret", "-").Split('-');//Proper type and index string
		string type = selArr[0];
		int index = int.Parse(selArr[1]) - 1;
		switch (type)
		{
			case "fire":
				m_selectedWeapon = WeaponsFire[index].transform;
				break;

			case "water":
				m_selectedWeapon = WeaponsWater[index].transform;
				break;

			case "air":
				m_selectedWeapon = WeaponsWind[index].transform;
				break;

			case "earth":
				m_selectedWeapon = WeaponsEarth[index].transform;
				break;

			default:
				break;
		}
		SelectItem(m_selectedWeapon.gameObject);
		// Set after SelectItem because SelectItem resets the marker scale to one.
		SelectedSign.transform.localScale = new Vector3(1.1f, 1.1f, 1f);
	}
        
	public void GotoShare(GameObject sender)
	{
        AnalyticsWrapper.SendEvent("Social", "Share", "Menu");
		// Shows a native message box and logs a share event.
		AndroidNative.showMessage("Placeholder", "Tutaj idzie share");
	}

	public void GotoMoreGames(GameObject sender)
	{
        OpenExternalService.OpenLink("More Games", "https://www.maker.example/mobile-games/", null);
	}

	public void GotoSupport(GameObject sender)
	{
        OpenExternalService.OpenLink("Support", "http://www.maker.example/about-us/contact-us/", null);
	}

	public void GotoEarnedCoins(int yangs, int coins)
	{
		// Pointing the earned panel's Back at the current panel lets GoBack return to where the
		// player was.
		PanelEarned.GetComponent<PanelTop>().Back = PanelCurrent;
		LabelEarned.text = Popups.GetEarnedText(yangs, coins);
		OpenPanel(PanelEarned);
	}

    public void GotoPassiveSkills(GameObject sender)
    {
        OpenPanel(PanelWeaponPassive);
    }

    public void GotoCredits(GameObject sender)
    {
        SceneHelper.Load(SceneHelper.Credits, true);
    }
	#endregion

	#region WeaponType
	public void GotoWeaponTypes(GameObject sender)
	{
		// Tiers are locked before the panel shows. SelectWeapons runs after OpenPanel because
		// OpenPanel's SelectPanel call would clear the selection.
		UpdateTiers();
		OpenPanel(PanelWeaponTypes);
		SelectWeapons();
	}
	#endregion

	#region Magic
	public void MainGotoMagic(GameObject sender)
	{
		OpenPanel(PanelMagic);
	}

	public void GotoPassiveMagic(GameObject sender)
	{
		OpenPanel(PanelMagicPassive);
	}

	public void GotoSpells(GameObject sender)
	{
		UpdateSpells();
		OpenPanel(PanelMagicTypes);
	}

	/// <summary>
	/// The panel is opened first and the selection set afterwards, because OpenPanel clears
	/// Selected through SelectPanel. The back button is hidden after OpenPanel has shown it.
	/// </summary>
	public void GotoSpellDetails(GameObject sender)
	{
		UpdateSpellDetail(sender.name, DescriptionData.Get(sender.name));
		OpenPanel(PanelMagicSpell);
		this.SelectedGob = sender;
		this.Selected = sender.name;
		PanelBack.gameObject.SetActive(false);
		m_selectedSpell = true;
	}
	#endregion

	#region Wall
	public void MainGotoWall(GameObject sender)
	{
		OpenPanel(PanelWall);
	}

	public void WallGotoTurret1(GameObject sender)
	{
		// Before the top helper is bought, tapping selects it so BuySelected can sell it; after
		// purchase, tapping opens its upgrade panel.
		if (!PlayerPrefsAdv.GetBool(PlayerState.TurretTopOnKey, false))
		{
			SelectItem(sender);
		}
		else
		{
			OpenPanel(PanelWallTurret1);
		}
	}

	public void WallGotoTurret2(GameObject sender)
	{
		if (!PlayerPrefsAdv.GetBool(PlayerState.TurretBottomOnKey, false))
		{
			SelectItem(sender);
		}
		else
		{
			OpenPanel(PanelWallTurret2);
		}
	}
	#endregion


	public void MainGotoBattle(GameObject sender)
	{
		// The loading panel's state is reset before showing it, so each battle start begins from a
		// clean state.
		PanelLoading.GetComponent<LoadGame>().ResetState();
		OpenPanel(PanelLoading);
	}

	public void MainGotoGolem(GameObject sender)
	{
		OpenPanel(PanelGolem);
	}
    
	public void MainGotoSettings(GameObject sender)
	{
		OpenPanel(PanelSettings);
	}

	/// <summary>
	/// Clears the selection and shows the panel's own description, keyed by the second
	/// space-separated word of the object's name. The marker is hidden and parked at 5000 on each
	/// axis.
	/// </summary>
	public void SelectPanel(GameObject sender)
	{
		m_selectedSpell = false;
		this.SelectedGob = null;
		this.Selected = null;

		string thisName = sender.name.Split(' ')[1];
		UpdateDescription(thisName, DescriptionData.Get(thisName));
		SelectedSign.SetActive(false);
		SelectedSign.transform.position = new Vector3(5000f, 5000f, 5000f);
	}

	/// <summary>
	/// Selected is the second word of the object's name, for example "Turret1On" from a name of the
	/// form "prefix Turret1On". It is set before UpdateDescription because the Label case reads
	/// Selected to price the helper turrets.
	/// </summary>
	public void SelectItem(GameObject sender)
	{
		m_selectedSpell = false;
		this.SelectedGob = sender;

		this.Selected = sender.name.Split(' ')[1];
		UpdateDescription(this.Selected, DescriptionData.Get(this.Selected));
		if (SelectedGob.GetComponent<GameButtonSender>() != null)
		{
			SelectedSign.SetActive(true);
			SelectedSign.transform.position = SelectedGob.transform.position;
			SelectedSign.transform.localScale = Vector3.one;
			m_selectedBuyable = true;
		}
		else
		{
			m_selectedBuyable = false;
		}
	}

	public void SelectSpell(GameObject sender)
	{
		m_selectedSpell = true;
		this.SelectedGob = sender;
		// Unlike SelectItem, spells use the whole object name as their id.
		this.Selected = sender.name;
		GotoSpellDetails(sender);
	}

	public void SetSlot1(GameObject sender)
	{
		// AllowSetSpell is set by UpdateSpellDetail only for unlocked spells, so locked spells
		// cannot be placed in a slot.
		if (!AllowSetSpell)
			return;
		SetSpell(1, DescSpellSprite.spriteName);
		UISprite sprite = sender.GetComponent<UISprite>();
		string oldId = sprite.spriteName;
		sprite.spriteName = DescSpellSprite.spriteName;
		sprite.enabled = true;
		// The slot's previous sprite is read before it is overwritten, so CheckDuplicatedSpells
		// can give it to any slot that already held the new spell.
		CheckDuplicatedSpells(1, DescSpellSprite.spriteName, oldId);
	}

	public void SetSlot2(GameObject sender)
	{
		if (!AllowSetSpell)
			return;
		SetSpell(2, DescSpellSprite.spriteName);
		UISprite sprite = sender.GetComponent<UISprite>();
		string oldId = sprite.spriteName;
		sprite.spriteName = DescSpellSprite.spriteName;
		sprite.enabled = true;
		CheckDuplicatedSpells(2, DescSpellSprite.spriteName, oldId);
	}

	public void SetSlot3(GameObject sender)
	{
		if (!AllowSetSpell)
			return;
		SetSpell(3, DescSpellSprite.spriteName);
		UISprite sprite = sender.GetComponent<UISprite>();
		string oldId = sprite.spriteName;
		sprite.spriteName = DescSpellSprite.spriteName;
		sprite.enabled = true;
		CheckDuplicatedSpells(3, DescSpellSprite.spriteName, oldId);
	}

	/// <summary>
	/// Swaps rather than duplicates. If slots 1, 2 and 3 hold A, B and C and C is placed in slot 1,
	/// slot 3 already holds C and receives A, giving C, B, A.
	/// </summary>
	public void CheckDuplicatedSpells(int slot, string spellNew, string spellOld)
	{
		if (slot != 1 && PlayerState.Instance.SpellSlot1.GetComponent<UISprite>().spriteName == spellNew)
		{
			PlayerState.Instance.SpellSlot1.GetComponent<UISprite>().spriteName = spellOld;
			SetSpell(1, spellOld);
		}
		if (slot != 2 && PlayerState.Instance.SpellSlot2.GetComponent<UISprite>().spriteName == spellNew)
		{
			PlayerState.Instance.SpellSlot2.GetComponent<UISprite>().spriteName = spellOld;
			SetSpell(2, spellOld);
		}
		if (slot != 3 && PlayerState.Instance.SpellSlot3.GetComponent<UISprite>().spriteName == spellNew)
		{
			PlayerState.Instance.SpellSlot3.GetComponent<UISprite>().spriteName = spellOld;
			SetSpell(3, spellOld);
		}
	}

	/// <summary>
	/// Saves the spell's enum value under the slot's key; slots outside 1 to 3 are logged and
	/// ignored.
	/// </summary>
	public void SetSpell(int slot, string spellname)
	{
		if (slot < 1 || slot > 3)
		{
			Debug.LogError("DEFENDER: Incorrect slot");
			return;
		}
		ESpell spell = IdToSpell(spellname);
		switch (slot)
		{
			case 1:
				PlayerPrefs.SetInt(PlayerState.Spell1Key, (int)spell);
				break;
			case 2:
				PlayerPrefs.SetInt(PlayerState.Spell2Key, (int)spell);
				break;
			case 3:
				PlayerPrefs.SetInt(PlayerState.Spell3Key, (int)spell);
				break;
		}
		AnalyticsWrapper.SendEvent("Menu", "SetSpell", spellname, slot);
		PlayerPrefs.Save();
	}

	public ESpell IdToSpell(string name)
	{
		// Every "Spell" substring is removed before Enum.Parse, which throws for a name that
		// matches no ESpell member.
		return (ESpell)System.Enum.Parse(typeof(ESpell), name.Replace("Spell", string.Empty));
	}
	#endregion


	public void WeaponType_Select(GameObject sender)
	{
		// The second word of the button name is stored as the mid turret id, in the form
		// SelectWeapons parses back.
		string rawname = sender.name.Split(' ')[1];
		AnalyticsWrapper.SendEvent("Menu", "SetWeapon", rawname);
		PlayerPrefs.SetString(PlayerState.TurretMidKey, rawname);
		PlayerPrefs.Save();
		SelectWeapons();
	}


	#region Menu switches
	/// <summary>
	/// Greys out weapon buttons above the available tier and fills the tier slider.
	/// </summary>
	public void UpdateTiers()
	{
		if (m_updateTiers)
		{
			//Disable those weapons, the player cannot select
			WeaponTypeButton[] typeButt = PanelWeaponTypes.GetComponentsInChildren<WeaponTypeButton>(true);
			foreach (WeaponTypeButton butt in typeButt)
			{
				//Check value
				string name = butt.gameObject.name;
				// The tier is the last character of the button name, so only a single digit from 0
				// to 9 is read.
				int tier = int.Parse(name[name.Length - 1].ToString());
				if (tier > PlayerState.Instance.TierAvailable)
				{
					// Colour, collider, hover colour, sender and sound are all disabled, so a
					// locked button neither reacts nor plays a sound; nothing here enables them
					// again.
					butt.GetComponent<UISprite>().color = ColBlocked;
					butt.GetComponent<BoxCollider>().enabled = false;
					butt.GetComponent<UIButtonColor>().enabled = false;
					butt.GetComponent<GameButtonSender>().enabled = false;
					butt.GetComponent<ButtonSound>().enabled = false;
				}
			}

			//Update slider
			int xp = Mathf.Max(0, PlayerState.Instance.Xp - PlayerState.Instance.XpStage);//How much new xp player got for this level
			int xpWhole = PlayerState.Instance.Xp;//Overall xp
			int tierNext = Mathf.Min(PlayerState.Instance.TierAvailable + 1, PlayerState.Instance.TierMinLevel.Length - 1);
			int levelNeed = PlayerState.Instance.TierMinLevel[tierNext];//Level needed for next tier
			float xpMax = PlayerState.Instance.XpTable[levelNeed];
			SliderTierRef.SliderRef.sliderValue = xp / xpMax;
			SliderTierRef.Set(xpWhole / xpMax);

			m_updateTiers = false;
		}
	}

	public void UpdateSpells(bool force = false)
	{
		if (m_updateSpells || force)
		{
			//Mark spells the player has not unlocked yet
			SpellTypeButton[] typeButt = PanelMagicTypes.GetComponentsInChildren<SpellTypeButton>(true);
			foreach (SpellTypeButton butt in typeButt)
			{
				//Check value
				string name = butt.gameObject.name;
				// A level of -1 means not bought, so any level of 0 or more counts as unlocked.
				bool isEnabled = SpellImprovments.GetLevel(IdToSpell(name)) >= 0;
				Color col = isEnabled ? Color.white : ColBlocked;
				butt.GetComponent<UISprite>().color = col;
				// Setting BaseColor as well keeps hover effects from restoring the old colour.
				butt.GetComponent<UIButtonColor>().BaseColor = col;
			}

			m_updateSpells = false;
		}
	}
	#endregion

	public void GotoMore(GameObject sender)
	{
		// The get-more panel's Back becomes the current panel, so leaving it returns to where the
		// purchase failed.
		PanelGetMore.GetComponent<PanelTop>().Back = m_panelCurrent.GetComponent<UIPanel>();
		OpenPanel(PanelGetMore);
	}

	public void FreecoinsLike(GameObject sender)
	{
		// Each free coins handler forwards the tap to the sender as a FakeClick message.
		sender.SendMessage("FakeClick");
	}

	public void FreecoinsTweet(GameObject sender)
	{
		sender.SendMessage("FakeClick");
	}

	public void FreecoinsRate(GameObject sender)
	{
		sender.SendMessage("FakeClick");
	}

	public void SetPrice(float val)
	{
		string text = NumericHelper.Format(val);
		// A value of -1 means no price: the price block and every label are hidden.
		SetPriceActive(val != -1f);
		foreach (var lbl in PriceLabel)
		{
			lbl.text = text;
			lbl.enabled = (val == -1f) ? false : true;
		}
	}

	public void SetPriceActive(bool on)
	{
		BuyParent[0].SetActive(on);
	}

	/// <summary>
	/// A null description leaves the label untouched. Label types show fixed text and price the
	/// helper turrets. Simple types format current value, next value and level. The Spell type
	/// leaves "[Error]", since spell details use UpdateSpellDetail.
	/// </summary>
	public void UpdateDescription(string id, DescriptionData.Desc desc)
	{
		string val = "[Error]";
		if (desc == null)
			return;
		switch (desc.Type)
		{
			case DescriptionData.EDescType.Label:
				val = desc.Format;
				if(Selected == "Turret1On")
				{
					SetPrice(GetHelperCost(true));
				}
				else if(Selected == "Turret2On")
				{
					SetPrice(GetHelperCost(false));
				}
				break;
			case DescriptionData.EDescType.Simple:
				Improvement imp = PlayerState.Instance.GetImprovement(id);
				if (imp == null)
				{
					val = desc.Format;
				}
				else
				{
					val = string.Format(NumericHelper.Culture, desc.Format, imp.CurrentValueReadable, imp.NextValueReadable, imp.LvlCurrent);

					//Check max level
					if (imp.LvlCurrent >= imp.LvlMax)
					{
						string[] lines = val.Split('\n');
						// At max level only the first two formatted lines are kept and the third
						// becomes "MAX", so the format needs at least two lines.
						val = lines[0] + "\n" + lines[1] + "\n" + "MAX";
						SetPriceActive(false);
					}
					else
					{
						// Coins are charged unless the coin cost is about zero, in which case the
						// yang cost is shown.
						float cost = !Mathf.Approximately(imp.NextCostCoins, 0f) ? imp.NextCostCoins : imp.NextCostYangs;
						SetPrice(cost);
					}
				}
				break;
			case DescriptionData.EDescType.Spell:
				break;
			case DescriptionData.EDescType.Weapon:
				// An id such as "fireTurret2" becomes "fire|2": the type name passes through
				// ToUpperFirstLetter before Enum.Parse, and the index is 1.
				string[] str = id.Replace("Turret", "|").Split('|');
				WeaponTypes type = (WeaponTypes)System.Enum.Parse(typeof(WeaponTypes), str[0].ToUpperFirstLetter());
				int index = int.Parse(str[1]) - 1;
				val = string.Format(desc.Format,
					TurretDataTable.Instance.GetValue(type, index, EntryTypes.Dmg),
					TurretDataTable.Instance.GetValue(type, index, EntryTypes.AtkSpd),
					TurretDataTable.Instance.GetValue(type, index, EntryTypes.CritRate)
				);
				break;
			default:
				break;
		}

		DescLabel.text = val;
	}

	public void UpdateSpellDetail(string id, DescriptionData.Desc desc)
	{
		// Fills the spell detail view, sets its price and decides whether the spell may be placed
		// in a slot.
		if (desc == null)
		{
			Debug.LogError("DEFENDER: Description not found: " + id);
			return;
		}
		switch (desc.Type)
		{
			case DescriptionData.EDescType.Spell:
				DescSpellSprite.spriteName = id;
				ESpell spell = IdToSpell(id);
				SpellImprovments spellImp = SpellImprovments.Get(spell);
				SpellImprovments spellImpNext = SpellImprovments.GetNext(spell);
				bool max = spellImpNext == null;
				// At max level the price is -1, which hides it in SetPrice.
				float price = max ? -1f : spellImpNext.Price;
				int spellLvl = SpellImprovments.GetLevel(spell);
				DescSpellSprite.color = (spellLvl == -1) ? ColBlocked : Color.white;
				AllowSetSpell = spellLvl > -1;
				SetPrice(price);
				string roman = NumericHelper.ToRoman(spellLvl);

				//Can upgrade / buy
				if (max)
				{
					//No BUY
					BuyParent[1].SetActive(false);

					// At max level five lines are kept, with the fifth replaced by "MAX", so the
					// format needs at least four lines.
					string[] lines = desc.Format.Split('\n');
					string format = lines[0] + "\n" + lines[1] + "\n" + lines[2] + "\n" + lines[3] + "\n" + "MAX";
					DescSpellLabel.text = string.Format(NumericHelper.Culture, format,
						spellImp.Damage, spellImp.Dps, spellImp.Time, (spellImp.Power <= 1f) ? spellImp.Power * 100f : spellImp.Power, "[SPD]", spellImp.Count, spellImp.ManaCost, roman);
				}
				else
				{
					//Enable BUY
					BuyParent[1].SetActive(true);

					string[] lines = desc.Format.Split('\n');
					string format = (spellLvl >= 0) ? desc.Format : (lines[0] + "\n" + lines[1] + "\n" + lines[2] + "\n" + "\n" + lines[4]);

					DescSpellLabel.text = string.Format(NumericHelper.Culture, format,
						spellImp.Damage, spellImp.Dps, spellImp.Time, (spellImp.Power <= 1f) ? spellImp.Power * 100f : spellImp.Power, "[SPD]", spellImp.Count, spellImp.ManaCost, roman,
						spellImpNext.Damage, spellImpNext.Dps, spellImpNext.Time, (spellImpNext.Power <= 1f) ? spellImpNext.Power * 100f : spellImpNext.Power, "[SPD]Next", spellImpNext.Count, spellImpNext.ManaCost);
				}

				break;
			default:
				Debug.LogError("DEFENDER: Unknown spell");
				break;
		}
	}

	public void UpdateBuyButton(bool on)
	{
		BuyClick.enabled = on;
		if (on)
		{
			m_buySprite.color = Color.white;
			m_buySprite.GetComponent<SpriteBlinking>().enabled = true;
			m_buySprite.GetComponent<UIButtonColor>().BaseColor = m_buySprite.color;
		}
		else
		{
			m_buySprite.GetComponent<SpriteBlinking>().enabled = false;
			m_buySprite.color = ColBlocked;
			SetPriceActive(false);
		}
	}

	/// <summary>
	/// Charges for the selected item in one of three ways: improvements use both currencies, spells
	/// use yangs and helper turrets use coins. When funds are short it opens the get-more panel
	/// instead.
	/// </summary>
	public void BuySelected(GameObject sender)
	{
		Improvement imp = PlayerState.Instance.GetImprovement(Selected);
		float yangs = 0f;
		float coins = 0f;
		if (imp != null)
		{
			// Both currencies must cover the next cost; the max level check only runs after funds
			// pass.
			if ((PlayerState.Instance.Coins < imp.NextCostCoins) || (PlayerState.Instance.Yangs < imp.NextCostYangs))
			{
				Debug.LogWarning("DEFENDER: Not enough score to buy: " + Selected);
				GotoMore(null);
				return;
			}

			if (imp.LvlCurrent >= imp.LvlMax)
			{
				Debug.LogWarning("DEFENDER: Max level: " + Selected);
				return;
			}

			coins = imp.NextCostCoins;
			yangs = imp.NextCostYangs;
			imp.LvlCurrent++;
			AnalyticsWrapper.SendEvent("Shop", "BuyPassive", Selected, (long)imp.LvlCurrent);
			PlayerState.Instance.SaveImprovements();
		}
		else if (Selected.StartsWith("Spell"))
		{
            
			ESpell spell = IdToSpell(Selected);
			int cost = SpellImprovments.GetNextPrice(spell);
			if (PlayerState.Instance.Yangs < cost)
			{
				Debug.LogWarning("DEFENDER: Not enough score to buy: " + Selected);
				GotoMore(null);
				return;
			}
			yangs = cost;
			var lvl = SpellImprovments.GetLevel(spell);
			// Level -1 unlocks at level 0, levels 0 to 8 rise by one, and level 9 or more returns
			// without charging.
			if (lvl == -1)
			{
				SpellImprovments.SetLevel(spell, 0);
				m_updateSpells = true;
			}
			else if (lvl >= 0 && lvl < 9)
			{
				SpellImprovments.SetLevel(spell, lvl + 1);
				m_updateSpells = true;
			}
			else
			{
				yangs = 0;
				return;
			}
                
			AnalyticsWrapper.SendEvent("Shop", "BuySpell", Selected, SpellImprovments.GetLevel(spell) + 1);
			// Both branches that reach here set m_updateSpells, so the detail view, button colours
			// and save are refreshed after every spell purchase.
			if (m_updateSpells)
			{
				UpdateSpellDetail(Selected, DescriptionData.Get(Selected));
				UpdateSpells();
				PlayerState.Instance.SaveImprovements();
			}
		}
        else switch (Selected)
		{
			case "Turret1On":
				if (PlayerPrefsAdv.GetBool(PlayerState.TurretTopOnKey, false))
					return;
				coins = GetHelperCost(true);
				if (PlayerState.Instance.Coins < coins)
				{
					GotoMore(null);
					return;
				}
				AnalyticsWrapper.SendEvent("Shop", "BuyHelper", Selected);
				// The turret panel opens before the owned flag is saved; the flag is what makes a
				// repeat purchase return early.
				OpenPanel(PanelWallTurret1);
				PlayerPrefsAdv.SetBool(PlayerState.TurretTopOnKey, true);
				break;
			case "Turret2On":
				if (PlayerPrefsAdv.GetBool(PlayerState.TurretBottomOnKey, false))
					return;
				coins = GetHelperCost(false);
				if (PlayerState.Instance.Coins < coins)
				{
					GotoMore(null);
					return;
				}
				AnalyticsWrapper.SendEvent("Shop", "BuyHelper", Selected);
				OpenPanel(PanelWallTurret2);
				PlayerPrefsAdv.SetBool(PlayerState.TurretBottomOnKey, true);
				break;
			default:
				Debug.LogError("DEFENDER: Product not implemented: " + Selected);
				break;
		}

		// Nothing is charged, played or saved when both costs are zero.
		if (coins <= 0f && yangs <= 0f)
			return;

		PlayerState.Instance.Coins -= (int)coins;
		PlayerState.Instance.Yangs -= (int)yangs;
		UpdateScore();
		// The buy button's sound is normally disabled; it is enabled just long enough to play one
		// click.
		ButtonSound bs = BuyClick.GetComponent<ButtonSound>();
		bs.enabled = true;
		bs.OnClick();
		bs.enabled = false;
		PlayerState.Instance.SaveScore(false, true);
		// Refreshing the description shows the new level and the next price.
		UpdateDescription(Selected, DescriptionData.Get(Selected));
	}

	/// <summary>
	/// Whichever helper is bought first costs 3000 coins, and the other then costs 8000.
	/// </summary>
	public float GetHelperCost(bool top)
	{
		bool other;
		if (top)
		{
			other = PlayerPrefsAdv.GetBool(PlayerState.TurretBottomOnKey, false);
			return other ? 8000f : 3000f;
		}
		else
		{
			other = PlayerPrefsAdv.GetBool(PlayerState.TurretTopOnKey, false);
			return other ? 8000f : 3000f;
		}
	}

	public void UpdateScore()
	{
		// Null arrays and null entries are skipped, so missing score labels are tolerated.
		if (ScoreYangs != null)
		{
			foreach (var sc in ScoreYangs)
			{
				if (sc != null)
					sc.UpdateValue();
			}
		}
		if (ScoreCoins != null)
		{
			foreach (var sc in ScoreCoins)
			{
				if (sc != null)
					sc.UpdateValue();
			}
		}
	}

	public void GotoHelp(GameObject sender)
	{
		// The selected object is passed to the tutorial only when it is a spell or a buyable item.
		TutorialState.Instance.StartTutorial(m_selectedSpell || m_selectedBuyable ? SelectedGob : null, m_selectedSpell, false, m_panelCurrent.TutorialIndex);
	}
	public void GotoTutorial_Slideshow(GameObject sender)
	{
		TutorialState.Instance.StartTutorial(null, false, true, -1);
	}

	public void GotoAreYouSure(GameObject sender)
	{
		OpenPanel(PanelAreYouSureQuit);
	}

	public void Splash_Quit(GameObject sender)
	{
		// Logs the seconds since startup, truncated to a whole number, before quitting.
		AnalyticsWrapper.SendEvent("Menu", "Quit", "GameTime", (long)Time.realtimeSinceStartup);
		Application.Quit();
	}
}
