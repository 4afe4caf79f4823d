// The MainMenu scene: the objects and references its scripts reach, built in code; art is blank placeholders.
using System.Collections.Generic;
using UnityEngine;
using static SceneKit;

/// <summary>
/// Builds the whole main menu scene in code: inactive roots holding the game's data, analytics, ad
/// and shop components, then one UI root whose MenuGuiState receives every panel, label and button
/// reference it uses.
/// </summary>
public static class MainMenuScene
{
    /// <summary>
    /// Each section below creates its objects and hands them to gui or to another component at
    /// once. Later sections reuse earlier ones, such as main as a back target, price for the
    /// tutorial, and the mainRow, spells and wallRow buttons for the tutorial screens, so the order
    /// of the sections matters.
    /// </summary>
    public static void Build()
    {
        // Make without a parent leaves this root inactive, so PlayerState is added and given its
        // spell slots before it wakes in Activate at the end.
        GameObject player = Make("PlayerState");
        PlayerState state = player.AddComponent<PlayerState>();
        GameObject data = Make("Data");
        // Text loads each asset with Resources.Load by this path. The description data and the
        // turret table share one Data root with the scene analytics sender.
        data.AddComponent<DescriptionData>().TxtFile = Text("Descriptions");
        data.AddComponent<TurretDataTable>().DataTableRef = Text("TurretTable");
        data.AddComponent<AnalyticsSceneSender>();
        GameObject analytics = Make("Analytics");
        analytics.AddComponent<AnalyticsSessionManager>();
        GameObject tapjoy = Make("Tapjoy");
        tapjoy.AddComponent<TapjoyHolder>();
        tapjoy.AddComponent<TapShowBanner>();
        GameObject shop = Make("MicroInit");
        // Kept in micro so its Items can be set once the Get More products are built further down.
        MicroInit micro = shop.AddComponent<MicroInit>();

        Camera cam;
        // Root returns the UI root inactive, with an orthographic camera 1000 units in front of it
        // whose size is half the screen height. cam is reused by the drag cursor and the tutorial.
        UIRoot root = Root(out cam);
        Transform ui = root.transform;
        // MenuGuiState sits on the UI root, so it wakes with the UI when the root is activated
        // last.
        MenuGuiState gui = root.gameObject.AddComponent<MenuGuiState>();

        // Top bars: the money shown, with Get More and Free Coins on the menu's bar
        GameObject topMain = Make("Top Main", ui);
        GameObject topShop = Make("Top Shop", ui);
        gui.PanelsTop = new[] { topMain, topShop };
        // Both bars get a coins counter and a yangs counter, so ScoreCoins and ScoreYangs each
        // hold the main bar's counter at index 0 and the shop bar's at index 1, the same order as
        // PanelsTop.
        gui.ScoreCoins = new[] { Score(topMain, EScoreType.Coins), Score(topShop, EScoreType.Coins) };
        gui.ScoreYangs = new[] { Score(topMain, EScoreType.Yangs), Score(topShop, EScoreType.Yangs) };
        Button("UiButton More", topMain.transform, "GotoMore", 800f, 480f);
        Button("UiButton FreeCoins", topMain.transform, "GotoFreeCoins", 550f, 480f);
        // Make under a parent leaves the child active, so both bars are switched off here. Panel
        // passes one of them to each panel's PanelTop.
        topMain.SetActive(false);
        topShop.SetActive(false);

        // Back (also the hardware back key; on the main menu it asks to quit), description with price, Buy (enabled on a selection), help
        gui.PanelBack = Make<UIPanel>("Panel Back", ui);
        Button("UiButton Back", gui.PanelBack.transform, "GoBack", -800f, 480f).CommandHwBack = "GoBack";
        gui.PanelDescription = Make<UIPanel>("Panel Description", ui);
        Transform desc = gui.PanelDescription.transform;
        gui.DescLabel = Label("Label Description", desc, "", 600f, 100f);
        // The price group sits under the description at x 600, y -250, with a coin sprite and a
        // label 80 to its right. price0 is kept for gui.PriceLabel, and price is kept for the
        // tutorial's Buy reference.
        GameObject price = Make("Price", desc, 600f, -250f);
        Sprite("Coin", price.transform);
        UILabel price0 = Label("Label Price", price.transform, "", 80f, 0f);
        // Buy hangs directly under the UI root rather than under Panel Description, so hiding that
        // panel does not hide it.
        GameButtonSender buy = Button("UiButton Buy", ui, "BuySelected", 600f, -380f);
        // The blinking effect, the click sound and the collider all start disabled. With the
        // collider off, Program.Tappable does not find UiButton Buy, so a typed click on it
        // reports nothing to tap.
        buy.gameObject.AddComponent<SpriteBlinking>().enabled = false;
        buy.GetComponent<ButtonSound>().enabled = false;
        gui.BuyClick = buy.GetComponent<BoxCollider>();
        gui.BuyClick.enabled = false;
        gui.PanelHelpButton = Make<UIPanel>("Panel HelpButton", ui);
        Button("UiButton Help", gui.PanelHelpButton.transform, "GotoHelp", 800f, -480f);
        // These three were made with Make<UIPanel>, not Panel, so they start active and carry no
        // PanelTop. They are switched off here by hand.
        foreach (UIPanel p in new[] { gui.PanelBack, gui.PanelDescription, gui.PanelHelpButton })
        {
            p.gameObject.SetActive(false);
        }
        gui.SelectedSign = Sprite("SelectedSign", ui).gameObject;
        gui.SelectedSign.SetActive(false);
        // One drag cursor serves all three spell slots below. It gets the UI camera and a sound of
        // its own, and its sprite starts disabled.
        DragDropCursor cursor = Sprite("SpellCursor", ui).gameObject.AddComponent<DragDropCursor>();
        cursor.CamRef = cam;
        cursor.Sound = cursor.gameObject.AddComponent<ButtonSound>();
        cursor.GetComponent<UISprite>().enabled = false;
        gui.SpellDragRef = cursor;

        // Splash, main menu, settings and the questions
        gui.PanelSplash = Panel("Panel Splash", ui);
        // The splash button is a bare Widget whose 1920 by 1080 collider covers the whole screen.
        // It has only a GameButtonSender, with no colour or click sound, so a tap anywhere sends
        // GotoMain.
        Widget("UiButton Splash", gui.PanelSplash.transform, 0f, 0f, 1920f, 1080f).AddComponent<GameButtonSender>().Command = "GotoMain";
        // The tutorial indexes 0 to 3 given to Panel here and below match the positions of the
        // screens in TutScreens at the end: 0 Main menu, 1 Upgrades, 2 Spells, 3 Wall.
        UIPanel main = gui.PanelMain = Panel("Panel Main", ui, topMain, null, false, 0);
        main.GetComponent<PanelTop>().ShowBanner = true;
        // Row places buttons at x = -800 + 250 × i, so these five land at -800, -550, -300, -50
        // and 200. mainRow[4] is Battle, used for the analytics event and the tutorial.
        GameButtonSender[] mainRow = Row(main.transform, 200f, ("UiButton Weapon", "MainGotoWeapon"), ("UiButton Magic", "MainGotoMagic"),
            ("UiButton Wall", "MainGotoWall"), ("UiButton Golem", "MainGotoGolem"), ("UiButton Battle", "MainGotoBattle"));
        // Adds a Menu / Battle analytics event on click alongside the button's own command.
        AnalyticsEventSender battleEvent = mainRow[4].gameObject.AddComponent<AnalyticsEventSender>();
        battleEvent.SendMode = EEventPhase.OnClicked;
        battleEvent.EventCategory = "Menu";
        battleEvent.EventAction = "Battle";
        battleEvent.EventLabel = "this";
        Row(main.transform, -100f, ("UiButton Settings", "MainGotoSettings"), ("UiButton Credits", "GotoCredits"),
            ("UiButton MoreGames", "GotoMoreGames"), ("UiButton Support", "GotoSupport"), ("UiButton Share", "GotoShare"));
        // The stage number is shown 400 above the menu centre using three digit sprites and an
        // Endless sprite, all given to one StageNumberUpdater.
        GameObject stage = Make("Stage", main.transform, 0f, 400f);
        gui.StageNumRef = stage.AddComponent<StageNumberUpdater>();
        gui.StageNumRef.Sprite0 = Sprite("Digit0", stage.transform);
        gui.StageNumRef.Sprite1 = Sprite("Digit1", stage.transform);
        gui.StageNumRef.Sprite2 = Sprite("Digit2", stage.transform);
        gui.StageNumRef.SpriteEndless = Sprite("Endless", stage.transform);

        gui.PanelSettings = Panel("Panel Settings", ui, topMain, main);
        gui.PanelSettings.GetComponent<PanelTop>().ShowBanner = true;
        Row(gui.PanelSettings.transform, 0f, ("UiButton Music", "ToggleMusic"), ("UiButton Sound", "ToggleSound"),
            ("UiButton Reset", "GotoReset"), ("UiButton Quit", "GotoAreYouSure"), ("UiButton Tutorial", "GotoTutorial_Slideshow"));
        // The quit and reset prompts have no top bar. Their back targets are main and settings.
        gui.PanelAreYouSureQuit = Panel("Panel AreYouSureQuit", ui, null, main);
        Button("UiButton QuitYes", gui.PanelAreYouSureQuit.transform, "Splash_Quit");
        // This is set here rather than through Panel, because the quit panel, whose back is main,
        // exists only now. The two panels now point at each other.
        main.GetComponent<PanelTop>().Back = gui.PanelAreYouSureQuit;
        gui.PanelAreYouSureReset = Panel("Panel AreYouSureReset", ui, null, gui.PanelSettings);
        Button("UiButton ResetYes", gui.PanelAreYouSureReset.transform, "ResetSlot");

        // Weapon: types by tier and passive upgrades
        gui.PanelWeapon = Panel("Panel Weapon", ui, topMain, main);
        Row(gui.PanelWeapon.transform, 0f, ("UiButton WeaponTypes", "GotoWeaponTypes"), ("UiButton WeaponPassive", "GotoPassiveSkills"));
        // The WeaponTypes panel shows the description. Its four element rows lie at y 300, 150, 0
        // and -150, and the wind row is built with the type string "air".
        UIPanel types = gui.PanelWeaponTypes = Panel("Panel WeaponTypes", ui, topMain, gui.PanelWeapon, true);
        gui.WeaponsFire = Weapons(types.transform, "fire", 300f);
        gui.WeaponsWater = Weapons(types.transform, "water", 150f);
        gui.WeaponsWind = Weapons(types.transform, "air", 0f);
        gui.WeaponsEarth = Weapons(types.transform, "earth", -150f);
        // The tier slider is a SliderTweener whose UISlider lives on the same object.
        gui.SliderTierRef = Make<SliderTweener>("Tier", types.transform, -300f, -350f);
        gui.SliderTierRef.SliderRef = gui.SliderTierRef.gameObject.AddComponent<UISlider>();
        gui.PanelWeaponPassive = Panel("Panel WeaponPassive", ui, topMain, gui.PanelWeapon, true, 1);
        // Kept so the tutorial can point at the first upgrade button.
        GameButtonSender[] weaponPassive = Items(gui.PanelWeaponPassive, "WeaponDamage", "WeaponAttackSpeed", "WeaponCritRate", "WeaponCritDamage");

        // Magic: spell list, spell detail with the three slots, passive upgrades
        gui.PanelMagic = Panel("Panel Magic", ui, topMain, main);
        Row(gui.PanelMagic.transform, 0f, ("UiButton MagicTypes", "GotoSpells"), ("UiButton MagicPassive", "GotoPassiveMagic"));
        gui.PanelMagicTypes = Panel("Panel MagicTypes", ui, topMain, gui.PanelMagic, false, 2);
        // The spell buttons go under this List child rather than the panel itself, and
        // DraggableReset sits on the list.
        Transform list = Make("List", gui.PanelMagicTypes.transform).transform;
        list.gameObject.AddComponent<DraggableReset>();
        List<GameObject> spells = new List<GameObject>();
        // The loop runs over every ESpell value from Fireball up to, but not including, Golem. The
        // tutorial later reads spells[0] and spells[1], so that range has to hold at least two
        // values.
        for (ESpell s = ESpell.Fireball; s < ESpell.Golem; s++)
        {
            // Four spells go in a row. For a spell whose value is 5, x = -800 + 250 × (5 % 4) =
            // -550 and y = -50, because only values below 4 go on the upper row at y 150.
            GameButtonSender b = Button("Spell" + s, list, "GotoSpellDetails", -800f + 250f * ((int)s % 4), (int)s < 4 ? 150f : -50f);
            b.gameObject.AddComponent<SpellTypeButton>();
            spells.Add(b.gameObject);
        }
        UIPanel detail = gui.PanelMagicSpell = Panel("Panel MagicSpell", ui, topMain, gui.PanelMagicTypes);
        gui.DescSpellSprite = Sprite("SpellIcon", detail.transform, -700f, 200f);
        gui.DescSpellLabel = Label("Label Spell", detail.transform, "", -300f, 200f);
        GameObject spellPrice = Make("SpellPrice", detail.transform, 600f, -250f);
        Sprite("Yang", spellPrice.transform);
        // PriceLabel and BuyParent are parallel arrays: index 0 is the coin price group under the
        // description, and index 1 is the yang price group on the spell detail.
        gui.PriceLabel = new[] { price0, Label("Label SpellPrice", spellPrice.transform, "", 80f, 0f) };
        gui.BuyParent = new[] { price, spellPrice };
        UISprite[] slots = new UISprite[3];
        // Three slot buttons sit at x -200, 0 and 200 and send SetSlot1 to SetSlot3. They share
        // the one cursor and gui as their state, and their DragDropSlot is numbered 1 to 3 to
        // match.
        for (int i = 0; i < 3; i++)
        {
            GameButtonSender slot = Button("UiButton Slot" + (i + 1), detail.transform, "SetSlot" + (i + 1), -200f + 200f * i, -350f);
            DragDropItem drag = slot.gameObject.AddComponent<DragDropItem>();
            drag.CursorRef = cursor;
            drag.StateRef = gui;
            slot.gameObject.AddComponent<DragDropSlot>().Slot = i + 1;
            slots[i] = slot.GetComponent<UISprite>();
        }
        // PlayerState gets the three slot sprites. Program.Status prints their sprite names once
        // SpellSlot1 is set.
        state.SpellSlot1 = slots[0];
        state.SpellSlot2 = slots[1];
        state.SpellSlot3 = slots[2];
        // The detail's close button sends GoBack, and this panel's back target from Panel is the
        // spell list.
        Button("UiButton SpellClose", detail.transform, "GoBack", -800f, 480f).CommandHwBack = "GoBack";
        gui.PanelMagicPassive = Panel("Panel MagicPassive", ui, topMain, gui.PanelMagic, true);
        Items(gui.PanelMagicPassive, "MagicMana", "MagicManaRegen", "MagicCooldown");

        // Wall with the helper turrets, and the golem
        UIPanel wall = gui.PanelWall = Panel("Panel Wall", ui, topMain, main, true, 3);
        // The turret buttons open their panels, while WallHp sends SelectItem like the upgrade
        // items. wallRow[0] and wallRow[2] are used by the tutorial.
        GameButtonSender[] wallRow = Row(wall.transform, 0f, ("UiButton Turret1On", "WallGotoTurret1"), ("UiButton Turret2On", "WallGotoTurret2"), ("UiButton WallHp", "SelectItem"));
        gui.PanelWallTurret1 = Panel("Panel WallTurret1", ui, topMain, wall, true);
        Items(gui.PanelWallTurret1, "Turret1Damage", "Turret1AttackSpeed", "Turret1CritRate", "Turret1CritDamage");
        gui.PanelWallTurret2 = Panel("Panel WallTurret2", ui, topMain, wall, true);
        Items(gui.PanelWallTurret2, "Turret2Damage", "Turret2AttackSpeed", "Turret2CritRate", "Turret2CritDamage");
        gui.PanelGolem = Panel("Panel Golem", ui, topMain, main, true);
        Items(gui.PanelGolem, "GolemDamage", "GolemHp", "GolemTime");

        // Loading before the battle: a tip, a full-screen ad every other time
        gui.PanelLoading = Panel("Panel Loading", ui);
        // LoadGame, RandomText and TapShowFullscreen all sit on the loading panel itself, with
        // their two labels at y 200 and y -200.
        gui.PanelLoading.gameObject.AddComponent<LoadGame>().LabelRef = Label("Label Loading", gui.PanelLoading.transform, "Loading...", 0f, 200f);
        RandomText tip = gui.PanelLoading.gameObject.AddComponent<RandomText>();
        tip.LabelRef = Label("Label Tip", gui.PanelLoading.transform, "", 0f, -200f);
        tip.TextFile = Text("Tips");
        TapShowFullscreen ad = gui.PanelLoading.gameObject.AddComponent<TapShowFullscreen>();
        // ShowMode OnEnabled ties the ad to this panel's own activation.
        ad.ShowMode = EEventPhase.OnEnabled;
        ad.EveryOtherTrigger = true;
        ad.EveryOtherKey = "FullscreenLoading";

        // Get More: one button per product; owned one-time products hidden
        UIPanel more = gui.PanelGetMore = Panel("Panel GetMore", ui, topShop);
        // Four products span x -600, -200, 200 and 600: a 20000-coin pack, a 100-yang pack, and
        // two with zero coins and yangs whose special values are "ads" and "multi.x2". items[2]
        // and items[3] are reused by the blocker below.
        MicroBuy[] items =
        {
            Product(more.transform, "UiButton BuyCoins", "coins.pack", 20000, 0, "", -600f),
            Product(more.transform, "UiButton BuyYangs", "yangs.pack", 0, 100, "", -200f),
            Product(more.transform, "UiButton BuyAdFree", "ads.free", 0, 0, "ads", 200f),
            Product(more.transform, "UiButton BuyMulti", "multi.x2", 0, 0, "multi.x2", 600f),
        };
        // MicroInit on its inactive root gets the product list before it wakes.
        micro.Items = items;
        ShopIconsBlocker blocker = more.gameObject.AddComponent<ShopIconsBlocker>();
        blocker.AdFreeList = new[] { items[2].gameObject };
        blocker.MultiCoinsList = new[] { items[3].gameObject };
        // The multiplier product appears in both the coins list and the yangs list.
        blocker.MultiYangsList = new[] { items[3].gameObject };
        // Made with Make<UIPanel>, so it starts active without a PanelTop and is switched off by
        // hand. gui keeps its GameObject, not the panel.
        gui.PanelWaitingIAB = Make<UIPanel>("Panel WaitingIAB", ui).gameObject;
        Label("Label Waiting", gui.PanelWaitingIAB.transform, "Please wait...");
        gui.PanelWaitingIAB.SetActive(false);

        // Free coins: social links granting a bonus once, the offer wall; the earned popup
        UIPanel free = gui.PanelFreeCoins = Panel("Panel FreeCoins", ui, topShop);
        FreeCoinsEnabler enabler = free.gameObject.AddComponent<FreeCoinsEnabler>();
        GameButtonSender[] social = Row(free.transform, 0f, ("UiButton Like", "FreecoinsLike"), ("UiButton Tweet", "FreecoinsTweet"), ("UiButton Rate", "FreecoinsRate"));
        // External adds an OpenExternalService to each social button and returns it. .gameObject
        // hands the enabler the button itself.
        enabler.Like = External(social[0].gameObject, "Facebook").gameObject;
        enabler.Tweet = External(social[1].gameObject, "Twitter").gameObject;
        enabler.Rate = External(social[2].gameObject, "Rate").gameObject;
        // Google and Offers are bare widgets at x -50 and 200, with a click sound but no
        // GameButtonSender. Google's OpenExternalService has Click set, and Offers carries
        // TapjoyFreeCoins instead.
        GameObject google = Widget("UiButton Google", free.transform, -50f, 0f);
        google.AddComponent<ButtonSound>();
        External(google, "Google").Click = true;
        enabler.Google = google;
        GameObject offers = Widget("UiButton Offers", free.transform, 200f, 0f);
        offers.AddComponent<ButtonSound>();
        offers.AddComponent<TapjoyFreeCoins>();
        // This panel gets no back target from Panel, so its own back button sends
        // BackFromFreeCoins for taps and for the hardware back key alike.
        Button("UiButton FreeCoinsBack", free.transform, "BackFromFreeCoins", -800f, 480f).CommandHwBack = "BackFromFreeCoins";
        gui.PanelEarned = Panel("Panel Earned", ui, topShop);
        gui.LabelEarned = Label("Label Earned", gui.PanelEarned.transform);
        // The earned popup shares the shop top bar, and its OK button sends GoBack.
        Button("UiButton EarnedOk", gui.PanelEarned.transform, "GoBack", 0f, -300f);

        // Popups: parental notice, post-install gift, endless completed, promo
        gui.PanelPopParental = Panel("Panel PopParental", ui);
        Label("Label Parental", gui.PanelPopParental.transform, "Ask your parents before buying anything in this game.");
        Button("UiButton ParentalOk", gui.PanelPopParental.transform, "Parental_OK", 0f, -300f);
        gui.PanelPopPostInstall = Panel("Panel PopPostInstall", ui);
        Label("Label PostInstall", gui.PanelPopPostInstall.transform, "Welcome! Take 3000 coins and 5 yin-yangs.");
        Button("UiButton PostInstallOk", gui.PanelPopPostInstall.transform, "PostInstall_OK", 0f, -300f);
        gui.PanelPopEndless = Panel("Panel PopEndless", ui);
        gui.EndlessText = Label("Label Endless", gui.PanelPopEndless.transform, "You have beaten every stage: the endless mode is open.");
        Button("UiButton EndlessOk", gui.PanelPopEndless.transform, "Endless_OK", 0f, -300f);
        // The promo panel's back target is main. Its tween moves the Promo sprite, which is both
        // the transform target and the sprite reference.
        UIPanel promo = gui.PanelDalmevanFullscreen = Panel("Panel DalmevanFullscreen", ui, null, main);
        promo.gameObject.AddComponent<DalmevanFullscreen>();
        TweenDalmevan tween = promo.gameObject.AddComponent<TweenDalmevan>();
        tween.TransformTarget = Sprite("Promo", promo.transform).transform;
        tween.SpriteRef = tween.TransformTarget.gameObject;

        // Eight screens get a screen-view sender: main, settings, weapon, magic, wall, golem, get
        // more and free coins.
        foreach (UIPanel p in new[] { main, gui.PanelSettings, gui.PanelWeapon, gui.PanelMagic, wall, gui.PanelGolem, more, free })
        {
            p.gameObject.AddComponent<AnalyticsMenuScreenSender>();
        }

        // Tutorial: its screens walk the elements of the panels that have a help button
        GameObject tut = Make("Tutorial", ui);
        // The tutorial object stays active while its content panel starts off, so TutorialState
        // can wake with the UI root while its screens stay hidden.
        Transform content = Make<UIPanel>("Panel Tutorial", tut.transform).transform;
        content.gameObject.SetActive(false);
        TutorialState tutorial = tut.AddComponent<TutorialState>();
        tutorial.BlackRef = Sprite("Black", content).gameObject;
        tutorial.LabelRef = Label("Label Tutorial", content, "Tap Next to go on.");
        tutorial.LabelAnchorRef = tutorial.LabelRef.gameObject.AddComponent<UIAnchor>();
        tutorial.ElementPosition = Make("ElementPosition", content).transform;
        tutorial.ElementDummy = Make("ElementDummy", tutorial.ElementPosition).transform;
        tutorial.CamRef = cam;
        tutorial.BuyRef = price;
        // Unlike the other buttons, these three pass tut as their GameButtonSender target.
        Button("UiButton TutPrev", content, "Prev_Tut", -800f, -480f, tut);
        Button("UiButton TutNext", content, "Next_Tut", 550f, -480f, tut);
        Button("UiButton TutClose", content, "Close_Tut", 800f, 480f, tut);
        // Each TutScreen pairs a panel with (text, widget) elements in the given order, and the
        // widgets come from buttons kept earlier in Build.
        tutorial.TutScreens = new List<TutorialScreen>
        {
            TutScreen("Main menu", main, ("Turret: choose and upgrade it", mainRow[0].gameObject), ("Magic: spells and mana", mainRow[1].gameObject),
                ("Wall: HP and helper turrets", mainRow[2].gameObject), ("Battle: play the next stage", mainRow[4].gameObject)),
            TutScreen("Upgrades", gui.PanelWeaponPassive, ("Choose an upgrade", weaponPassive[0].gameObject), ("Its price: tap Buy", price)),
            TutScreen("Spells", gui.PanelMagicTypes, ("Tap a spell to see it", spells[0]), ("Dimmed spells are not bought yet", spells[1])),
            TutScreen("Wall", wall, ("Buy a helper turret", wallRow[0].gameObject), ("More HP for the wall", wallRow[2].gameObject)),
        };

        // Activate wakes the roots in this order, player state first and the UI root last, after
        // every reference in Build has been set.
        Activate(player, data, analytics, shop, tapjoy, root.gameObject);
    }

