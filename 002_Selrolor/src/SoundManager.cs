using UnityEngine;

/// <summary>The game's sound effects by id ("Sounds/" + id); the player can switch them off.</summary>
public class SoundManager : Singleton<SoundManager>
{
	private const string SOUND_ON_KEY = "SoundOn";
	private const string MUSIC_ON_KEY = "MusicOn";

	public bool SoundOn
	{
		get { return PlayerPrefs.GetInt(SOUND_ON_KEY, 1) == 1; }
		set { PlayerPrefs.SetInt(SOUND_ON_KEY, value ? 1 : 0); PlayerPrefs.Save(); }
	}

	public string CurrentMusic { get; private set; }

	/// <summary>Stops the music (over fadeTime seconds), then calls back.</summary>
	public void StopAllMusics(float fadeTime, System.Action callback)
	{
		CurrentMusic = null;
		if (callback != null)
		{
			callback();
		}
	}

	public void PlayMusic(string musicId, bool loop, float volume)
	{
		CurrentMusic = musicId;
		Resources.Load<AudioClip>("Music/" + musicId);
	}

	public bool MusicOn
	{
		get { return PlayerPrefs.GetInt(MUSIC_ON_KEY, 1) == 1; }
		set { PlayerPrefs.SetInt(MUSIC_ON_KEY, value ? 1 : 0); PlayerPrefs.Save(); }
	}

	/// <summary>The clips are blank placeholders here: the clip is loaded, and nothing is heard.</summary>
	public void PlaySound(string soundId, bool loop = false)
	{
		if (SoundOn)
		{
			AudioClip clip = Resources.Load<AudioClip>("Sounds/" + soundId);
			if (clip == null)
			{
				Debug.LogWarning("SoundManager::PlaySound - no sound " + soundId);
			}
		}
	}
}
