// Stand-in for Unity's UnityEngine.EventSystems.UIBehaviour: the base of the UI components, with overridable messages.
namespace UnityEngine.EventSystems
{
	/// <summary>
	/// The messages are virtual, so the message call reaches the most derived override once and each override chains to its base.
	/// </summary>
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }

		public virtual bool IsActive() { return isActiveAndEnabled; }
	}
}
