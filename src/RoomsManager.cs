/*
 * Runs the rooms screen: it fades out a black overlay, shows the player's points and cash, and
 * wires Back to MenuScene. Two more buttons spawn the free-cash and shop dialogs under Canvas. It
 * publishes itself in the static instance so room cards can call ShakeFreeCashButton. Each physics
 * step polls GameData.UpdateGui, which closing panels set, to refresh the totals once and clear
 * the flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class RoomsManager : MonoBehaviour
{
    public static RoomsManager instance;
    private GameData GameData;

    [Header("Prefabs")]
    public RectTransform Canvas;
    public GameObject ShopPrefab;
    public GameObject FreeCashPrefab;

    [Header("GUI Elements")]
    public Text PointsText;
    public Text CashText;
    public Button Back, FreeCash, Balls;

    void Start()
    {
        GameData = GameData.instance;
        instance = this;

        //Fade in black color
        Canvas.transform.Find("BlackEffect").GetComponent<Image>().DOColor(new Color(0, 0, 0, 0), 0.50f).SetEase(Ease.Linear);

        //Set Texts
        PointsText.text = GameData.UserData.Points > 0 ? GameData.UserData.Points.ToString("#,##") : "0";
        // The "#,##" format renders zero as an empty string, hence the explicit "0".
        CashText.text = GameData.UserData.Cash > 0 ? GameData.UserData.Cash.ToString("#,##") : "0";

        //Add Listeners

        Back.onClick.AddListener(() =>
        {
            AudioManager.instance.PlaySoundEffect(AudioManager.SoundEffects.Click);
            SceneManager.LoadScene("MenuScene");
        });

        FreeCash.onClick.AddListener(() =>
        {
            AudioManager.instance.PlaySoundEffect(AudioManager.SoundEffects.Click);
            Instantiate(FreeCashPrefab, Canvas, false);
        });

        Balls.onClick.AddListener(() =>
        {
            AudioManager.instance.PlaySoundEffect(AudioManager.SoundEffects.Click);
            Instantiate(ShopPrefab, Canvas, false);
        });
    }

    public void ShakeFreeCashButton()
    {
        // GetComponentInParent checks the object itself first, so this scales the button's own
        // Transform, and six yoyo loops leave it at its original scale.
        FreeCash.GetComponentInParent<Transform>().localScale = Vector3.one;
        FreeCash.GetComponentInParent<Transform>().DOScale(1.075f, 0.075f).SetLoops(6, LoopType.Yoyo);
    }

    private void FixedUpdate()
    {
        if (GameData.UpdateGui)
            UpdateGui();
    }

    private void UpdateGui()
    {   //Update Texts
        PointsText.text = GameData.UserData.Points > 0 ? GameData.UserData.Points.ToString("#,##") : "0";
        CashText.text = GameData.UserData.Cash > 0 ? GameData.UserData.Cash.ToString("#,##") : "0";

        GameData.UpdateGui = false;
    }
}
