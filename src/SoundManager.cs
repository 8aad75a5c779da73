using UnityEngine;

/// <summary>Music, ambient and effect sounds; the music and effect volumes are kept in PlayerPrefs, 1 by default.</summary>
public class SoundManager : MonoBehaviour
{
    [SerializeField] private AudioSource musicSource;
    [SerializeField] private AudioSource ambientSource;
    [SerializeField] private AudioSource sfxSource;
    [SerializeField] private AudioClip music;
    [SerializeField] private AudioClip ambient;
    [SerializeField] private AudioClip pregameDistanceBoost;
    [SerializeField] private AudioClip pregameMultiplierBoost;

    private static SoundManager instance;

    public static SoundManager GetInstance()
    {
        return instance;
    }

    private void Awake()
    {
        instance = this;
        musicSource.volume = GetMusicVolume();
        ambientSource.volume = sfxSource.volume = GetSfxVolume();
    }

    public float GetMusicVolume()
    {
        return PlayerPrefs.GetFloat("music_volume", 1f);
    }

    public float GetSfxVolume()
    {
        return PlayerPrefs.GetFloat("sfx_volume", 1f);
    }

    public void MusicVolumeChange(float volume)
    {
        PlayerPrefs.SetFloat("music_volume", volume);
        musicSource.volume = volume;
    }

    public void SfxVolumeChange(float volume)
    {
        PlayerPrefs.SetFloat("sfx_volume", volume);
        ambientSource.volume = sfxSource.volume = volume;
    }

    public void PlayLoopingMusic()
    {
        Play(musicSource, music, true);
    }

    public void PlayLoopingAmbientSfx()
    {
        Play(ambientSource, ambient, true);
    }

    public void StopLoopingAmbientSfx()
    {
        ambientSource.Stop();
    }

    public void PlayPregameDistanceBoost()
    {
        Play(sfxSource, pregameDistanceBoost, false);
    }

    public void PlayPregameMultiplierBoost()
    {
        Play(sfxSource, pregameMultiplierBoost, false);
    }

    private static void Play(AudioSource source, AudioClip clip, bool loop)
    {
        source.clip = clip;
        source.loop = loop;
        source.Play();
    }
}
