// Stand-in for Unity's animation data types: AnimatorStateInfo, AnimatorUpdateMode, AnimatorClipInfo, AnimationClip, AnimationEvent, StateMachineBehaviour.
namespace UnityEngine
{
	/// <summary>
	/// The state a layer is in. IsName matches the state's name, its path in the layer ("Sub.State") or its full path
	/// ("Layer.Sub.State").
	/// </summary>
	public struct AnimatorStateInfo
	{
		internal int m_PathHash;

		public int fullPathHash { get; internal set; }
		public int shortNameHash { get; internal set; }
		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }

		public bool IsName(string name)
		{
			int hash = Animator.StringToHash(name);
			return fullPathHash != 0 && (hash == fullPathHash || hash == shortNameHash || hash == m_PathHash);
		}
	}

	public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

	public struct AnimatorClipInfo
	{
		public AnimationClip clip { get; internal set; }
		public float weight { get; internal set; }
	}

	/// <summary>Nothing is played; a clip is only an asset with a name.</summary>
	public class AnimationClip : Object { }

	/// <summary>The argument of an animation event method, sent by the Animator as a state's time passes the event.</summary>
	public class AnimationEvent
	{
		public float floatParameter { get; set; }
		public string stringParameter { get; set; }
		public AnimatorStateInfo animatorStateInfo { get; internal set; }
		public AnimatorClipInfo animatorClipInfo { get; internal set; }
	}

	/// <summary>
	/// Attached to a state or a sub-state machine of a controller; each Animator gets its own instances. Behaviours on a
	/// state machine also get the state calls of every state inside it.
	/// </summary>
	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
		public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
	}
}
