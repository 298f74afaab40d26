using UnityEngine;

/// <summary>
/// Music and effects for every scene. The two sources live on one object kept across scene
/// loads; until Initialize has made it, every call only records or reads the settings. Clips are
/// loaded from Resources/Sounds, named after the method without "Play".
/// </summary>
public class SoundManager
{
    private const string musicOnKey = "MusicOn";
    private const string soundOnKey = "SoundOn";
    private const string trainingSoundOnKey = "TrainingSoundOn";
    private const string soundsPath = "Sounds/";

    private static SoundManager sharedManager;

    private AudioSource musicSource;
    private AudioSource effectSource;

    /// <summary>
    /// The last music asked for; turning music off keeps it so turning it on again resumes it,
    /// while StopMusic forgets it.
    /// </summary>
    private string currentMusicName;

    public static SoundManager SharedManager()
    {
        if (sharedManager == null)
        {
            sharedManager = new SoundManager();
        }

        return sharedManager;
    }

    /// <summary>
    /// Runs on every visit of the main menu, so the object is made only when there is none yet or
    /// the old one has been destroyed.
    /// </summary>
    public void Initialize()
    {
        if (musicSource != null && effectSource != null)
        {
            return;
        }

        GameObject soundObj = new GameObject("SoundManager");
        Object.DontDestroyOnLoad(soundObj);

        musicSource = soundObj.AddComponent<AudioSource>();
        musicSource.loop = true;
        effectSource = soundObj.AddComponent<AudioSource>();
    }

    private static bool GetSetting(string key)
    {
        return PlayerPrefs.GetInt(key, 1) == 1;
    }

    private static void SetSetting(string key, bool isOn)
    {
        PlayerPrefs.SetInt(key, isOn ? 1 : 0);
        PlayerPrefs.Save();
    }

    private static AudioClip LoadClip(string clipName)
    {
        return Resources.Load(soundsPath + clipName, typeof(AudioClip)) as AudioClip;
    }

    /// <summary>
    /// Asking for the music that is already playing leaves it running instead of restarting it.
    /// </summary>
    private void PlayMusic(string musicName)
    {
        if (musicName == currentMusicName && musicSource != null && musicSource.isPlaying)
        {
            return;
        }

        currentMusicName = musicName;

        if (musicSource == null || !IsMusicOn())
        {
            return;
        }

        musicSource.clip = LoadClip(musicName);
        musicSource.Play();
    }

    /// <summary>
    /// One effect plays at a time: a new effect cuts off the previous one.
    /// </summary>
    private void PlaySound(string soundName)
    {
        if (effectSource == null || !IsSoundOn())
        {
            return;
        }

        effectSource.clip = LoadClip(soundName);
        effectSource.Play();
    }

    public bool IsMusicOn()
    {
        return GetSetting(musicOnKey);
    }

    /// <summary>
    /// Off stops the music; on plays again the last music asked for.
    /// </summary>
    public void SetMusicOn(bool isOn)
    {
        SetSetting(musicOnKey, isOn);

        if (!isOn)
        {
            if (musicSource != null)
            {
                musicSource.Stop();
            }
        }
        else if (currentMusicName != null)
        {
            PlayMusic(currentMusicName);
        }
    }

    public void ToggleMusic()
    {
        SetMusicOn(!IsMusicOn());
    }

    public bool IsSoundOn()
    {
        return GetSetting(soundOnKey);
    }

    public void SetSoundOn(bool isOn)
    {
        SetSetting(soundOnKey, isOn);
    }

    /// <summary>
    /// Whether training questions are spoken; read when a training round starts.
    /// </summary>
    public bool IsTrainingSoundOn()
    {
        return GetSetting(trainingSoundOnKey);
    }

    public void SetTrainingSoundOn(bool isOn)
    {
        SetSetting(trainingSoundOnKey, isOn);
    }

    public void StopMusic()
    {
        currentMusicName = null;

        if (musicSource != null)
        {
            musicSource.Stop();
        }
    }

    public void StopEffectSound()
    {
        if (effectSource != null)
        {
            effectSource.Stop();
        }
    }

    #region Music

    public void PlayMenuMusic()
    {
        PlayMusic("MenuMusic");
    }

    public void PlayChallengeMusic()
    {
        PlayMusic("ChallengeMusic");
    }

    public void PlayTwoPlayerMusic()
    {
        PlayMusic("TwoPlayerMusic");
    }

    #endregion

    #region Effects

    public void PlayButtonClickSound()
    {
        PlaySound("ButtonClickSound");
    }

    public void PlayPopSound()
    {
        PlaySound("PopSound");
    }

    public void PlayCorrectAnswerSound()
    {
        PlaySound("CorrectAnswerSound");
    }

    public void PlayWrongAnswerSound()
    {
        PlaySound("WrongAnswerSound");
    }

    public void PlayTwoPlayerCorrectAnswerSound()
    {
        PlaySound("TwoPlayerCorrectAnswerSound");
    }

    public void PlayTwoPlayerWrongAnswerSound()
    {
        PlaySound("TwoPlayerWrongAnswerSound");
    }

    public void PlayTimeTickingSound()
    {
        PlaySound("TimeTickingSound");
    }

    public void PlayWinSound()
    {
        PlaySound("WinSound");
    }

    public void PlayStarSound()
    {
        PlaySound("StarSound");
    }

    public void PlayYeahSound()
    {
        PlaySound("YeahSound");
    }

    public void PlayChallengeCompleteSound()
    {
        PlaySound("ChallengeCompleteSound");
    }

    public void PlayPositiveGameWinSound()
    {
        PlaySound("PositiveGameWinSound");
    }

    public void PlayJackpotWinSound()
    {
        PlaySound("JackpotWinSound");
    }

    public void PlayWinningSound()
    {
        PlaySound("WinningSound");
    }

    public void PlayDisappointingSound()
    {
        PlaySound("DisappointingSound");
    }

    public void PlayYouLoseSound()
    {
        PlaySound("YouLoseSound");
    }

    public void PlayLevelUpSound()
    {
        PlaySound("LevelUpSound");
    }

    public void PlayCollectItemSound()
    {
        PlaySound("CollectItemSound");
    }

    public void PlayCartoonBooSound()
    {
        PlaySound("CartoonBooSound");
    }

    #endregion
}
