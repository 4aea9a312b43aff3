/*
 * Plays the scene's background music and sound effects through two audio sources, at volumes read
 * from the saved settings when the component wakes. Effects are loaded by name from Resources and
 * played once on the shared effect source, skipped while the effect volume is zero. Callers with
 * their own source use the static PlaySE, which uses the saved volume before any instance has
 * woken.
 */
using UnityEngine;
using EZProtocol;

/// <summary>
/// Background music and sound effects of the game scene, at the volumes of the player's settings.
/// </summary>
public class XCMusicManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last instance to wake is the one used; null until one wakes.
    /// </summary>
    public static XCMusicManager instance;

    // Wired in the scene.
    public AudioSource bgmSource;
    public AudioSource seSource;
    public AudioClip[] birdClips;
    public AudioClip seaClip;

    private float mMusicVolume = 0.8f;
    private float mSEVolume = 0.8f;
    private int mBirdIndex = 0;

    void Awake()
    {
        instance = this;
        // Unwired sources are added on this object so the volume setters and PlayOneShot below
        // always have one.
        if (bgmSource == null)
            bgmSource = gameObject.AddComponent<AudioSource>();
        if (seSource == null)
            seSource = gameObject.AddComponent<AudioSource>();
        SetMusicValume(XCSaveDataManager.instance.configData.musicVolume);
        SetSEValume(XCSaveDataManager.instance.configData.seVolume);
    }

    /// <summary>
    /// Plays clip on the caller's own source: once over whatever it plays, or as its looping sound.
    /// </summary>
    public static void PlaySE(AudioSource source, AudioClip clip, bool oneShot)
    {
        if (source == null || clip == null)
            return;
        float volume = instance != null ? instance.mSEVolume : XCSaveDataManager.instance.configData.seVolume;
        if (oneShot)
        {
            source.PlayOneShot(clip, volume);
        }
        else
        {
            source.clip = clip;
            source.loop = true;
            source.volume = volume;
            source.Play();
        }
    }

    /// <summary>
    /// Plays the sound effect Resources/Sound/name once.
    /// </summary>
    public void PlaySE(string name)
    {
        PlayOneShot(LoadClip("Sound/" + name));
    }

    public void StopBGM()
    {
        if (bgmSource != null)
            bgmSource.Stop();
    }

    public void SetMusicValume(float volume)
    {
        mMusicVolume = volume;
        if (bgmSource != null)
        {
            bgmSource.volume = volume;
            // A volume of zero stops the music rather than playing it silently; raising it again
            // restarts the assigned clip if it is not playing.
            if (volume <= 0f)
                bgmSource.Stop();
            else if (!bgmSource.isPlaying && bgmSource.clip != null)
                bgmSource.Play();
        }
    }

    public void SetSEValume(float volume)
    {
        mSEVolume = volume;
        if (seSource != null)
            seSource.volume = volume;
    }

    /// <summary>
    /// The birds of the home city take turns.
    /// </summary>
    public void PlayBirdSE()
    {
        if (birdClips == null || birdClips.Length == 0)
            return;
        // The index advances before playing, so with three clips the order is 1, 2, 0, 1 and so
        // on.
        mBirdIndex = (mBirdIndex + 1) % birdClips.Length;
        PlayOneShot(birdClips[mBirdIndex]);
    }

    public void PlaySeaSE()
    {
        PlayOneShot(seaClip);
    }

    public void PlayFightHitSE(EFObjectID objectID)
    {
        // A clip missing from Resources loads as null, and PlayOneShot then plays nothing.
        PlayOneShot(LoadClip("Sound/Hit_" + objectID.ToString()));
    }

    public void PlaySillSE(EFObjectID objectID)
    {
        PlayOneShot(LoadClip("Sound/Skill_" + objectID.ToString()));
    }

    void PlayOneShot(AudioClip clip)
    {
        if (clip == null || seSource == null || mSEVolume <= 0f)
            return;
        seSource.PlayOneShot(clip, mSEVolume);
    }

    static AudioClip LoadClip(string path)
    {
        return Resources.Load(path, typeof(AudioClip)) as AudioClip;
    }
}
