// Stand-in for Unity's AudioSource, AudioClip and AudioListener: state kept, nothing played.
namespace UnityEngine
{
	/// <summary>A sound asset: its length in seconds.</summary>
	public class AudioClip : Object
	{
		private float m_Length;

		/// <summary>A blank clip of length 0 (an asset placeholder).</summary>
		internal AudioClip() { }

		public float length => m_Length;
	}

	/// <summary>
	/// Plays nothing. isPlaying is true from Play (or PlayOneShot) until the clip's length has passed in game time,
	/// or until Stop; a looping Play lasts until Stop.
	/// </summary>
	public class AudioSource : Behaviour
	{
		private AudioClip m_Clip;
		private bool m_Loop;
		private float m_Volume = 1f;
		[System.NonSerialized] private float _playingUntil = float.NegativeInfinity;

		public AudioClip clip { get => m_Clip; set => m_Clip = value; }
		public bool loop { get => m_Loop; set => m_Loop = value; }
		public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }

		public bool isPlaying => Time.time < _playingUntil;

		public void Play()
		{
			if (m_Clip == null) return;
			_playingUntil = m_Loop ? float.PositiveInfinity : Time.time + m_Clip.length;
		}

		public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null) return;
			_playingUntil = System.Math.Max(_playingUntil, Time.time + clip.length);
		}

		public void Stop() => _playingUntil = float.NegativeInfinity;
	}

	public class AudioListener : Behaviour
	{
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Init()
		{
			PlayerLoop.Resetting += () => volume = 1f;
		}

		/// <summary>The master volume, 0-1.</summary>
		public static float volume { get; set; } = 1f;
	}
}