    /// <summary>
    /// Coin counters sit at x -800 and yang counters at -550, both at y 480 on the given bar. Each
    /// one shows the total, gets a label added on its own object and has an empty sprite array.
    /// </summary>
    static ScoreTextUpdater Score(GameObject top, EScoreType type)
    {
        ScoreTextUpdater s = Make<ScoreTextUpdater>(type.ToString(), top.transform, type == EScoreType.Coins ? -800f : -550f, 480f);
        s.ScoreType = type;
        s.Total = true;
        s.Label = s.gameObject.AddComponent<UILabel>();
        s.Sprite = new UISprite[0];
        return s;
    }

    /// <summary>Upgrade buttons named after their improvement keys, selected for the description and Buy.</summary>
    static GameButtonSender[] Items(UIPanel panel, params string[] keys)
    {
        // Each key becomes a (name, command) pair, so Items(panel, "A", "B") gives "UiButton A" at
        // x -800 and "UiButton B" at -550, both at y 0 and both sending SelectItem.
        return Row(panel.transform, 0f, System.Array.ConvertAll(keys, k => ("UiButton " + k, "SelectItem")));
    }

    /// <summary>
    /// Builds five turret buttons for one element at the given y, named like "UiButton fireTurret1"
    /// to "UiButton fireTurret5" and spaced 250 apart from x -800. All of them send
    /// WeaponType_Select and carry a WeaponTypeButton.
    /// </summary>
    static GameObject[] Weapons(Transform panel, string type, float y)
    {
        GameObject[] row = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            row[i] = Button("UiButton " + type + "Turret" + (i + 1), panel, "WeaponType_Select", -800f + 250f * i, y).gameObject;
            row[i].AddComponent<WeaponTypeButton>();
        }
        return row;
    }

    /// <summary>
    /// A product button is a widget with colour and a click sound but no GameButtonSender. Its
    /// MicroBuy holds the SKU, the coin and yang amounts and the special item value.
    /// </summary>
    static MicroBuy Product(Transform panel, string name, string sku, int coins, int yangs, string special, float x)
    {
        GameObject go = Widget(name, panel, x, 0f);
        go.AddComponent<UIButtonColor>();
        go.AddComponent<ButtonSound>();
        MicroBuy b = go.AddComponent<MicroBuy>();
        b.SKU = sku;
        b.Coins = coins;
        b.Yangs = yangs;
        b.ItemSpecial = special;
        return b;
    }

    /// <summary>
    /// Sets exactly one of the four service flags when service is Facebook, Twitter, Rate or
    /// Google. Any other name leaves all four false and only sets the event label.
    /// </summary>
    static OpenExternalService External(GameObject button, string service)
    {
        OpenExternalService e = button.AddComponent<OpenExternalService>();
        e.EventLabel = service;
        e.Facebook = service == "Facebook";
        e.Twitter = service == "Twitter";
        e.Rate = service == "Rate";
        e.Google = service == "Google";
        return e;
    }

    /// <summary>
    /// Copies the (text, widget) pairs into TutorialElements, in order, under a screen with this
    /// name and panel.
    /// </summary>
    static TutorialScreen TutScreen(string name, UIPanel panel, params (string text, GameObject widget)[] elements)
    {
        TutorialScreen s = new TutorialScreen { TextName = name, PanelRef = panel, Elements = new List<TutorialElement>() };
        foreach (var e in elements)
        {
            s.Elements.Add(new TutorialElement { TextLabel = e.text, WidgetRef = e.widget });
        }
        return s;
    }
}
