/*
 * Plays one-shot sounds and looping sounds on the source AudioSource, typically from animation
 * events. When the object has a CompoundEntity, a non-empty layer name limits playback to when
 * that animation layer is active. Loop changes either swap the clip at once or set a fade-out.
 * Update then lowers the volume and, at silence, starts the queued clip or stops the source.
 */
using UnityEngine;
using RENNOTIA;
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Modules;
/// <summary>
/// Attach this to any GameObject that should respond to a sound event. This has nothing inherently to do with Animation Events
/// and just happens to use them for simplified hookups.
/// </summary>
public class SoundEventListener : MonoBehaviour {

	public AudioSource source;

	bool FadingOut = false;

	float currentFadeRate = 1.0f;

	AudioClip nextLoop;
	AnimationModule animMod;

	void Awake() {
		CompoundEntity comp = GetComponent<CompoundEntity>();
		if(comp != null) {
			animMod = comp.animationMod;
		}
	}

	/// <summary>
	/// No animation module or an empty layer name passes, so the check only limits calls that name
	/// a layer on an entity.
	/// </summary>
	private bool PassesLayerCheck(string layerName)
	{
		if (animMod == null)
		{
			return true;
		}

		if (string.IsNullOrEmpty(layerName))
		{
			return true;
		}

		return animMod.IsLayerActive(layerName);
	}

	public void PlaySound(AudioClip sound) {
		PlaySound(sound, string.Empty);
		
	}

	public void PlaySound(AudioClip sound, string layerName) {
		if (sound != null && source != null && PassesLayerCheck(layerName))
		{
			if (sound != null)
			{
				source.PlayOneShot(sound);
			}
			else
			{
				Debug.LogWarning("Attempting to play sound: " + sound.name + "on " + gameObject.name + ", but no AudioClip has been hooked up to this object.");
			}
		}
	}

	public void PlaySound(Object sound, float volume) {
		PlaySound(sound, volume, string.Empty);
	}
	public void PlaySound(Object sound, float volume, string layerName)
	{
		if (sound != null && source != null && PassesLayerCheck(layerName))
		{
			AudioClip asClip = sound as AudioClip;
			if (asClip != null)
			{
				source.PlayOneShot(asClip, volume);
			}
			else
			{
				Debug.LogWarning("Attempting to play sound: " + sound.name + "on " + gameObject.name + ", but no AudioClip has been hooked up to this object.");
			}
		}
	}

	public void PlaySoundLoop(Object sound, float fadeRate, int immediate)
	{
		PlaySoundLoop(sound, fadeRate, immediate, string.Empty);
	}
	public void PlaySoundLoop(Object sound, float fadeRate, int immediate, string layerName)
	{
		if (sound != null & source != null && PassesLayerCheck(layerName))
		{
			AudioClip asClip = sound as AudioClip;
			if (asClip != null)
			{
				// An immediate value of 1, or a silent source, starts the new loop at full volume.
				// Otherwise the current sound fades out first and the clip waits in nextLoop.
				if (immediate == 1 || !source.isPlaying)
				{
					source.volume = 1;
					source.clip = asClip;
					source.loop = true;
					source.Play();
				}
				else
				{
					currentFadeRate = fadeRate;
					FadingOut = true;
					nextLoop = asClip;
				}
			}
			else
			{
				Debug.LogWarning("Attempting to play sound: " + sound.name + "on " + gameObject.name + ", but no AudioClip has been hooked up to this object.");
			}
		}
	}

	public void StopLoop(float fadeRate)
	{
		StopLoop(fadeRate, string.Empty);
	}

	public void StopLoop(float fadeRate, string layerName)
	{
		// Nothing happens when the source is already silent, so no fade is set up.
		if (source.isPlaying && PassesLayerCheck(layerName))
		{
			currentFadeRate = fadeRate;
			FadingOut = true;
			nextLoop = null;
		}
	}

	void Update() {
		if(FadingOut) {
			if(source.volume > 0 && source.isPlaying) {
				// The volume drops by deltaTime over fadeRate each frame. With fadeRate 2, it goes
				// from 1 to 0 in about 2 seconds.
				source.volume -= (Time.deltaTime / currentFadeRate);
			}
			else if(nextLoop != null) {
				FadingOut = false;
				source.volume = 1;
				source.clip = nextLoop;
				source.loop = true;
				source.Play();
			}
			else {
				FadingOut = false;
				source.Stop();
				source.volume = 1;
			}
		}
	}
}
