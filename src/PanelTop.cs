/*
 * Holds a panel's display flags, references and banner placement as serialized fields only, with
 * no methods or runtime logic of its own.
 */
using UnityEngine;

public class PanelTop :
    MonoBehaviour {

    public bool ShowTopCoins;
    public bool ShowTopYangs;
    public bool ShowTopXp;
    public bool ShowDesciption;
    public bool ShowBuy;
    public GameObject PanelTopRef;
    public UIPanel Back;
    public bool ShowBack = true;
    public bool ShowBanner = false;
    public float BannerX = 0.5f;
    public float BannerY = 1f; //top
    public int TutorialIndex = -1;

}
