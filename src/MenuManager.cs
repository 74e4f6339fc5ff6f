/*
 * Drives the main menu. Start applies the chosen ball texture and slides the panels in, then
 * refreshes the cash and points labels and may open the Facebook collect dialog. Dialogs are
 * spawned under MainCanvas and turn off ObjectCamera. The menu is redrawn whenever
 * GameData.UpdateGui is set, a flag that FixedUpdate polls and UpdateGui clears. The buttons
 * switch among the unlocked balls, or set GameMode and SelectedScene before loading a scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using DG.Tweening;

public class MenuManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other objects can reach the current menu by the time their Start runs; each
    /// new menu overwrites it.
    /// </summary>
    public static MenuManager instance;

    private GameData GameData;

    public RectTransform MainCanvas;
    public Camera ObjectCamera;

    [Header("UI Text")]
    public Text PointsText;
    public Text CashText;

    [Header("UI Panels")]
    public RectTransform TopPanel;
    public RectTransform BottomPanel;
    public RectTransform MainMenu;
    public RectTransform ChangeBallPanel;


    [Header("Menu Buttons")]
    public RectTransform FreeCashButton;
    public RectTransform MoreGamesButton;
    public Button FBConnectButton;

    [Header("Dialogs")]
    public GameObject ShopDialog;
    public GameObject SettingsDialog;
    public GameObject FreeCashDialog;
    public GameObject ProfileDialog;
    public GameObject FBInfoDialog;
    public GameObject CollectDialog;

    [Header("Other Elemens")]
    public GameObject GuiBall;

    /// <summary>
    /// Cached from AudioManager.instance in Start and used for every click sound.
    /// </summary>
    AudioManager Audio;

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        GameData = GameData.instance;
        Audio = AudioManager.instance;

        Audio.PlayMusic(AudioManager.AmbientMusic.MenuMusic);
        GuiBall.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", GameData.Balls[GameData.UserData.UserBall].Texture);

        TopPanel.DOAnchorPosY(0, 0.3F);
        BottomPanel.DOAnchorPosY(0, 0.3F);
        // UpdateGui and the collect dialog wait until the main menu has finished sliding in.
        MainMenu.DOAnchorPosX(0, 0.3F).OnComplete(() => {
            UpdateGui();

            if (GameData.FBFirstLogin)
            {
                ShowCollectDialog();
            }
        });
        
        // The rays turn a further -360 degrees every 5 s, and a loop count of -1 repeats this
        // forever.
        FreeCashButton.Find("Rays").transform.DOLocalRotate(new Vector3(0, 0, -360), 5f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1);
        // After a 3 s delay the icon scales to one and back, repeating forever.
        FreeCashButton.Find("MoneyIcon").DOScale(Vector3.one, 0.25F).SetDelay(3).SetEase(Ease.Linear)
            .SetLoops(-1, LoopType.Yoyo);

        BottomPanel.Find("MoreGamesButton").GetComponent<Button>().onClick.AddListener(() => { Application.OpenURL(GameData.AndroidMoreGamesURL); });
    }

    void FixedUpdate()
    {
        // Checked every physics step. UpdateGui clears the flag, so each request redraws once.
        if (GameData.UpdateGui) { UpdateGui(); }
    }

    private void UpdateGui()
    {
        // The #,## format renders 0 as an empty string, so zero and negative values are shown as
        // 0.
        PointsText.text = GameData.UserData.Points > 0 ? GameData.UserData.Points.ToString("#,##") : "0";
        CashText.text = GameData.UserData.Cash > 0 ? GameData.UserData.Cash.ToString("#,##") : "0";

        GuiBall.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", GameData.Balls[GameData.UserData.UserBall].Texture);
        // Turns the camera back on after a dialog turned it off.
        ObjectCamera.gameObject.SetActive(true);

        GameData.UpdateGui = false;

        // OpenBalls is a comma-separated list of ball indices. The switcher is shown once two or
        // more are unlocked and is not hidden here.
        if (GameData.UserData.OpenBalls.Split(',').Length > 1) { ChangeBallPanel.gameObject.SetActive(true); }
    }

    public void ChangeBall(bool next)
    {
        string[] OpenBalls = GameData.UserData.OpenBalls.Split(',');
        // IndexOf returns -1 if the current ball is not in the list, which sends next to the first
        // entry and previous to the last.
        int Index = System.Array.IndexOf(OpenBalls, GameData.UserData.UserBall.ToString());

        // Both directions wrap: with OpenBalls 0,2,5 and ball 5, next gives 0; with ball 0,
        // previous gives 5.
        if (next)
        {
            if (Index < OpenBalls.Length - 1) { Index++; } else { Index = 0; }
        }
        else
        {
            if (Index > 0) { Index--; } else { Index = OpenBalls.Length - 1; }
        }

        GameData.UserData.UserBall = int.Parse(OpenBalls[Index]);
        GameData.SaveUserData();
        GuiBall.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", GameData.Balls[GameData.UserData.UserBall].Texture);

        Audio.PlaySoundEffect(AudioManager.SoundEffects.Click);
    }

    public void ShowSettings()
    {
        Instantiate(SettingsDialog, MainCanvas, false);
        // ObjectCamera stays off while the dialog is open. UpdateGui turns it on again once
        // GameData.UpdateGui is set, as FreeCashController does when it closes.
        ObjectCamera.gameObject.SetActive(false);
        Audio.PlaySoundEffect(AudioManager.SoundEffects.Click);
    }

    public void ShowProfile()
    {
        Audio.PlaySoundEffect(AudioManager.SoundEffects.Click);
        Instantiate(ProfileDialog, MainCanvas, false);
        ObjectCamera.gameObject.SetActive(false);
    }

    public void ShowFreeCashPanel()
    {
        Audio.PlaySoundEffect(AudioManager.SoundEffects.Click);
        Instantiate(FreeCashDialog, MainCanvas, false);
        ObjectCamera.gameObject.SetActive(false);
        Debug.Log(" show Free Cash Panel Add ");
    }

    public void ShowShop()
    {
        Audio.PlaySoundEffect(AudioManager.SoundEffects.Click);
        Instantiate(ShopDialog, MainCanvas, false);
        ObjectCamera.gameObject.SetActive(false);
    }

    public void StartOneToOne()
    {
        Audio.PlaySoundEffect(AudioManager.SoundEffects.Click);
        GameData.GameMode = GameData.GameModes.VSCPU;
        SceneManager.LoadScene("RoomSelectorScene");
    }

    public void StartPractice()
    {
        Audio.PlaySoundEffect(AudioManager.SoundEffects.Click);
        Debug.Log(" show Practice  Button Add here ");
        GameData.GameMode = GameData.GameModes.SINGLE;
        // Practice always uses the first scene in ScenesList.
        GameData.SelectedScene = 0;
        SceneManager.LoadScene(GameData.ScenesList[0].SceneName);
    }

    public void ShowCollectDialog()
    {
        ObjectCamera.gameObject.SetActive(false);

        // Parents the dialog to the object named Canvas, found at run time, not to MainCanvas.
        GameObject ConnectPanel = Instantiate(CollectDialog, GameObject.Find("Canvas").transform, false);

        Transform CollectPanel = ConnectPanel.transform.Find("CollectPanel");
        Transform CollectButton = CollectPanel.Find("CollectButton");

        CollectButton.Find("Text").GetComponent<Text>().text = GameData.FacebookConnectBonus.ToString("#,##");

        CollectPanel.transform.DOScale(Vector3.one, 0.2F).SetEase(Ease.OutBack).SetDelay(0.5F);

        // The click listener is added only after the scale-in tween completes, so taps during the
        // 0.5 s delay and the 0.2 s growth do nothing.
        CollectButton.parent.transform.DOScale(Vector3.one, 0.2F).SetDelay(0.5F).OnComplete(() =>
        {
            CollectButton.Find("Rays").transform.DOLocalRotate(new Vector3(0, 0, -360), 5f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1);

            CollectButton.GetComponent<Button>().onClick.AddListener(() =>
            {
                // The button is turned off so the bonus is paid once. FBFirstLogin is cleared here
                // but saved only when the hide tween completes.
                CollectButton.GetComponent<Button>().interactable = false;
                GameData.UserData.Cash += GameData.FacebookConnectBonus;
                CollectButton.parent.transform.Find("CashEffect").GetComponent<ParticleSystem>().Play();
                AudioManager.instance.PlaySoundEffect(AudioManager.SoundEffects.Money);
                GameData.FBFirstLogin = false;

                // After 1.1 s the panel shrinks away, and the save, the GUI refresh and the camera
                // restore all wait for that tween.
                CollectButton.parent.transform.DOScale(Vector3.zero, 0.2F).SetDelay(1.1F).OnComplete(() =>
                {
                    GameData.UpdateGui = true;
                    GameData.SaveUserData();

                    // Deactivates the spawned dialog root, two levels above the button, rather
                    // than destroying it.
                    CollectButton.parent.parent.gameObject.SetActive(false);
                    ObjectCamera.gameObject.SetActive(true);
                });
            });
        }).SetEase(Ease.OutBack);
    }
}
