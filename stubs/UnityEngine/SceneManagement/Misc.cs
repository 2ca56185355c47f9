// Stand-in for Unity's AudioMixerSnapshot (UnityEngine.Audio) and for namespaces the game imports without using: UnityEngine.AI, .Analytics, .Assertions.
namespace UnityEngine.Audio
{
	/// <summary>Nothing is heard; a snapshot only records that the mix moved to it.</summary>
	public class AudioMixerSnapshot : Object
	{
		internal static AudioMixerSnapshot s_Current;

		public void TransitionTo(float timeToReach) { s_Current = this; }
	}
}

namespace UnityEngine.AI { internal static class NamespacePlaceholder { } }

namespace UnityEngine.Analytics { internal static class NamespacePlaceholder { } }

namespace UnityEngine.Assertions { internal static class NamespacePlaceholder { } }
