/*
 * Keeps one persistent object that drives rewarded video ads through the AndroidAdMobController
 * singleton and turns a finished video into a move to the game scene. Start loads the first video,
 * and OnRewardedVideoLoaded sets hasRewardedVideo. ShowVideo reads that flag to either show the ad
 * or retry the load behind an error menu. After a reward, OnRewarded queues the next load and
 * hands off to the loading scene through the "sceneToLoad" pref. The load-complete handler
 * unsubscribes itself, so each load call is paired with a fresh subscription.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class AdMediationManager : MonoBehaviour
{
	public OverlayController overlayController;
	/// <summary>
	/// Only OnRewardedVideoLoaded sets this, and ShowVideo clears it just before showing, so one
	/// loaded video is shown at most once.
	/// </summary>
	private bool hasRewardedVideo;

	#region Singleton
    public static AdMediationManager Instance { get; private set; }

    /// <summary>
    /// A second copy destroys itself. The first copy also goes away when the "isUnlocked" pref is
    /// true, and OnDestroy then clears Instance.
    /// </summary>
    private void Awake()
    {
    	if (Instance != null && Instance != this)                 
    	{
            Destroy(gameObject);                            
            return;
    	}
       
        Instance = this;  
        if(ObscuredPrefs.GetBool("isUnlocked"))
        	Destroy(gameObject);  		
        else
        	DontDestroyOnLoad(gameObject);

    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }
	#endregion

	void Start () 
	{	    
		SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.Init ("YOUR_ADMOB_AD_UNIT_ID");
 		SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.SetRewardedVideoAdUnitID("YOUR_ADMOB_AD_UNIT_ID");		
		SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnRewardedVideoLoaded += OnRewardedVideoLoaded;
 		SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.LoadRewardedVideo();	
		SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnRewardedVideoAdFailedToLoad += OnRewardedVideoAdFailedToLoad;
	}	

	void OnRewardedVideoLoaded()
    {		
 		Debug.Log("Has loaded Video");
 		SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnRewardedVideoLoaded -= OnRewardedVideoLoaded;		
 		hasRewardedVideo = true;
    }
    
    /// <summary>
    /// Re-arms loading for the next ad before it records the reward and schedules the scene change.
    /// </summary>
    void OnRewarded(string resultText, int resultInt)
    {
    	SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnRewarded -= OnRewarded;
    	Debug.Log("Rewared: " + resultText + ", " + resultInt);
    	SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnRewardedVideoLoaded += OnRewardedVideoLoaded;
 		SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.LoadRewardedVideo();					
 		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Ads:RewardVideo:Completed");
 		// Writes 3 to "AdCounter" and saves at once, so the value is stored before the scene
 		// switch.
 		ObscuredPrefs.SetInt("AdCounter", 3);
	    ObscuredPrefs.Save();
 		StartCoroutine(CoChangeScene());
    }  
    
    void OnRewardedVideoAdClosed()
    {    	
    	SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnRewardedVideoAdClosed -= OnRewardedVideoAdClosed;
    	Debug.Log ("Rewared Video Closed");
    }

    void OnRewardedVideoAdFailedToLoad(int errorCode) 
    {
		Debug.Log ("Rewared Failed to load with error code: " + errorCode);
    } 
	
	/// <summary>
	/// UI buttons are disabled first; UnlockMenuController's close path turns them back on.
	/// </summary>
	public void ShowVideo()
	{
		UIUtility.ToggleButtons(false);

		if(hasRewardedVideo)
		{
			// Removing the handler before adding it keeps OnRewarded attached once, even after
			// repeated calls.
			SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnRewarded -= OnRewarded;
			SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnRewarded += OnRewarded;
			SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnRewardedVideoAdClosed += OnRewardedVideoAdClosed;
			hasRewardedVideo = false;
			SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.ShowRewardedVideo();	
		}
		else
		{
			// With no video ready, this starts a new load and instantiates MainController's error
			// menu prefab 1500 units up.
			SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnRewardedVideoLoaded += OnRewardedVideoLoaded;		
			SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.LoadRewardedVideo();
			//Get MainController
			MainController mc = GameObject.Find("MainController").GetComponent<MainController>();
            GameObject obj = (GameObject)Instantiate(mc.videoAdErrorMenuPrefab);
            obj.transform.localPosition = new Vector3(0,1500,0);			
		}
	}

	 /// <summary>
	 /// LoadController reads "sceneToLoad" once "LoadScene" opens.
	 /// </summary>
	 IEnumerator CoChangeScene()
	{
		yield return new WaitForSeconds(0.1f);	
		ObscuredPrefs.SetString("sceneToLoad", "GameScene");		
		LoadManager.Instance.LoadScene("LoadScene", 250);
	}

	public enum InterstitialType
	{
		game,
		start
	}
}
