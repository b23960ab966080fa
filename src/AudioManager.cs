using UnityEngine;

/// <summary>
/// Plays the game's sounds through two AudioSources, one for effects and one for looping music.
/// The menu's toggles only set Vars.snd and Vars.bgm, so they are read here: effects play only
/// while Vars.snd is 1, and the music is muted whenever Vars.bgm is not 1, also while it plays.
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
	AudioSource effect;
	AudioSource music;

	void Awake()
	{
		effect = gameObject.AddComponent<AudioSource>();
		music = gameObject.AddComponent<AudioSource>();
		music.loop = true;
	}

	void Update()
	{
		music.mute = Vars.bgm != 1;
	}

	public void Play(AudioClip clip, float volume)
	{
		if(Vars.snd == 1)
		{
			effect.PlayOneShot(clip, volume);
		}
	}

	public void PlayMusic(AudioClip clip, float volume)
	{
		music.clip = clip;
		music.volume = volume;
		music.mute = Vars.bgm != 1;
		music.Play();
	}

	public void StopMusic()
	{
		music.Stop();
	}
}
