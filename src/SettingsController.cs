/*
 * Slides in a settings panel loaded with the stored Music and Sounds volumes and the HumanVoice
 * flag, which GameData keeps as 1 or 0. ChangeMusic and ChangeSounds push slider values straight
 * to the AudioManager sources, so changes are heard at once. Back copies the controls into
 * GameData, then after the slide-out saves the settings, raises UpdateGui and destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class SettingsController : MonoBehaviour
{
    //Game SETTINGS
    public Slider MusicSlider;
    public Slider SoundSlider;
    public Toggle HumanVoice;

    private GameData GameData;

    //Open menu and set values saved
    void Start()
    {
        GameData = GameData.instance;
        DOTween.Init(false, true);

        //Start menu off screen
        this.GetComponent<RectTransform>().localPosition = new Vector3(Screen.width, 0);

        //Set values
        MusicSlider.value = GameData.Music;
        SoundSlider.value = GameData.Sounds;
        HumanVoice.isOn = GameData.HumanVoice == 1;

        //Slide in menu and add BACK listener
        GetComponent<RectTransform>().DOAnchorPosX(0, 0.15f);
        transform.Find("Back").GetComponent<Button>().onClick.AddListener(() => {
            AudioManager.instance.PlaySoundEffect(AudioManager.SoundEffects.Dialog);
            // Values are copied before the tween starts, so SaveSettings in OnComplete writes the
            // current controls.
            GameData.Music = MusicSlider.value;
            GameData.Sounds = SoundSlider.value;
            GameData.HumanVoice  = HumanVoice.isOn ?  1 : 0;
            GetComponent<RectTransform>().DOAnchorPosX(Screen.width, 0.30f).OnComplete(() => { GameData.SaveSettings();GameData.UpdateGui = true;  Destroy(gameObject); });
        });
    }

    //Methods to change sounds
    public void ChangeMusic()
    {
        // Changes applied here are not stored in GameData until the panel closes through Back.
        AudioManager.instance.MusicSource.volume = MusicSlider.value;
    }
    public void ChangeSounds()
    {
        AudioManager.instance.EffectSource.volume = SoundSlider.value;
    }

    void Update()
    {
        //Back ESC animation, the same path as the Back button
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            transform.Find("Back").GetComponent<Button>().onClick.Invoke();
        }
    }
}
