/*
 * Runs the free-cash dialog. Start fills the reward labels, wires each Collect button, checks the
 * daily cooldown and loads the stored video count, then slides the panel in. Facebook invite and
 * share pay only inside their SDK callbacks, and the daily bonus pays at once. The video bonus
 * pays later through Update, which credits whatever amount lands in GameData.videoRewarded. Reward
 * videos are limited by a count and a timestamp kept in PlayerPrefs under videoCount and
 * videoTime, and closing by Back or Escape slides the panel out, sets GameData.UpdateGui and
 * destroys the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using System;
using System.Globalization;
using System.Linq;
using Facebook.Unity;

/// <summary>
/// Free-cash dialog: slides in from the right, shows the bonus amounts, and pays out the daily,
/// connect, share, invite and reward-video bonuses, with reward videos capped per 24 hours.
/// </summary>
public class FreeCashController : MonoBehaviour
{
    private GameData GameData;

    [Header("Reward Items")]
    public RectTransform DailyBonus;
    public RectTransform WatchVideo;
    public RectTransform ConnectFB;
    public RectTransform ShareFB;
    public RectTransform InviteFB;
    
    public GameObject MoneyEffect;

    /// <summary>
    /// Hours since the daily bonus was last collected, at minute precision, as computed by
    /// CheckDailyTimer.
    /// </summary>
    private double DailyTimeDifference;
    /// <summary>
    /// Videos allowed per window. The count starts at 1 and is compared with a strict greater-than,
    /// so ten videos are allowed before checkToShowAds refuses.
    /// </summary>
    private int maxAds = 10;
    /// <summary>
    /// Mirrors PlayerPrefs videoCount. It starts at 1, not 0, and is reloaded from PlayerPrefs at
    /// the end of Start.
    /// </summary>
    private int adsWatchedCount = 1;

    // Use this for initialization
    void Start()
    {
        GameData = GameData.instance;

        // Places the panel one screen width to the right, off screen, so the delayed tween at the
        // end of Start can slide it to 0.
        transform.GetComponent<RectTransform>().localPosition = new Vector3(Screen.width, 0);

        // The #,## format groups thousands, so 1500 shows as 1,500, and a zero amount renders as
        // an empty string.
        DailyBonus.Find("ItemIcon").Find("Reward").GetComponent<Text>().text = GameData.DailyBonus.ToString("#,##");
        WatchVideo.Find("ItemIcon").Find("Reward").GetComponent<Text>().text = GameData.RewardedVideoBonus.ToString("#,##");
        ConnectFB.Find("ItemIcon").Find("Reward").GetComponent<Text>().text = GameData.FacebookConnectBonus.ToString("#,##");
        ShareFB.Find("ItemIcon").Find("Reward").GetComponent<Text>().text = GameData.FacebookShareBonus.ToString("#,##");
        // The x1 is copied literally after the number, so 500 shows as 500x1.
        InviteFB.Find("ItemIcon").Find("Reward").GetComponent<Text>().text = GameData.InviteBonusPerFriend.ToString("#,##x1");

        ConnectFB.Find("Collect").GetComponent<Button>().onClick.AddListener(() => { CollectConnectBonus(); });

        DailyBonus.Find("Collect").GetComponent<Button>().onClick.AddListener(() => { CollectDailyBonus(); });
        WatchVideo.Find("Collect").GetComponent<Button>().onClick.AddListener(() => { CollectVideoBonus(); });
        ShareFB.Find("Collect").GetComponent<Button>().onClick.AddListener(() => { CollectShareBonus(); });
        InviteFB.Find("Collect").GetComponent<Button>().onClick.AddListener(() => { InviteAFriendBonus(); });

        // The connect item is shown only while the player is not connected to Facebook.
        ConnectFB.gameObject.SetActive(!GameData.isFBConnected);
        WatchVideo.gameObject.SetActive(true);

        // This runs before the slide-in and before the video count is read, and it needs
        // GameData.UserData.DailyRewarded in the dd-MM-yyyy HH:mm format.
        CheckDailyTimer();

        transform.Find("Back").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlaySoundEffect(AudioManager.SoundEffects.Dialog);
            // Slides out over 0.3 s. UpdateGui is set before the destroy so
            // MenuManager.FixedUpdate redraws the cash and turns its camera back on.
            GetComponent<RectTransform>().DOAnchorPosX(Screen.width, 0.3F).OnComplete(() =>
            {
                GameData.UpdateGui = true;
                Destroy(gameObject);
            });
        });

        GetComponent<RectTransform>().DOAnchorPosX(0, 0.15F).SetDelay(0.2F);

        //get reward video count when the scene is loaded 
        getVideoWatchedCount();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            AudioManager.instance.PlaySoundEffect(AudioManager.SoundEffects.Dialog);
            GetComponent<RectTransform>().DOAnchorPosX(Screen.width, 0.3F).OnComplete(() =>
            {
                GameData.UpdateGui = true;
                Destroy(gameObject);
            });
        }

        // Polled every frame: an amount put in GameData.videoRewarded is added to cash and saved,
        // then zeroed so it is paid only once.
        if (GameData.videoRewarded > 0)
        {
            MoneyEffect.GetComponent<ParticleSystem>().Play();
            GameData.UserData.Cash += GameData.videoRewarded;
            GameData.SaveUserData();
            GameData.videoRewarded = 0;
        }
    }

    public void InviteAFriendBonus()
    {
        FB.AppRequest("Come and bowl with me!", callback: (IAppRequestResult result) =>
        {
            if (result.Cancelled || !String.IsNullOrEmpty(result.Error)) return;
            // Pays per recipient, so 500 per friend with 3 friends chosen adds 1,500. A cancelled
            // or failed request returns above and pays nothing.
            GameData.UserData.Cash += GameData.InviteBonusPerFriend * result.To.Count();
            InviteFB.Find("Collect").GetComponent<Button>().interactable = false;
            MoneyEffect.GetComponent<ParticleSystem>().Play();
            AudioManager.instance.PlaySoundEffect(AudioManager.SoundEffects.Money);

            GameData.SaveUserData();
        });
    }

    /// <summary>
    /// Stores local time truncated to minutes, in the same format CheckDailyTimer parses, then pays
    /// and disables the button. The countdown label is drawn only when the dialog opens next.
    /// </summary>
    public void CollectDailyBonus()
    {
        GameData.UserData.DailyRewarded = DateTime.Now.ToString("dd-MM-yyyy HH:mm");
        GameData.UserData.Cash += GameData.DailyBonus;

        DailyBonus.Find("Collect").GetComponent<Button>().interactable = false;
        MoneyEffect.GetComponent<ParticleSystem>().Play();
        AudioManager.instance.PlaySoundEffect(AudioManager.SoundEffects.Money);

        GameData.SaveUserData();
    }

    public void CollectVideoBonus()
    {
        Debug.Log("Game Reward Video method");
        if (checkToShowAds())
        {
            // The item is hidden and the count and time are stored before showVideoAd is called,
            // so each attempt counts against the limit whether or not the video pays.
            WatchVideo.gameObject.SetActive(false);
            Debug.Log("Check  Reward Video Available status here");
            Debug.Log("Game Show Reward Video here");
            
            adsWatchedCount++;
            setVideoWatchedCount();
            setVideoWatching();
            AdsManager.AdInstance.showVideoAd();
        }
        else
        {
            Debug.Log("Max Ads crossed");
        }
    }

    /// <summary>
    /// Compares now with the time of the most recent video, because setVideoWatching overwrites
    /// videoTime each time. Example: with a count of 11 and the last video 3 hours ago it returns
    /// false, and after more than 86400 s it resets the count to 1 and returns true. A span of 0 or
    /// exactly 86400 neither blocks nor resets, and without the key every call is allowed.
    /// </summary>
    private bool checkToShowAds()
    {
        if (PlayerPrefs.HasKey("videoTime"))
        {
            int startingTime = PlayerPrefs.GetInt("videoTime");
            int currentTime = CurrentTime();
            int timeSpan = currentTime - startingTime;
            int timeToCheck = 86400; // 86400 -> 24 hours

            if (timeSpan > 0 && timeSpan < timeToCheck && adsWatchedCount > maxAds)
            {
                //Max Ads crossed
                return false;
            }
            else if (timeSpan > timeToCheck)
            {
                resetCountAndTime();
            }
        }
        return true;
    }

    /// <summary>
    /// videoTime is set to 0, and CollectVideoBonus stores the current time right after this when
    /// it shows the ad.
    /// </summary>
    private void resetCountAndTime()
    {
        adsWatchedCount = 1;
        PlayerPrefs.SetInt("videoTime", 0);
        PlayerPrefs.SetInt("videoCount", adsWatchedCount);
    }

    private void setVideoWatching()
    {
        PlayerPrefs.SetInt("videoTime", CurrentTime());
    }

    public static int CurrentTime()
    {
        //number of seconds since 1/1/1970
        DateTime epochStart = new DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        // Whole seconds since the Unix epoch in UTC, cast to int.
        int currentEpochTime = (int)(DateTime.UtcNow - epochStart).TotalSeconds;
        return currentEpochTime;
    }

    //getting current video watched count
    private void getVideoWatchedCount()
    {
        // On first run the key is seeded with the starting count of 1, so the read below and later
        // runs find a stored value.
        if (!PlayerPrefs.HasKey("videoCount"))
        {
            PlayerPrefs.SetInt("videoCount", adsWatchedCount);
        }
        adsWatchedCount = PlayerPrefs.GetInt("videoCount", adsWatchedCount);
    }

    //save video watched count
    private void setVideoWatchedCount()
    {
        PlayerPrefs.SetInt("videoCount", adsWatchedCount);
    }

    /// <summary>
    /// Adds no cash itself: it logs in and reloads PreloaderScene. MenuManager pays
    /// FacebookConnectBonus through its collect dialog when GameData.FBFirstLogin is set.
    /// </summary>
    public void CollectConnectBonus()
    {
        GameData.FBLogin();
        SceneManager.LoadScene("PreloaderScene");
    }

    public void CollectShareBonus()
    {
        // GameData.ShareLink must be an absolute URI, or the Uri constructor throws before sharing
        // starts.
        FB.ShareLink(new Uri(GameData.ShareLink), callback: (IShareResult result) =>
        {
            if (result.Cancelled || !String.IsNullOrEmpty(result.Error)) return;
            GameData.UserData.Cash += GameData.FacebookShareBonus;
            ShareFB.Find("Collect").GetComponent<Button>().interactable = false;
            MoneyEffect.GetComponent<ParticleSystem>().Play();
            AudioManager.instance.PlaySoundEffect(AudioManager.SoundEffects.Money);

            GameData.SaveUserData();
        });
    }

    private void CheckDailyTimer()
    {
        // Formatting now and parsing it back drops the seconds, so both times are compared at
        // minute precision.
        string currentTime = DateTime.Now.ToString("dd-MM-yyyy HH:mm");
        string dailyBonusTime = GameData.UserData.DailyRewarded;

        // ParseExact throws if DailyRewarded is null or not in this format, so a value must be
        // stored before the dialog opens. Example: collected at 09:00 and now 21:30 on the same
        // day gives 12.5.
        DailyTimeDifference = DateTime.ParseExact(currentTime, "dd-MM-yyyy HH:mm", CultureInfo.InvariantCulture)
        .Subtract(DateTime.ParseExact(dailyBonusTime, "dd-MM-yyyy HH:mm", CultureInfo.InvariantCulture))
        .TotalHours;

        if (DailyTimeDifference < 24)
        {
            // Example: collected 20.5 hours ago gives 3.5 hours left, shown as "3h 30 min.". With
            // less than 1 hour left, only minutes are shown.
            TimeSpan ts = TimeSpan.FromHours(24 - DailyTimeDifference);
            DailyBonus.Find("Collect").GetComponent<Button>().interactable = false;
            DailyBonus.Find("Collect").Find("Text").GetComponent<Text>().color = Color.gray;
            DailyBonus.Find("Collect").Find("Text").GetComponent<Text>().text =
                String.Format(ts.TotalHours >= 1 ? "{0}h {1} min." : "{1} min.", (int)ts.TotalHours, ts.Minutes);
        }
        else
        {
            // At 24 hours or more the button is enabled, and its label keeps the prefab text.
            DailyBonus.Find("Collect").GetComponent<Button>().interactable = true;
        }
    }
}
