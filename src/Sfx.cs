/*
 * Wraps a new GameObject with its own AudioSource that plays one clip picked at random from a
 * list. Create adds the clips and calls Init, and every property and Play method goes through
 * audioSource. Volume is stored apart from the source and reapplied each frame, so the global mute
 * flag can silence a sound without losing its level. With autodestruct on, the object removes
 * itself once playback ends.
 */
using UnityEngine;
using System.Collections.Generic;
 
/// class responsible for taking a single or multiple audioclips and play it
/// by giving it an audiosource, this can be attached to a gameobject easily.
/// When autodestruct is set, the gameobject deletes itself once the clip has
/// stopped playing
public class Sfx : MonoBehaviour 
{
	/************************************************************************/
	/* MEMBERS                                                              */
	/************************************************************************/
	public AudioSource audioSource;
	public bool autodestruct;
	public List<AudioClip> audioClips = new List<AudioClip>();

	/// <summary>
	/// Requested volume, kept apart from audioSource.volume, which stays 0 while muted.
	/// </summary>
	private float _volume = 1.0f;


	/************************************************************************/
	/* FUNCTIONS                                                            */
	/************************************************************************/
	public static Sfx Create(string pathToResources)
	{
		return Create(Resources.Load<AudioClip>(pathToResources));
	}


	public static Sfx Create(params AudioClip[] clips)
	{
		Sfx instance = new GameObject("Sfx").AddComponent<Sfx>();

		if (clips.Length > 0)
		{
			instance.audioClips.AddRange(clips);
		}
		else
		{
			instance.audioClips.Add(clips[0]);
		}

		// actually create the component
		instance.Init();

		return instance;
	}


	public float volume
	{
		get { return _volume; }
		set
		{
			// While muted the source plays at 0, but _volume still records the requested value so
			// unmuting restores it.
			audioSource.volume = SfxManager.muted ? 0 : value;
			_volume = value;
		}
	}


	public bool loop
	{
		get { return audioSource.loop; }
		set { audioSource.loop = value; }
	}


	public float pitch
	{
		get { return audioSource.pitch; }
		set { audioSource.pitch = value; }
	}


	public bool isPlaying
	{
		get { return audioSource.isPlaying; }
	}


	private void Init()
	{
		audioSource = gameObject.AddComponent<AudioSource>();
	}


	public void Play(float volume)
	{
		// Random.value can be 1.0, which gives Count itself, and the clamp pulls that back to
		// Count-1; with 3 clips and a value of 0.5 the index is 1.
		int clipIndex = (int) Mathf.Clamp((audioClips.Count * Random.value), 0, audioClips.Count-1);

		audioSource.clip = audioClips[clipIndex];
		Play(volume, false);
	}


	public void Play(float volume, bool loop)
	{
		audioSource.Stop();

		int clipIndex = (int) Mathf.Clamp((audioClips.Count * Random.value), 0, audioClips.Count-1);

		audioSource.clip = audioClips[clipIndex];

		this.loop = loop;
		this.volume = volume;
		audioSource.Play();
	}


	public void Stop()
	{
		audioSource.Stop();
	}


	public void Pause()
	{
		audioSource.Pause();
	}


	public void UnPause()
	{
		audioSource.UnPause();
	}

	
	private void Update()
	{
		// Reapplying the stored volume every frame picks up changes to SfxManager.muted made after
		// Play.
		volume = _volume;

		// A paused or stopped source also reports not playing, so with autodestruct it is
		// destroyed on the next Update.
		if (!isPlaying && autodestruct)
		{
			Destroy(gameObject);
		}
	}
}
