// Stand-in for Unity's UnityEngine.EventSystems event data: BaseEventData, PointerEventData and RaycastResult.
namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }

		public EventSystem eventSystem { get; private set; }
	}

	/// <summary>
	/// One pointer button's state: where it is, what it is over, what it pressed and drags.
	/// </summary>
	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }

		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public InputButton button;
		public Vector2 position;
		public Vector2 delta;
		public Vector2 pressPosition;
		public RaycastResult pointerCurrentRaycast;
		public GameObject pointerPress;
		public GameObject pointerDrag;
		public bool eligibleForClick;
		public bool dragging;

		/// <summary>The button is held down (between a press and its release).</summary>
		internal bool held;
	}

	/// <summary>
	/// What the pointer is over: a UI object, or a world object with the point the ray hit.
	/// </summary>
	public struct RaycastResult
	{
		public GameObject gameObject;
		public Vector3 worldPosition;
	}
}
