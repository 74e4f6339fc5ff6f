/*
 * Wraps the StartApp ad SDK in one object that persists across scene loads, and any later copy
 * destroys itself in Awake. Start initialises the SDK and preloads a full-page ad; when VideoAds
 * is set, it also preloads a rewarded video and registers a listener for it. OnGUI shows a splash
 * ad once per run. Callers reach showAd, showVideoAd and the banner methods through AdInstance,
 * and each is gated by its inspector flag. A completed video calls back into rewardforVideoAd,
 * which grants the bonus through GameData and brings the banner back.
 */
using UnityEngine;

public class AdsManager : MonoBehaviour {

    public static AdsManager AdInstance;

    public bool interstitialAds = true;
    public bool BannedAds = false;
    public bool showSplashAd = true;
    public bool VideoAds = false;

    public StartApp.StartAppWrapper.BannerPosition BannerPosition;

    /// <summary>
    /// Counts the interstitials this instance has shown; once it reaches maxAds, showAd does
    /// nothing. With maxAds at 5, the sixth call and later ones are ignored.
    /// </summary>
    private int showInterstitialCount = 0;
    public int maxAds = 5;
    private int lastAddWatchedTime = 0;

    /// <summary>
    /// Static, so the splash appears at most once per run of the app even across scene loads; OnGUI
    /// clears it before showing the splash.
    /// </summary>
    private static bool canShowSplash = true;
    StartApp.StartAppWrapper.VideoListener videoListener;

    void Awake()
    {
        if (AdInstance == null)
        {
            AdInstance = this;

            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void OnGUI()
    {
        if (showSplashAd && canShowSplash)
        {
            Debug.Log("show splash");

            canShowSplash = false;

            StartApp.StartAppWrapper.showSplash();
        }
    }

    void Start()
    {
        StartApp.StartAppWrapper.init();

        if (interstitialAds)
        {
            StartApp.StartAppWrapper.loadAd(StartApp.StartAppWrapper.AdMode.FULLPAGE);
        }

        if (VideoAds)
        {
            videoListener = new VideoListenerImplementation();
            StartApp.StartAppWrapper.setVideoListener(videoListener);
            StartApp.StartAppWrapper.loadAd(StartApp.StartAppWrapper.AdMode.REWARDED_VIDEO);
        }
    }

    public void showBanner()
    {
        if (BannedAds)
        {
            Debug.Log("show Banner");

            StartApp.StartAppWrapper.addBanner(StartApp.StartAppWrapper.BannerType.AUTOMATIC, BannerPosition);
        }
    }

    public void removeBanner()
    {
        if (BannedAds)
        {
            StartApp.StartAppWrapper.removeBanner();
        }
    }

    public void showAd()
    {
        if (interstitialAds && showInterstitialCount < maxAds)
        {
            showInterstitialCount = showInterstitialCount + 1;

            StartApp.StartAppWrapper.showAd();

            // Loads the next full-page ad right after showing one, so a later showAd call has an
            // ad ready.
            StartApp.StartAppWrapper.loadAd(StartApp.StartAppWrapper.AdMode.FULLPAGE);
        }
    }

    public void showVideoAd()
    {
        if (VideoAds)
        {
            StartApp.StartAppWrapper.showAd();

            StartApp.StartAppWrapper.loadAd(StartApp.StartAppWrapper.AdMode.REWARDED_VIDEO);
        }
    }

    public void rewardforVideoAd()
    {
        GameData.instance.RewardUserForWatchingVideo();
        showBanner();
    }

    //For RewardVideo Listener

    public class VideoListenerImplementation : StartApp.StartAppWrapper.VideoListener
    {
        public void onVideoCompleted()
        {
            Debug.Log("Rewarded Video Completed");

            AdsManager.AdInstance.rewardforVideoAd();

        }
    }
}
