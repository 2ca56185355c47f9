// Stand-in for Unity's UnityEngine.EventSystems input modules: BaseInputModule, PointerInputModule, StandaloneInputModule.
namespace UnityEngine.EventSystems
{
	/// <summary>
	/// A module on the EventSystem's game object; the EventSystem ticks it each frame and calls Process on the active one.
	/// </summary>
	public abstract class BaseInputModule : UIBehaviour
	{
		protected EventSystem eventSystem { get { return GetComponent<EventSystem>(); } }

		public abstract void Process();

		public virtual bool ShouldActivateModule() { return enabled && gameObject.activeInHierarchy; }

		public virtual void UpdateModule() { }

		public virtual void ActivateModule() { }

		public virtual void DeactivateModule() { }
	}

	public abstract class PointerInputModule : BaseInputModule { }

	/// <summary>
	/// Delivers the pointer input the host queued on the EventSystem, then sends the selected object its update event.
	/// </summary>
	public class StandaloneInputModule : PointerInputModule
	{
		[System.NonSerialized] private Vector3 m_MousePosition;
		[System.NonSerialized] private Vector3 m_LastMousePosition;

		public override void UpdateModule()
		{
			m_LastMousePosition = m_MousePosition;
			m_MousePosition = Input.mousePosition;
		}

		/// <summary>Asks to be active when the mouse moved.</summary>
		public override bool ShouldActivateModule()
		{
			return base.ShouldActivateModule() && (m_MousePosition - m_LastMousePosition).sqrMagnitude > 0f;
		}

		public override void Process()
		{
			EventSystem system = eventSystem;
			if (system == null) return;
			system.ProcessPointerQueue();
			ExecuteEvents.Execute(system.currentSelectedGameObject, new BaseEventData(system), ExecuteEvents.updateSelectedHandler);
		}
	}
}
