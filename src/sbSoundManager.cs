/*
 * Holds every sound effect and the music player. At Awake it loads four clip folders, keeps each
 * as an array for random picks by group, and also indexes all clips by name in one dictionary for
 * direct lookups. Both kinds of lookup return null while sound is muted. Music plays on the
 * object's AudioSource, whose volume follows the device: it is silenced while other device music
 * plays or a native pause notification arrives. Audio focus is requested or released as the app
 * resumes or pauses.
 */
using System.Collections.Generic;
using UnityEngine;

public class sbSoundManager : SingletonMonoBehaviour<sbSoundManager>
{
    public enum SoundGroup
    {
        DEFAULT_GROUP,
        SPLASH,
        SPLAT,
        BOSS_HIT,
    }

    /// <summary>
    /// Clip names must be unique across all four folders, because Dictionary.Add throws on a
    /// repeated key.
    /// </summary>
    private Dictionary<string, AudioClip> audioClips = new Dictionary<string, AudioClip>();
	
	private AudioClip[] defaultSounds;
	private AudioClip[] splashSounds;
    private AudioClip[] splatSounds;
    private AudioClip[] bossHitSounds;
	
	private AudioSource _musicSource;

    protected void Awake ()
    {
        _musicSource = GetComponent<AudioSource>();

        defaultSounds = Resources.LoadAll<AudioClip>("Audio/default");
        splashSounds = Resources.LoadAll<AudioClip>("Audio/splash");
        splatSounds = Resources.LoadAll<AudioClip>("Audio/splat");
        bossHitSounds = Resources.LoadAll<AudioClip>("Audio/bossHit");
        
        addSoundToDictionnary(defaultSounds);
        addSoundToDictionnary(splashSounds);
        addSoundToDictionnary(splatSounds);
        addSoundToDictionnary(bossHitSounds);

        NativeBridge.RegisterDeviceMusicEventCallback(name, "OnMusicNotification");
        NativeBridge.SetAudioFocus(true);
    }

	private void addSoundToDictionnary (Object[] soundList)
	{
		for (int i = 0; i < soundList.Length; i++)
		{
            AudioClip audioClip = soundList[i] as AudioClip;
            audioClips.Add(audioClip.name, audioClip);
		}
	}

    /// <summary>
    /// Returns null both while sound is muted and for an unknown name; only the unknown case logs a
    /// warning.
    /// </summary>
    public AudioClip GetAudioClip(string clipName)
    {
        if (sbGameData.Instance.isSoundMuted == false)
        {
            if (audioClips.ContainsKey(clipName))
            {
                return audioClips[clipName];
            }
            else
            {
                Debug.LogWarning("Didn't found a AudioClip named: " + clipName);
            }
        }
        return null;
    }

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so any clip of the group can be returned;
    /// each group's folder needs at least one clip, since an empty array has no index 0.
    /// </summary>
    public AudioClip GetRandomAudioClipFromGroup(SoundGroup groupTag)
    {
        AudioClip clip = null;

        if (sbGameData.Instance.isSoundMuted == false)
        {
            switch (groupTag)
            {
                case SoundGroup.DEFAULT_GROUP:
                    clip = defaultSounds[Random.Range(0, defaultSounds.Length)];
                    break;

                case SoundGroup.SPLASH:
                    clip = splashSounds[Random.Range(0, splashSounds.Length)];
                    break;

                case SoundGroup.SPLAT:
                    clip = splatSounds[Random.Range(0, splatSounds.Length)];
                    break;
                
                case SoundGroup.BOSS_HIT:
                    clip = bossHitSounds[Random.Range(0, bossHitSounds.Length)];
                    break;
            }
        }

        return clip;
    }
	
	/// <summary>
	/// The clip is loaded by name on every call but only restarted when it differs from the current
	/// one. Asking for the music already playing keeps its position and leaves its loop setting
	/// unchanged. Volume is set on every call: 0 while the device plays its own music, otherwise 1.
	/// </summary>
	public void PlayMusic (string musicName, bool loop = true)
	{
        AudioClip music = Resources.Load<AudioClip>("Audio/Music/" + musicName);
        
        if (_musicSource.clip != music)
		{
            _musicSource.clip = music;
            _musicSource.Play();
            _musicSource.loop = loop;
        }
        _musicSource.volume = !NativeBridge.IsDeviceMusicPlaying() ? 1 : 0;
	}
	
	public void StopMusic ()
	{
		_musicSource.Stop();
        _musicSource.clip = null;
	}
	
	public void SetMusicVolume (float volume)
	{
        _musicSource.volume = volume;
	}

    public void SetMusicMuting (bool isMuted)
    {
        _musicSource.mute = isMuted;
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        NativeBridge.SetAudioFocus(pauseStatus == false);
    }

    /// <summary>
    /// "pause" and "resume" mute and restore the music volume, "loss" gives up audio focus, and any
    /// other message is ignored.
    /// </summary>
    private void OnMusicNotification(string message)
    {
        if (message == "pause")
        {
            _musicSource.volume = 0f;
        }
        else if (message == "resume")
        {
            _musicSource.volume = 1f;
        }
        else if (message == "loss")
        {
            NativeBridge.SetAudioFocus(false);
        }
    }
}
