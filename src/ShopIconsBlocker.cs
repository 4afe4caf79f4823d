/*
 * Hides shop entries the player already owns and can grey out entries in place. OnEnable runs
 * UpdateItems, which compares the coin and yang multipliers with
 * PlayerState.BoughtMultiplierValue, checks the ads-free flag and deactivates the matching list
 * items. UpdateItem is a static helper that dims and disables one entry's buttons, sprites,
 * colliders and labels. Instance refers to whichever instance ran Awake last.
 */
using UnityEngine;

public class ShopIconsBlocker :
    MonoBehaviour {

	static readonly Color m_colBlocked = new Color(0.75f, 0.75f, 0.75f, 0.5f);

	public GameObject[] MultiCoinsList;
	public GameObject[] MultiYangsList;

	public GameObject[] AdFreeList;

    public static ShopIconsBlocker Instance;

    void Awake() {
        Instance = this;
    }

	void OnEnable() {
	    UpdateItems ();
	}

    public void UpdateItems() {
        // Approximately avoids exact float equality when comparing the bought multiplier.
        UpdateItemList(MultiCoinsList, Mathf.Approximately(PlayerState.Instance.BoughtMultiplierCoins, PlayerState.BoughtMultiplierValue));
        UpdateItemList(MultiYangsList, Mathf.Approximately(PlayerState.Instance.BoughtMultiplierYangs, PlayerState.BoughtMultiplierValue));
        UpdateItemList(AdFreeList, PlayerState.Instance.AdsFree);
    }
	
	public static void UpdateItem(GameObject item, bool blocked) {
		
		// Passing true includes inactive children, so hidden parts of the entry are dimmed too.
		UIButtonColor[] butts = item.GetComponentsInChildren<UIButtonColor> (true);
		for (int i=0; i<butts.Length; i++) butts[i].enabled = !blocked;

		UISprite[] sprites = item.GetComponentsInChildren<UISprite> (true);
		for (int i=0; i<sprites.Length; i++)
			sprites[i].color = blocked ? m_colBlocked : Color.white;
        
		BoxCollider[] boxes = item.GetComponentsInChildren<BoxCollider>(true);
		for (int i = 0; i<boxes.Length; i++ )
			boxes[i].enabled = !blocked;

        UILabel[] labels = item.GetComponentsInChildren<UILabel>(true);
        for (int i = 0; i < labels.Length; i++) {
            // Labels only change alpha, 0.5 when blocked and 1 otherwise, while sprites get the
            // full grey tint.
            labels[i].color = labels[i].color.ChangeA(blocked ? m_colBlocked.a : 1f);
            labels[i].effectColor = labels[i].effectColor.ChangeA(blocked ? m_colBlocked.a : 1f);
        }
	}

	public void UpdateItemListColor(GameObject[] list, bool on) {
		// The on flag is passed straight through as blocked.
		foreach (var r in list) 
			UpdateItem (r, on);
	}

    public void UpdateItemList(GameObject[] list, bool blocked) {
        foreach (var r in list) {
            // Only active items change, so an item that was already inactive stays hidden even
            // when not blocked; nothing here reactivates an item.
            if (r.activeSelf) {
                r.SetActive(!blocked);
            }
        }
    }
}
