/*
 * Plays menu or game music, one-shot effects and a spoken pin-count line through three
 * AudioSources on one persistent object, and it reads the volumes from GameData on every call.
 * Awake keeps the first instance across scenes and collects the object's AudioSources. Start then
 * assigns them by component order as the music, effect and voice sources. At least three sources
 * must be attached, and the play methods must not run before Start.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;

    public AudioClip MenuMusic;
    public AudioClip GameMusic;
    public AudioClip ClickSound;
    public AudioClip DialogSound;
    public AudioClip MoneySound;
    public AudioClip WinnerSound;
    public AudioClip GameOverSound;
    public AudioClip ShootSound;
    public AudioClip PinDownSound;
    public AudioClip ErrorSound;
    public AudioClip[] PinsSounds;

    public AudioSource[] Sources;
    public AudioSource MusicSource;
    public AudioSource EffectSource;
    public AudioSource HumanSource;

    void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        // This still runs on a duplicate that was just passed to Destroy, because Unity removes
        // the object only at the end of the frame.
        Sources = GetComponents<AudioSource>();
    }

    // Use this for initialization
    void Start()
    {
        MusicSource = Sources[0];
        EffectSource = Sources[1];
        HumanSource = Sources[2];
    }

    public void PlayMusic(AmbientMusic source)
    {
        // Defaults to the menu clip, so a value with no case still plays menu music.
        AudioClip clipMusic = MenuMusic;

        MusicSource.loop = true;
        MusicSource.volume = GameData.instance.Music;

        switch (source)
        {
            case AmbientMusic.MenuMusic:
                clipMusic = MenuMusic;
                break;

            case AmbientMusic.GameMusic:
                clipMusic = GameMusic;
                break;
        }

        MusicSource.Stop();
        MusicSource.clip = clipMusic;
        MusicSource.Play();
    }

    public void PlaySoundEffect(SoundEffects effect)
    {
        // Stays null if the effect has no case below; every current SoundEffects value has one.
        AudioClip clipSound = null;

        EffectSource.Stop();
        EffectSource.volume = GameData.instance.Sounds;

        switch (effect)
        {
            case SoundEffects.Click:
                clipSound = ClickSound;
                break;

            case SoundEffects.Dialog:
                clipSound = DialogSound;
                break;

            case SoundEffects.Money:
                clipSound = MoneySound;
                break;

            case SoundEffects.Winner:
                clipSound = WinnerSound;
                break;

            case SoundEffects.GameOver:
                clipSound = GameOverSound;
                break;

            case SoundEffects.Shoot:
                clipSound = ShootSound;
                break;

            case SoundEffects.PinDown:
                clipSound = PinDownSound;
                break;

            case SoundEffects.Error:
                clipSound = ErrorSound;
                break;

        }

        EffectSource.PlayOneShot(clipSound);
    }

    public void HumanVoice(int score)
    {
        AudioClip clipSound = null;

        HumanSource.Stop();
        HumanSource.volume = GameData.instance.HumanVoice;

        // Scores 0 to 10 pick the clip at that index, and any higher score uses index 11, so
        // PinsSounds needs at least 12 clips. For example, score 7 plays PinsSounds[7] and score
        // 14 plays PinsSounds[11].
        if(score <= 10)
        {
            clipSound = PinsSounds[score];
        }
        else
        {
            clipSound = PinsSounds[11];
        }


        HumanSource.PlayOneShot(clipSound);
    }


    public enum AmbientMusic
    {
        MenuMusic,
        GameMusic
    }

    public enum SoundEffects
    {
        Click,
        Dialog,
        Money,
        Winner,
        GameOver,
        Shoot,
        PinDown,
        Error
    }
}
