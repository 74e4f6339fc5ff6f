/*
 * Holds the game's persistent state in one object that survives scene loads: the ball and scene
 * catalogues, the volumes, the bonus amounts, the user profile and the current match's scores and
 * mode. Awake keeps the first instance and starts the Facebook SDK. Start restores the saved
 * volumes, starts the loading spinner and calls GetUserData, which reads the saved profile and
 * then moves on to the menu scene. Other scripts read its fields directly and call SaveUserData or
 * SaveSettings to store changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using DG.Tweening;
using Facebook.Unity;

public class GameData : MonoBehaviour {

    //Singleton Object 
    public static GameData instance;

    [Header("Balls List")]
    public List<Ball> Balls;
    [Header("Scenes List")]
    public List<Scenes> ScenesList;

    [Header("Settings Variables")]
    public float Music = 1;
    public float Sounds = 1;
    public int HumanVoice = 1;

    [Header("Free Cash Bonuses")]
    public int FacebookConnectBonus = 10000;
    public int FacebookShareBonus = 1000;
    public int InviteBonusPerFriend = 50;
    public int DailyBonus = 1000;
    public int RewardedVideoBonus = 100;

    public string ShareLink;
    public string AndroidMoreGamesURL;
    public string AppStoreMoreGamesURL;

    [HideInInspector]
    public UserDataModel UserData;

    [HideInInspector]
    public bool isFBConnected;
    [HideInInspector]
    public bool FBFirstLogin;

    [HideInInspector]
    public bool UpdateGui = true;

    [HideInInspector]
    public int PlayerScore = 0;

    public Sprite PlayerPhoto;
    
    [HideInInspector]
    public int RivalScore = 0;
    public string RivalName = "Computer";
    public Sprite RivalPhoto;

    [HideInInspector]
    public int SelectedScene = 0;

    [HideInInspector]
    public GameModes GameMode = GameModes.VSCPU;

    /// <summary>
    /// Set to RewardedVideoBonus by RewardUserForWatchingVideo; nothing in this class resets it.
    /// </summary>
    [HideInInspector]
    public int videoRewarded = 0;


    private GameObject LoadingIndicator;

    void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
            FB.Init(InitCallback, OnHideUnity);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    void InitCallback()
    {
        
    }

    public void RewardUserForWatchingVideo()
    {
        videoRewarded = RewardedVideoBonus;
    }

    // Use this for initialization
    void Start () 
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        DOTween.Init(false, true);

        UserData = new UserDataModel();

        //Animate Loading Indicator
        Transform LIndicator = GameObject.Find("LoadingIndicator").transform.Find("Rays");
        // Turns the rays a full circle every 0.75 seconds with linear easing, and the loop count
        // of -1 makes it repeat without end.
        LIndicator.DOLocalRotate(new Vector3(0, 0, -360), 0.75f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1);

        //Get Saved Local UserData
        GetUserData();

        Music = PlayerPrefs.GetFloat("MusicVolume", 1f);
        Sounds = PlayerPrefs.GetFloat("SoundsVolume", 1f);
        HumanVoice = PlayerPrefs.GetInt("HumanVoice", 1);

        Debug.Log("Game Start Adds here");
    }

    void CheckFBConnection()
    {
        GetUserData();
    }

    public void FBLogin()
    {
        FB.LogInWithReadPermissions(new List<string>() { "public_profile" }, (ILoginResult result) =>
        {
            if (FB.IsLoggedIn)
            {
                isFBConnected = true;
                FBFirstLogin = true;
                CheckFBConnection();
            }
        });
    }

    void GetUserData()
    {
        //Load from saved data
        string DefaultUserData = "{\"UserName\":\"Player (You)\",\"UserFBID\":\"0\",\"UserEmail\":\"\",\"UserBall\":\"0\",\"OpenBalls\":\"0\",\"DailyRewarded\":\"01-01-2017 12:00\",\"Points\":\"0\",\"Cash\":\"20000\",\"Winings\":\"0\",\"Played\":\"1\",\"BestRecord\":\"0\"}";
        // Uses the JSON saved under userDataLocal when it exists; otherwise it parses the default
        // profile, which starts with 20000 cash.
        UserData = JsonUtility.FromJson<UserDataModel>(PlayerPrefs.GetString("userDataLocal", DefaultUserData));
        

        //Force PlayName 
        UserData.UserName = "Player (You)";
        // Overwrites whatever name and id were saved, so every load starts with the local player
        // identity.
        UserData.UserFBID = "0";

        if(GameObject.Find("LogoImage") != null)
        {
            // On the startup screen, the logo moves to y 80 over 0.75 seconds after a 0.5 second
            // delay, and the menu loads when that tween completes; without the logo, the menu
            // loads at once.
            GameObject.Find("LogoImage").transform.DOMoveY(80, 0.75f, false).SetDelay(0.5f).OnComplete(() => SceneManager.LoadScene("MenuScene"));
        }
        else
        {
            //Load Menu Scene
            SceneManager.LoadScene("MenuScene");
        }
            
        //Load Profile Image in background
        StartCoroutine(LoadUserImage(UserData.UserFBID, (Sprite sprite) =>
        {
            // Runs only when the download succeeds, so PlayerPhoto keeps its earlier sprite on
            // error.
            PlayerPhoto = sprite;
        }));
    }

    public void SaveUserData()
    {
        string _userData = JsonUtility.ToJson(UserData);

        PlayerPrefs.SetString("userDataLocal", _userData);
        // Save writes PlayerPrefs to disk now; SaveSettings does not call it, so its values are
        // written at the next Save or on a normal exit.
        PlayerPrefs.Save();
    }

    public void SaveSettings()
    {
        PlayerPrefs.SetFloat("MusicVolume", Music);
        PlayerPrefs.SetFloat("SoundsVolume", Sounds);
        PlayerPrefs.SetInt("HumanVoice", HumanVoice);
    }

    public IEnumerator LoadUserImage(string fbid, System.Action<Sprite> result)
    {
        // Requests a 100x100 square profile picture for the id from the public Graph API and
        // yields until the download finishes.
        WWW www = new WWW("https://graph.facebook.com/" + fbid + "/picture?type=square&width=100&height=100");

        yield return www;

        if (www.error == null)
        {
            Texture2D image = www.texture;
            Texture2D tex = new Texture2D(image.width, image.height, TextureFormat.DXT1, false);

            www.LoadImageIntoTexture(tex);
            // Only tex, which is held by the returned sprite, stays alive; the texture made by WWW
            // is destroyed here.
            Destroy(image);

            result(Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(.5f, .5f)));
        }
        www.Dispose();
    }

    /// <summary>
    /// Passed to FB.Init; stops game time while the SDK hides the game and restores normal speed
    /// when the game is shown again.
    /// </summary>
    void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

    //Custom Classes 

    [System.Serializable]
    public class UserDataModel
    {
        /// <summary>
        /// JsonUtility matches these field names to the keys of the saved JSON.
        /// </summary>
        public string UserName;
        public string UserFBID;
        public string UserEmail;
        public int UserBall;
        public string OpenBalls;
        public string DailyRewarded;
        public int Points;
        public int Cash;
        public int Winings;
        public int Played;
        public int BestRecord;
        
    }

    [System.Serializable]
    public class Ball
    {
        public float BallMass;
        public int CashPrice;
        public int PointsForOpen;
        public Sprite Image;
        public Texture Texture;
    }

    [System.Serializable]
    public class Scenes
    {
        public int SceneId;
        public string SceneTitle;
        public string SceneName;
        public Sprite SceneImage;
        public int SceneEntryFee;
        public int SceneCashPrize;
        public int ScenePointsPrize;
        public Texture AlleyTexture;
    }

    [HideInInspector]
    public enum GameModes {
        VSCPU, SINGLE
    };

}//GameData Class
