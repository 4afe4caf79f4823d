/*
 * Connects to Tapjoy at Start using the app id and secret for the current platform. Plugin
 * callbacks are relayed into static flags, which the static show and hide helpers check before
 * acting. After a successful connect it picks a banner size by screen height, requests a
 * full-screen ad and queries points. Any reported points are spent in full through SpendGoldCoins
 * and remembered in s_points. They are credited to PlayerState coins only when the spend succeeds.
 */
using UnityEngine;

public class TapjoyHolder : MonoBehaviour
{
	public static bool GetPointsFailed = false;
	public static bool GetFullFailed = false;
	public static bool GetAdFailed = false;
	public static bool IsConnected = false;
	
	public static bool adsDownloaded = false;
	public static bool fsDownloaded = false;
	
	private bool m_eventsSet = false;
	
	public static bool Exists = false;
	public static TapjoyDisplayAdSize currentSize;
	
	public string AndroidAppId = string.Empty;
	public string AndroidAppSecretId = string.Empty;
	public string IOSAppId = string.Empty;
	public string IOSAppSecretId = string.Empty;
	
	//Debugging
	public UILabel DebugCoinsRef = null;
	
	
	TapShowBanner BannerRef;
	
	void Start()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			// Attaches the thread to the Java VM before any plugin calls go through JNI on
			// Android.
			AndroidJNI.AttachCurrentThread();
		}
		
		TapjoyPlugin.EnableLogging(true);
		
		if(Application.platform == RuntimePlatform.Android)
		{
			TapjoyPlugin.RequestTapjoyConnect(this.AndroidAppId, this.AndroidAppSecretId);
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// Only iOS passes a dictionary of connect flags; Android connects with the id and
			// secret alone.
			System.Collections.Generic.Dictionary<string, string> connectFlags = new System.Collections.Generic.Dictionary<string, string>();
			connectFlags.Add("TJC_OPTION_COLLECT_MAC_ADDRESS", "1");
			TapjoyPlugin.RequestTapjoyConnect(this.IOSAppId, this.IOSAppSecretId, connectFlags);
		}
	}

	
	public static void ShowOffers()
	{
		TapjoyPlugin.ShowOffers();
	}
	
	//x,y = top left position of Banner
	public static void ShowBanner(int x, int y)
	{
		// Does nothing until HandleGetDisplayAdSucceeded has set adsDownloaded.
		if(TapjoyHolder.adsDownloaded)
		{
			TapjoyPlugin.MoveDisplayAd(x,y);
			TapjoyPlugin.ShowDisplayAd();
		}
	}
	
	public static void HideBanner()
	{
		if(TapjoyHolder.adsDownloaded)
			TapjoyPlugin.HideDisplayAd();
	}
	
	public static void ShowFullScreen()
	{
		// Does nothing until HandleGetFullScreenAdSucceeded has set fsDownloaded.
		if(TapjoyHolder.fsDownloaded)
			TapjoyPlugin.ShowFullScreenAd();
	}
	
	/// <summary>
	/// Amount awaiting a spend confirmation, shared with the spend callbacks; zero means nothing is
	/// pending.
	/// </summary>
	private static int s_points;
	public static void SpendGoldCoins()
	{
		// The whole balance is spent. For example, 25 points leads to SpendTapPoints(25), and
		// s_points stays 25 until the success handler credits 25 coins.
		s_points = TapjoyPlugin.QueryTapPoints ();
		if (s_points > 0)
		{
			TapjoyPlugin.SpendTapPoints(s_points);
		}
	}
	
	void OnEnable()
	{
		// The flag keeps each handler from being subscribed twice, and lets OnDisable remove only
		// what was added.
		if(!m_eventsSet)
		{
			TapjoyPlugin.connectCallSucceeded += HandleTapjoyConnectSuccess;
			TapjoyPlugin.connectCallFailed += HandleTapjoyConnectFailed;
			
			TapjoyPlugin.getTapPointsSucceeded += HandleGetTapPointsSucceeded;
			TapjoyPlugin.getTapPointsFailed += HandleGetTapPointsFailed;
					
			TapjoyPlugin.spendTapPointsSucceeded += HandleSpendTapPointsSucceeded;
			TapjoyPlugin.spendTapPointsFailed += HandleSpendTapPointsFailed;
		
			TapjoyPlugin.awardTapPointsSucceeded += HandleAwardTapPointsSucceeded;
			TapjoyPlugin.awardTapPointsFailed += HandleAwardTapPointsFailed;	
	
			TapjoyPlugin.tapPointsEarned += HandleTapPointsEarned;						
					
			TapjoyPlugin.getFullScreenAdSucceeded += HandleGetFullScreenAdSucceeded;
			TapjoyPlugin.getFullScreenAdFailed += HandleGetFullScreenAdFailed;			
			
			TapjoyPlugin.getDisplayAdSucceeded += HandleGetDisplayAdSucceeded;
			TapjoyPlugin.getDisplayAdFailed += HandleGetDisplayAdFailed;
	
			TapjoyPlugin.viewOpened += HandleViewOpened;
			TapjoyPlugin.viewClosed += HandleViewClosed;
	
			TapjoyPlugin.showOffersFailed += HandleShowOffersFailed;
			
			m_eventsSet = true;
		}
	}
	
	void OnDisable()
	{
		if(m_eventsSet)
		{
			TapjoyPlugin.connectCallSucceeded -= HandleTapjoyConnectSuccess;
			TapjoyPlugin.connectCallFailed -= HandleTapjoyConnectFailed;
			
			TapjoyPlugin.getTapPointsSucceeded -= HandleGetTapPointsSucceeded;
			TapjoyPlugin.getTapPointsFailed -= HandleGetTapPointsFailed;
					
			TapjoyPlugin.spendTapPointsSucceeded -= HandleSpendTapPointsSucceeded;
			TapjoyPlugin.spendTapPointsFailed -= HandleSpendTapPointsFailed;
		
			TapjoyPlugin.awardTapPointsSucceeded -= HandleAwardTapPointsSucceeded;
			TapjoyPlugin.awardTapPointsFailed -= HandleAwardTapPointsFailed;	
	
			TapjoyPlugin.tapPointsEarned -= HandleTapPointsEarned;						
					
			TapjoyPlugin.getFullScreenAdSucceeded -= HandleGetFullScreenAdSucceeded;
			TapjoyPlugin.getFullScreenAdFailed -= HandleGetFullScreenAdFailed;			
			
			TapjoyPlugin.getDisplayAdSucceeded -= HandleGetDisplayAdSucceeded;
			TapjoyPlugin.getDisplayAdFailed -= HandleGetDisplayAdFailed;
	
			TapjoyPlugin.viewOpened -= HandleViewOpened;
			TapjoyPlugin.viewClosed -= HandleViewClosed;
	
			TapjoyPlugin.showOffersFailed -= HandleShowOffersFailed;			
			
			m_eventsSet = false;
		}
	}
	
	public void HandleTapjoyConnectSuccess()
	{
		TapjoyHolder.IsConnected = true;
		
		// A screen 1136 pixels high gets the 728x90 banner; one 480 high gets 320x50.
		if(Screen.height >= 700)
			TapjoyHolder.currentSize = TapjoyDisplayAdSize.Size_728x90;
		else
			TapjoyHolder.currentSize = TapjoyDisplayAdSize.Size_320x50;            
		
        TapjoyPlugin.SetDisplayAdSize(TapjoyHolder.currentSize);
        TapjoyPlugin.EnableDisplayAdAutoRefresh(true);
		TapjoyPlugin.GetFullScreenAd();
		
		// The result arrives in HandleGetTapPointsSucceeded, which spends it.
		TapjoyPlugin.GetTapPoints();
	}
	
	public void HandleTapjoyConnectFailed()
	{
		TapjoyHolder.IsConnected = false;
	}	
	

	
	//Pt award
	private void HandleGetTapPointsSucceeded(int points)
	{
		// The points argument is ignored; SpendGoldCoins queries the balance again.
		SpendGoldCoins();
	}
	
	
	public void HandleSpendTapPointsSucceeded(int points)
	{
		// Credits the remembered s_points, not the callback's argument. Resetting it to 0 means a
		// repeated success callback without a new query credits nothing.
		if (s_points > 0)
		{
			PlayerState.Instance.Coins += s_points;
			PlayerState.Instance.SaveScore(true, false);
			
			// The menu may be absent; the coins are saved either way.
			if(MenuGuiState.Instance != null)
			{
				MenuGuiState.Instance.GotoEarnedCoins(0, s_points);
				MenuGuiState.Instance.UpdateScore();
			}
			
			s_points = 0;
		}
	}

	public void HandleAwardTapPointsSucceeded()
	{
		SpendGoldCoins();
	}
	
	
	public void HandleTapPointsEarned(int points)
	{
		SpendGoldCoins();
	}

	
	
	public void HandleGetTapPointsFailed()
	{
		TapjoyHolder.GetPointsFailed = true;
	}
	
	public void HandleSpendTapPointsFailed()
	{
		// A failed spend drops the pending amount without crediting it; the next query spends the
		// balance again.
		s_points = 0;
	}
	
	public void HandleAwardTapPointsFailed()
	{
	}



	public void HandleGetFullScreenAdSucceeded()
	{
		TapjoyHolder.fsDownloaded = true;
	}
	
	public void HandleGetFullScreenAdFailed()
	{
		TapjoyHolder.GetFullFailed = true;
	}
	


	public void HandleGetDisplayAdSucceeded()
	{
		TapjoyHolder.adsDownloaded = true;
	}
	
	public void HandleGetDisplayAdFailed()
	{
		TapjoyHolder.GetAdFailed = true;
	}



	public void HandleViewOpened(TapjoyViewType viewType)
	{
		// TapShowFullscreen.Opened follows only full-screen ad views, not other view types.
		if(viewType == TapjoyViewType.FullScreenAd)
		{
			TapShowFullscreen.Opened = true;
		}
	}

	public void HandleViewClosed(TapjoyViewType viewType)
	{
		if(viewType == TapjoyViewType.FullScreenAd)
		{
			TapShowFullscreen.Opened = false;
		}
		
		// Points are queried again after any view closes, so rewards earned inside it get spent
		// and credited.
		TapjoyPlugin.GetTapPoints();
	}
	
	public void HandleShowOffersFailed()
	{
	}
}
