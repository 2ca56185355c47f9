// Stand-in for Unity's AudioMixerSnapshot (UnityEngine.Audio) and for namespaces the game imports without using: UnityEngine.AI, .Analytics, .Assertions.
namespace UnityEngine.Audio
{
	/// <summary>Nothing is heard, so a transition changes nothing.</summary>
	public class AudioMixerSnapshot : Object
	{
		public void TransitionTo(float timeToReach) { }
	}
}

namespace UnityEngine.AI { internal static class NamespacePlaceholder { } }

namespace UnityEngine.Analytics { internal static class NamespacePlaceholder { } }

namespace UnityEngine.Assertions { internal static class NamespacePlaceholder { } }
