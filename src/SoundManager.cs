/*
 * Holds the game's audio sources and a persisted sound on/off switch, applied by muting the
 * AudioListener volume; other classes play Splat and Buzzer and draw random kitten clips.
 */
using System;
using UnityEngine;

public class SoundManager : FKSingleton<SoundManager>
{
	// Public variables
	public AudioSource BackgroundSource;
	public AudioSource Splat;
	public AudioSource Buzzer;
	public AudioClip[] KittenAudios;

	// Private variables
	private bool _soundEnabled = true;
	
	// Public methods
	public bool SoundEnabled
	{
		get
		{
			return _soundEnabled;
		}
	}
	
	// Initialization
	void Start()
	{
		// First time
		if (PlayerPrefs.GetInt("soundenabled") == 0)
		{
			// A missing key reads as 0, so on the first run 1 is stored and sound starts on.
			PlayerPrefs.SetInt ("soundenabled", 1);
		}
		
		// Enable/disable the sound
		_soundEnabled = (PlayerPrefs.GetInt ("soundenabled") == 1);
		if (_soundEnabled)
		{
			AudioListener.volume = 1f;
		}
		else
		{
			AudioListener.volume = 0f;
		}
	}
	
	void Update()
	{}

	//
	// Get one of the kitten sounds
	//
	public AudioClip GetKittenSound()
	{
		return KittenAudios[UnityEngine.Random.Range(0, KittenAudios.Length)];
	}
	//
	// Called by button
	//
	public void ToggleSound()
	{
		_soundEnabled = !_soundEnabled;
		
		if (_soundEnabled)
		{
			PlayerPrefs.SetInt("soundenabled", 1);
			AudioListener.volume = 1f;
		}
		else
		{
			// Off is stored as -1, not 0, so Start does not treat it as unset and switch sound
			// back on.
			PlayerPrefs.SetInt("soundenabled", -1);
			AudioListener.volume = 0f;
		}
	}
}
