/*
 * Exposes the most recently awoken instance statically. On each enable or UpdateBlocked call, it
 * marks every assigned Rate, Like, Tweet and Google icon through ShopIconsBlocker, based on
 * whether that icon's stored opened flag is true.
 */
using UnityEngine;

public class FreeCoinsEnabler : MonoBehaviour
{
	public static FreeCoinsEnabler Instance = null;

	public GameObject Marketplace = null;
	public GameObject Fullscreen = null;

	public GameObject Like;
	public GameObject Tweet;
	public GameObject Rate;
	public GameObject Google;

	void Awake()
	{
		Instance = this;
	}

	void OnEnable()
	{
		UpdateBlocked();
	}

	public void UpdateBlocked()
	{
		bool opened = true;
		// A missing key reads as false, so the icon's item is updated as not opened.
		if (Rate != null) ShopIconsBlocker.UpdateItem(Rate, PlayerPrefsAdv.GetBool(Popups.RateOpenedKey, false) == opened);
		if (Like != null) ShopIconsBlocker.UpdateItem(Like, PlayerPrefsAdv.GetBool(Popups.FacebookOpenedKey, false) == opened);
		if (Tweet != null) ShopIconsBlocker.UpdateItem(Tweet, PlayerPrefsAdv.GetBool(Popups.TwitterOpenedKey, false) == opened);
		if (Google != null) ShopIconsBlocker.UpdateItem(Google, PlayerPrefsAdv.GetBool(Popups.GoogleOpenedKey, false) == opened);
	}
}
