/*
 * Runs a guided tutorial over menu panels. Each TutorialScreen opens a panel and walks through its
 * TutorialElements: each element's widget is lifted under ElementPosition, ElementDummy takes its
 * old place, and an explanatory label is placed beside it. StartTutorial remembers the current
 * selection and panel. Next_Tut, Prev_Tut and Close_Tut step forward, back or out, and Close
 * restores the earlier panel and selection. ChangeElem lifts a widget and SwapParents puts it back
 * before the index moves, so at most one widget is out of place.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

[Serializable]
public class TutorialScreen {
    public string TextName;
    public UIPanel PanelRef;
    public List<TutorialElement> Elements;

}

[Serializable]
public class TutorialElement {
    public string TextLabel;
    public string TextHelp;
    public GameObject WidgetRef;
    public Vector3 Position;
    /// <summary>
    /// In slideshow mode, elements with this set to false are skipped in both directions.
    /// </summary>
    public bool ShowInSlideshow = true;

    /// <summary>
    /// Shallow copy: WidgetRef still refers to the same GameObject.
    /// </summary>
    public TutorialElement Clone() {
        return new TutorialElement() {
            TextLabel = this.TextLabel,
            TextHelp = this.TextHelp,
            WidgetRef = this.WidgetRef,
            Position = this.Position,
            ShowInSlideshow = this.ShowInSlideshow
        };
    }
}

public class TutorialState : 
    MonoBehaviour {

    public Transform ElementPosition;
    public Transform ElementDummy;

    public Camera CamRef;
    public UILabel LabelRef;
    public UIAnchor LabelAnchorRef;
    public GameObject BlackRef;
    public GameObject BuyRef;

    GameObject m_selectedBefore;
    bool m_selectedBeforeIsSpell;

    public List<TutorialScreen> TutScreens = new List<TutorialScreen>();
    public bool SlideshowMode = true;

    /// <summary>
    /// A value of -1 for both means no screen or element is chosen yet, so the next step moves to
    /// the first one.
    /// </summary>
    int m_currentScreen = -1;
    int m_currentElem = -1;
    bool m_started;

    UIPanel m_backToPanel;

    /// <summary>
    /// Non-null only while the current widget is lifted; SwapParents uses it to choose between
    /// lifting and restoring.
    /// </summary>
    Transform m_currentElemOldParent;
    float m_currentElemOldZ;
    Vector3 m_currentElemOldScale;
    string m_labelTextOrg;

    /// <summary>
    /// Set when BuyRef was inactive and was shown just for its element.
    /// </summary>
    bool m_buyTempShowed;

    /// <summary>
    /// Null at screen 0 and whenever the index is out of range, including one past the last screen.
    /// </summary>
    TutorialScreen PrevScreen {
        get {
            if (m_currentScreen < 1 || m_currentScreen >= TutScreens.Count) return null;
            return TutScreens[m_currentScreen - 1];
        }
    }

    TutorialScreen CurrentScreen {
        get {
            if (m_currentScreen < 0 || m_currentScreen >= TutScreens.Count) return null;
            return TutScreens[m_currentScreen];
        }
    }

    TutorialElement CurrentElement {
        get {
            if (CurrentScreen == null || m_currentElem < 0 || m_currentElem >= CurrentScreen.Elements.Count) return null;
            return CurrentScreen.Elements[m_currentElem];
        }
    }

    public static TutorialState Instance = null;

    /// <summary>
    /// Caches the label's starting text, which serves as help text for elements without their own,
    /// and hides the tutorial until StartTutorial activates it.
    /// </summary>
    void Awake() {
        Instance = this;
        m_labelTextOrg = LabelRef.text;

        transform.GetChild(0).gameObject.SetActive(true);

        gameObject.SetActive(false);
    }

    public void StartTutorial(GameObject selected, bool selectedIsSpell, bool slideshow, int screen = -1) {

        // A second start while the tutorial is running is ignored.
        if (m_started) return;

        m_buyTempShowed = false;

        m_selectedBefore = selected;
        m_selectedBeforeIsSpell = selectedIsSpell;
        m_currentScreen = screen;
        m_currentElem = -1;
        gameObject.SetActive(true);
        m_started = true;
        SlideshowMode = slideshow;

        m_backToPanel = MenuGuiState.Instance.PanelCurrent;
        if (screen == 2)
            DraggableReset.Reset();
        // With the default screen -1, NextElement fails and NextScreen moves to screen 0 and opens
        // its panel; a given screen index instead shows that screen's first element directly,
        // without opening its panel here.
        Next_Tut(gameObject);
    }

    void Next_Tut(GameObject sender) {
        if (!m_started) return;

        if (!NextElement())
            NextScreen();
    }

    void Prev_Tut(GameObject sender) {
        if (!m_started) return;

        if (!PrevElement())
            GoPrevScreen();
    }

    void Close_Tut(GameObject sender) {
        // Restores the lifted widget only when one is lifted and the indices still point inside
        // the current screen.
        if ( m_currentElem != -1 && m_currentScreen < TutScreens.Count && m_currentElem < CurrentScreen.Elements.Count && m_currentElemOldParent != null)
            SwapParents();
        Close();
    }

    void Close_TutEnd() {
        if (m_currentElem != -1 && PrevScreen != null && m_currentElem < PrevScreen.Elements.Count)
            SwapParents();

        Close();
    }

    void Close() {
        // A spell selection skips reopening the earlier panel; the stored selection is reselected
        // either way.
        if (!m_selectedBeforeIsSpell) 
            MenuGuiState.Instance.OpenPanel(m_backToPanel);
        if (m_selectedBefore != null) {
            if (m_selectedBeforeIsSpell)
                MenuGuiState.Instance.SelectSpell(m_selectedBefore);
            else {
                MenuGuiState.Instance.SelectItem(m_selectedBefore);
            }
        }
        m_started = false;
        gameObject.SetActive(false);

    }

    bool PrevElement() {
        if (m_currentScreen == -1) return false;

        // Puts the current widget back before the index moves; when the index is past the end,
        // CurrentElement is null and SwapParents does nothing.
        if (m_currentElem != -1)
            SwapParents();

        m_currentElem--;

        if (SlideshowMode) {
            // Walks back over hidden elements; reaching -1 means this screen has nothing earlier
            // to show.
            while (m_currentElem >= 0) {
                if (!CurrentElement.ShowInSlideshow)
                    --m_currentElem;
                else
                    break;
            }
        }

        if (m_currentElem >= 0) {
            ChangeElem();
            return true;
        } 
        return false;
    }

    bool NextElement() {
        if (m_currentScreen == -1) return false;

        if (m_currentElem != -1)
            SwapParents();

        m_currentElem++;

        if (SlideshowMode) {
            while (m_currentElem < CurrentScreen.Elements.Count) {
                if (!CurrentElement.ShowInSlideshow)
                    ++m_currentElem;
                else
                    break;
            }
        }

        if (m_currentElem < CurrentScreen.Elements.Count) {
            ChangeElem();
            return true;
        }
        return false;
    }

    void GoPrevScreen() {
        m_currentScreen--;
        // Outside slideshow mode, stepping back before screen 0 closes through Close_Tut; in
        // slideshow mode it ends through Close_TutEnd.
        if (!SlideshowMode && m_currentScreen < 0) {
            Close_Tut(gameObject);
        }
        else if (m_currentScreen >= 0) {
            // Setting the index to the element count makes PrevElement land on the last shown
            // element, e.g. a count of 4 starts the search at index 3.
            m_currentElem = TutScreens[m_currentScreen].Elements.Count;
            MenuGuiState.Instance.OpenPanel(TutScreens[m_currentScreen].PanelRef);
            PrevElement();
        }
        else
            Close_TutEnd();
    }

    void NextScreen() { 
        m_currentScreen++;
        // Outside slideshow mode only one screen is shown: moving on to any screen after index 0
        // closes the tutorial.
        if (!SlideshowMode && m_currentScreen > 0) {
            Close_Tut(gameObject);
        } else if (m_currentScreen < TutScreens.Count) {
            m_currentElem = -1;
            MenuGuiState.Instance.OpenPanel(TutScreens[m_currentScreen].PanelRef);
            NextElement();
        } 
        else
            Close_TutEnd();
    }

    void ChangeElem() {
        // BuyRef is shown only for its own element if it was hidden, and is hidden again on each
        // later element.
        if (CurrentElement.WidgetRef == BuyRef && !BuyRef.activeSelf) {
            BuyRef.SetActive(true);
            m_buyTempShowed = true;
        }
        else if (m_buyTempShowed) {
            BuyRef.SetActive(false);
        }

        // The widget needs at least one UISprite among its children, inactive ones included, or
        // this indexing throws.
        var s = CurrentElement.WidgetRef.GetComponentsInChildren<UISprite>(true)[0];
        var height = s.transform.localScale.y * ScreenHelper.NativePx;

        // For widgets at or above world y 0, the label hangs from its top, offset down by the
        // sprite height; for lower widgets it stands on its bottom, offset up.
        if (CurrentElement.WidgetRef.transform.position.y >= 0) {
            LabelRef.pivot = UIWidget.Pivot.Top;
            height = -height;
        } else
            LabelRef.pivot = UIWidget.Pivot.Bottom;

        // The extra 100 matches the lift SwapParents applies next, so the label follows the raised
        // widget; e.g. a widget at y 200 with a scaled height of 80 and a Top pivot puts the label
        // at 220.
        LabelRef.transform.position = new Vector3( LabelRef.transform.position.x, CurrentElement.WidgetRef.transform.position.y + 100 + height, LabelRef.transform.position.z);

        SwapParents();

        LabelRef.text = CurrentElement.TextLabel + "\n" + (string.IsNullOrEmpty(CurrentElement.TextHelp) ? m_labelTextOrg : CurrentElement.TextHelp);
    }

    void SwapParents() {
        float yAdd = 0f;
        float zSet = 0f;

        if (CurrentElement == null)
            return;

        if (m_currentElemOldParent == null) {
            // Assigning transform.parent keeps the world position, so the widget stays in place
            // apart from the y and z change set below.
            m_currentElemOldParent = CurrentElement.WidgetRef.transform.parent;
            m_currentElemOldZ = CurrentElement.WidgetRef.transform.position.z;
            m_currentElemOldScale = CurrentElement.WidgetRef.transform.lossyScale;

            CurrentElement.WidgetRef.transform.parent = ElementPosition.transform;
            // The dummy takes the widget's name and old parent and stands in for it in the
            // original hierarchy while the widget is lifted.
            ElementDummy.gameObject.name = CurrentElement.WidgetRef.name;
            ElementDummy.parent = m_currentElemOldParent;

            yAdd = 100;
            zSet = ElementPosition.position.z;
        }
        else {
            CurrentElement.WidgetRef.transform.parent = m_currentElemOldParent;
            ElementDummy.parent = ElementPosition.transform;
            m_currentElemOldParent = null;

            yAdd = -100;
            zSet = m_currentElemOldZ;
        }

        // Lifting raises the widget by 100 and moves it to ElementPosition's z; restoring lowers
        // it by 100 and puts back the saved z.
        CurrentElement.WidgetRef.transform.position = new Vector3(CurrentElement.WidgetRef.transform.position.x, CurrentElement.WidgetRef.transform.position.y + yAdd, zSet);

        // Deactivating and then reactivating runs the widget's OnDisable and OnEnable under its
        // new parent and leaves the widget active.
        CurrentElement.WidgetRef.SetActive(false);
        CurrentElement.WidgetRef.SetActive(true);
    }

    /// <summary>
    /// Depth-first: sets the layer on gob and on every descendant.
    /// </summary>
    void SetLayerRecursively(GameObject gob, int layer) {
        gob.layer = layer;
        for (int i=0; i<gob.transform.childCount; i++) {
            SetLayerRecursively(gob.transform.GetChild(i).gameObject, layer);
        }
    }
}
