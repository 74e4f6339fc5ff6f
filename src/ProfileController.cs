/*
 * Fills a sliding profile panel from GameData.instance with a stacked stats block, the user name
 * and photo, and either the rank text or the FBConnect button, depending on isFBConnected. The
 * stats block ends with the win rate, Winings over Played as a percent: 3 wins in 4 games shows
 * 75%, and 0 games played shows 0 without dividing. Start parks the panel one screen width to the
 * right and tweens it in. Back and Escape both tween it out, raise GameData.UpdateGui so
 * MenuManager refreshes its totals, and destroy the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class ProfileController : MonoBehaviour
{
    //Show profile datas

    public Text ProfileStats;
    public Text UserName;
    public Text UserRank;
    public Button FBConnect;
    public Image UserPhoto;

    private GameData GameData;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) 
        {
            AudioManager.instance.PlaySoundEffect(AudioManager.SoundEffects.Dialog);
            // Destroy runs in OnComplete so the 0.30 second slide finishes before the panel
            // disappears.
            GetComponent<RectTransform>().DOAnchorPosX(Screen.width, 0.30f).OnComplete(() =>{ GameData.UpdateGui = true;  Destroy(gameObject); });
        }
    }

    void Start()
    {
        GameData = GameData.instance;
        DOTween.Init(false, true);

        UserPhoto.sprite = GameData.PlayerPhoto;

        //Hide menu
        this.GetComponent<RectTransform>().localPosition = new Vector3(Screen.width, 0);

        //Set texts
        ProfileStats.text = GameData.UserData.Points + "\r\n\r\n"+ GameData.UserData.Cash + "\r\n\r\n" + GameData.UserData.Winings +"\r\n\r\n" +GameData.UserData.Played + "\r\n\r\n" + 
            (GameData.UserData.Played > 0 ? ((float)GameData.UserData.Winings / GameData.UserData.Played * 100.00f).ToString("0.##") : "0")+"%" + "\r\n\r\n"+ GameData.UserData.BestRecord;
        UserName.text = GameData.UserData.UserName;
        UserPhoto.sprite = GameData.PlayerPhoto;

        if (GameData.isFBConnected)
        {
            FBConnect.gameObject.SetActive(false);
            UserRank.gameObject.SetActive(true);
        }
        else
        {
            FBConnect.gameObject.SetActive(true);
            UserRank.gameObject.SetActive(false);

            // Logging in reloads PreloaderScene, so the panel goes away with the scene instead of
            // through the slide-out tween.
            FBConnect.onClick.AddListener(() =>
            {
                GameData.FBLogin();
                SceneManager.LoadScene("PreloaderScene");
            });
        }
         

        //ADD button
        transform.Find("Back").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlaySoundEffect(AudioManager.SoundEffects.Dialog);
            GetComponent<RectTransform>().DOAnchorPosX(Screen.width, 0.30f).OnComplete(() => { GameData.UpdateGui = true; Destroy(gameObject); });
        });

        //Slide in menu
        GetComponent<RectTransform>().DOAnchorPosX(0, 0.15f);
    }
}
