/*
 * Shows the result of a finished match. Start reads scores, names, photos and the selected scene
 * from GameData, settles the player's cash, points and record in VSCPU mode, then animates the
 * panels in. The winner label's shake ends in a money effect that starts AnimatePrizeText, which
 * counts the shown prize down, swaps in the buttons and shows a video ad. GoToMenu and PlayAgain
 * clear both scores before loading the next scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;


public class GameOverController : MonoBehaviour
{
    public RectTransform Canvas;
    public Image SceneImage;
    public Image UserPhoto;
    public Image RivalPhoto;
    public Text Awards;
    public Text PlayerName;
    public Text RivalName;
    public Text PlayerScore;
    public Text RivalScore;
    public Text WinnerText;

    private GameData GameData;

    // Use this for initialization
    void Start()
    {
        GameData = GameData.instance;

        // Frees assets that nothing references any more after the previous scene.
        Resources.UnloadUnusedAssets();

        // Fades the black overlay's alpha to 0 over one second.
        Canvas.Find("BlackEffect").GetComponent<Image>().DOColor(new Color(0, 0, 0, 0), 1).SetEase(Ease.Linear);

        AudioManager.instance.PlayMusic(AudioManager.AmbientMusic.MenuMusic);

        SceneImage.sprite = GameData.ScenesList[GameData.SelectedScene].SceneImage;
        SceneImage.transform.GetChild(0).GetComponent<Text>().text = GameData.ScenesList[GameData.SelectedScene].SceneTitle;

        RivalPhoto.sprite = GameData.RivalPhoto;
        UserPhoto.sprite = GameData.PlayerPhoto;

        PlayerName.text = GameData.UserData.UserName;
        RivalName.text = GameData.RivalName;

        PlayerScore.text = GameData.PlayerScore.ToString();
        RivalScore.text = GameData.RivalScore.ToString();

        // Only VSCPU matches change saved stats; other modes show the result without paying or
        // charging.
        if (GameData.GameMode == GameData.GameModes.VSCPU)
        {
            // The strict greater-than means a tie is settled as a loss: the entry fee is taken and
            // Winings is left unchanged.
            if (GameData.PlayerScore > GameData.RivalScore)
            {
                GameData.UserData.Cash += GameData.ScenesList[GameData.SelectedScene].SceneCashPrize;
                GameData.UserData.Points += GameData.ScenesList[GameData.SelectedScene].ScenePointsPrize;
                GameData.UserData.Winings += 1;
                GameData.UserData.Played += 1;

                // The best record is raised on a win and on a loss alike.
                if (GameData.PlayerScore > GameData.UserData.BestRecord)
                {
                    GameData.UserData.BestRecord = GameData.PlayerScore;
                }

                GameData.SaveUserData();
            }
            else
            {
                GameData.UserData.Cash -= GameData.ScenesList[GameData.SelectedScene].SceneEntryFee;
                GameData.UserData.Played += 1;

                if (GameData.PlayerScore > GameData.UserData.BestRecord)
                {
                    GameData.UserData.BestRecord = GameData.PlayerScore;
                }

                GameData.SaveUserData();
            }
        }

        

        if (GameData.GameMode == GameData.GameModes.VSCPU)
        {
            // The full prize amounts are shown first, whether the player won or lost, and
            // AnimatePrizeText then counts them down.
            Awards.text = GameData.ScenesList[GameData.SelectedScene].SceneCashPrize.ToString() + "\n\r" + GameData.ScenesList[GameData.SelectedScene].ScenePointsPrize.ToString();
        } else
        {
            Awards.text = GameData.ScenesList[GameData.SelectedScene].SceneCashPrize.ToString() + "\n\r 0";
        }

        // Each panel starts half a screen away, to the left, to the right and below, and slides to
        // its anchor over 0.3 s.
        UserPhoto.transform.parent.GetComponent<RectTransform>().localPosition = new Vector3(-Screen.width / 2, 0);
        RivalPhoto.transform.parent.GetComponent<RectTransform>().localPosition = new Vector3(Screen.width / 2, 0);
        Awards.transform.parent.GetComponent<RectTransform>().localPosition = new Vector3(0, -Screen.height / 2);

        UserPhoto.transform.parent.GetComponent<RectTransform>().DOAnchorPosX(-40, 0.3F);
        RivalPhoto.transform.parent.GetComponent<RectTransform>().DOAnchorPosX(40, 0.3F);
        Awards.transform.parent.GetComponent<RectTransform>().DOAnchorPosY(0, 0.3F);

        
        // Ties fall to the else branch, so the winner label moves to the rival side at x 112.
        if (GameData.PlayerScore > GameData.RivalScore)
        {
            WinnerText.GetComponent<RectTransform>().localPosition = new Vector3(-112, -80);

            WinnerText.GetComponent<RectTransform>().DOShakeScale(1, 1, 10, 90).SetDelay(0.5F).OnComplete(() =>
            {
                Awards.transform.Find("MoneyParticlePlayer").GetComponent<ParticleSystem>().Play();
                AudioManager.instance.PlaySoundEffect(AudioManager.SoundEffects.Money);

                StartCoroutine(AnimatePrizeText());
            });
        } else
        {
            WinnerText.GetComponent<RectTransform>().localPosition = new Vector3(112, -80);

            WinnerText.GetComponent<RectTransform>().DOShakeScale(1, 1, 10, 90).SetDelay(0.5F).OnComplete(() =>
            {
                Awards.transform.Find("MoneyParticleRival").GetComponent<ParticleSystem>().Play();
                AudioManager.instance.PlaySoundEffect(AudioManager.SoundEffects.Money);

                StartCoroutine(AnimatePrizeText());
            });
        }

    }
    IEnumerator AnimatePrizeText()
    {
        float time = 2.5F;
        // Counts the shown prize down from its full value over about 2.5 s. Each frame removes
        // value/(time*8), and the whole rest once time*8 is 1 or less, so it ends at 0.
        float maxCash = GameData.ScenesList[GameData.SelectedScene].SceneCashPrize;
        float maxPoints = GameData.ScenesList[GameData.SelectedScene].ScenePointsPrize;
        

        // Example at 60 fps with a prize of 1000: after one frame time is about 2.483 and the
        // divisor about 19.9, so about 50 is removed, leaving about 950.
        while (time > 0)
        {
            time -= Time.deltaTime;
            maxCash -= maxCash / Mathf.Max(time * 8, 1);
            maxPoints -= maxPoints / Mathf.Max(time * 8, 1);

            if (GameData.GameMode == GameData.GameModes.VSCPU)
            {
                Awards.text = Mathf.RoundToInt(maxCash).ToString() + "\n\r" + Mathf.RoundToInt(maxPoints).ToString();
            }
            else
            {
                Awards.text = Mathf.RoundToInt(maxCash).ToString() + "\n\r0";
            }
            yield return null;
        }
        Debug.Log("Game Over Ads here");
        // The counting label and its caption are hidden and the button group shown before the ad
        // starts.
        Awards.gameObject.SetActive(false);
        Awards.transform.parent.Find("Text").gameObject.SetActive(false);
        Awards.transform.parent.Find("Buttons").gameObject.SetActive(true);

        AdsManager.AdInstance.showVideoAd();
        
    }

    public void GoToMenu()
    {
        // Both scores are cleared so the next match and result screen start from zero.
        GameData.PlayerScore = 0;
        GameData.RivalScore = 0;

        SceneManager.LoadScene("MenuScene");
    }

    public void PlayAgain()
    {
        GameData.PlayerScore = 0;
        GameData.RivalScore = 0;

        // VSCPU returns to room selection to choose a scene. Other modes reload the first scene in
        // ScenesList and leave SelectedScene unchanged.
        if (GameData.GameMode == GameData.GameModes.VSCPU)
        {
            SceneManager.LoadScene("RoomSelectorScene");
        }
        else
        {
            SceneManager.LoadScene(GameData.ScenesList[0].SceneName);
        }
    }
}
