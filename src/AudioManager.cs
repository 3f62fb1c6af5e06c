using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the game's music and sound effects. soundSource carries the background music and the
/// one-shot effects, soundSource2 the longer effects (dhol, pot, target hit) and ClockSource the
/// turn clock. Music is silent while Singleton.isMusicOn is off, effects while isSoundOn is off.
/// </summary>
public class AudioManager : SingletoneBehaviour<AudioManager>
{
    [Header("Music")]
    public AudioClip GamePlaySound;
    public AudioClip MainMenuSound;
    public AudioClip DangerSound;

    [Header("Effects")]
    public AudioClip TagetKanchaHitSound;
    public AudioClip bombSound;
    public AudioClip borderSound;
    public AudioClip clickSound;
    public AudioClip clocksound;
    public AudioClip closeSound;
    public AudioClip damageSound;
    public AudioClip dholSound;
    public AudioClip kanchaSelectionSound;
    public AudioClip kanchahitSound;
    public AudioClip levelFailedSound;
    public AudioClip levelcompletedSound;
    public AudioClip missSound;
    public AudioClip pandaySound;
    public AudioClip potSound;
    public AudioClip starSound;
    public AudioClip swipeSound;
    public AudioClip timeoutSound;

    [Header("Sources")]
    public AudioSource soundSource;
    public AudioSource soundSource2;
    public AudioSource ClockSource;

    [Header("Toggle Sprites")]
    public Sprite soundBtnEnabledImage;
    public Sprite soundBtnDisabledImage;
    public Sprite musicBtnEnabledImage;
    public Sprite musicBtnDisabledImage;

    /// <summary>
    /// The first AudioManager stays across scene loads; a later one destroys itself.
    /// </summary>
    private void Awake()
    {
        if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
    }

    public void PlayOnShot(AudioClip clip)
    {
        PlayOnShot(clip, 1f);
    }

    public void PlayOnShot(AudioClip clip, float volume)
    {
        if (Singleton.isSoundOn && clip != null)
        {
            soundSource.PlayOneShot(clip, volume);
        }
    }

    /// <summary>
    /// Loops a background track; it is kept as the current track even while music is off, so
    /// resumeBGSound can start it later.
    /// </summary>
    public void PlaySingleBG(AudioClip clip, float volume)
    {
        soundSource.clip = clip;
        soundSource.volume = volume;
        soundSource.loop = true;
        if (Singleton.isMusicOn)
        {
            soundSource.Play();
        }
    }

    public void stopSingle()
    {
        soundSource.Stop();
    }

    public void stopExtraSFx(AudioSource source)
    {
        source.Stop();
    }

    public void resumeBGSound()
    {
        if (Singleton.isMusicOn && soundSource.clip != null && !soundSource.isPlaying)
        {
            soundSource.Play();
        }
    }

    /// <summary>
    /// Restarts a looping effect (the dhol celebration) that a pause stopped.
    /// </summary>
    public void resumeFuseSound()
    {
        if (Singleton.isSoundOn && soundSource2.clip != null && soundSource2.loop && !soundSource2.isPlaying)
        {
            soundSource2.Play();
        }
    }

    public void playDholSound(AudioClip clip, bool loop)
    {
        PlayExtra(clip, loop, 1f);
    }

    public void playPotSound(AudioClip clip, bool loop, float volume)
    {
        PlayExtra(clip, loop, volume);
    }

    public void playTargetHitSound(AudioClip clip, bool loop, float volume)
    {
        PlayExtra(clip, loop, volume);
    }

    public void PlaySingleClock(AudioClip clip, float volume)
    {
        ClockSource.clip = clip;
        ClockSource.volume = volume;
        if (Singleton.isSoundOn)
        {
            ClockSource.Play();
        }
    }

    private void PlayExtra(AudioClip clip, bool loop, float volume)
    {
        soundSource2.clip = clip;
        soundSource2.loop = loop;
        soundSource2.volume = volume;
        if (Singleton.isSoundOn)
        {
            soundSource2.Play();
        }
    }

    /// <summary>
    /// The sound button shows and switches the music flag (see LevelPanelUIEvents.Start): off
    /// stops the background music, on resumes it.
    /// </summary>
    public void soundToggling(Button button)
    {
        Singleton.isMusicOn = !Singleton.isMusicOn;
        soundSource.mute = !Singleton.isMusicOn;
        if (Singleton.isMusicOn)
        {
            button.GetComponent<Image>().sprite = soundBtnEnabledImage;
            resumeBGSound();
        }
        else
        {
            button.GetComponent<Image>().sprite = soundBtnDisabledImage;
            stopSingle();
        }
    }

    /// <summary>
    /// The music button shows and switches the effects flag: off silences the effect sources.
    /// </summary>
    public void musicToggling(Button button)
    {
        Singleton.isSoundOn = !Singleton.isSoundOn;
        soundSource2.mute = !Singleton.isSoundOn;
        ClockSource.mute = !Singleton.isSoundOn;
        if (Singleton.isSoundOn)
        {
            button.GetComponent<Image>().sprite = musicBtnEnabledImage;
        }
        else
        {
            button.GetComponent<Image>().sprite = musicBtnDisabledImage;
            soundSource2.Stop();
            ClockSource.Stop();
        }
    }
}
