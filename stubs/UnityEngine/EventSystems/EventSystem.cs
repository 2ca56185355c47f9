// Stand-in for Unity's UnityEngine.EventSystems.EventSystem: the current system, the selection, the input modules, and pointer input queued by the host.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	/// <summary>
	/// Each frame ticks the input modules on its game object and lets the active one process input. Pointer input comes from
	/// the host (the start program) through <see cref="PointerMove"/>, <see cref="PointerDown"/>, <see cref="PointerUp"/>
	/// and <see cref="PointerClick"/>: it is queued and delivered by the active
	/// StandaloneInputModule's Process in the next frame's Update; input the active module does not process that frame is dropped.
	/// </summary>
	public class EventSystem : UIBehaviour
	{
		private static readonly List<EventSystem> s_Systems = new List<EventSystem>();

		public static EventSystem current
		{
			get { return s_Systems.Count > 0 ? s_Systems[0] : null; }
			set { if (s_Systems.Remove(value)) s_Systems.Insert(0, value); }
		}

		[NonSerialized] private GameObject m_CurrentSelected;
		[NonSerialized] private bool m_SelectionGuard;
		private readonly List<Action> m_PointerQueue = new List<Action>();
		private readonly Dictionary<PointerEventData.InputButton, PointerEventData> m_Pointers = new Dictionary<PointerEventData.InputButton, PointerEventData>();
		[NonSerialized] private GameObject m_Hovered;

		public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }
		public bool alreadySelecting { get { return m_SelectionGuard; } }
		public BaseInputModule currentInputModule { get; private set; }

		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (m_SelectionGuard)
			{
				Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
				return;
			}
			if (selected == m_CurrentSelected) return;
			m_SelectionGuard = true;
			ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
			m_CurrentSelected = selected;
			ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
			m_SelectionGuard = false;
		}

		public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }

		protected override void OnEnable()
		{
			base.OnEnable();
			s_Systems.Add(this);
		}

		protected override void OnDisable()
		{
			if (currentInputModule != null) currentInputModule.DeactivateModule();
			currentInputModule = null;
			s_Systems.Remove(this);
			base.OnDisable();
		}

		protected virtual void Update()
		{
			if (current != this) return;
			var modules = new List<BaseInputModule>();
			foreach (BaseInputModule module in GetComponents<BaseInputModule>())
			{
				if (module.IsActive()) modules.Add(module);
			}
			foreach (BaseInputModule module in modules) module.UpdateModule();

			if (currentInputModule != null && !modules.Contains(currentInputModule)) ChangeModule(null);
			bool changed = false;
			foreach (BaseInputModule module in modules)
			{
				if (!module.ShouldActivateModule()) continue;
				if (module != currentInputModule) { ChangeModule(module); changed = true; }
				break;
			}
			if (currentInputModule == null && modules.Count > 0) { ChangeModule(modules[0]); changed = true; }
			if (!changed && currentInputModule != null) currentInputModule.Process();
			// Kept through the frame a module becomes active (it does not process then); dropped otherwise.
			if (!changed) m_PointerQueue.Clear();
		}

		private void ChangeModule(BaseInputModule module)
		{
			if (currentInputModule != null) currentInputModule.DeactivateModule();
			currentInputModule = module;
			if (module != null) module.ActivateModule();
		}

		#region Pointer input (host API)

		/// <summary>The pointer moves over <paramref name="over"/> (null: nothing); held buttons drag.</summary>
		public void PointerMove(GameObject over, Vector2 position, Vector3 worldPosition)
		{
			m_PointerQueue.Add(() => DoMove(over, position, worldPosition));
		}

		/// <summary>A button goes down over <paramref name="over"/>.</summary>
		public void PointerDown(GameObject over, Vector2 position, Vector3 worldPosition, PointerEventData.InputButton button)
		{
			m_PointerQueue.Add(() => DoDown(over, position, worldPosition, button));
		}

		/// <summary>A button goes up over <paramref name="over"/>: click, or drop and end of drag.</summary>
		public void PointerUp(GameObject over, Vector2 position, Vector3 worldPosition, PointerEventData.InputButton button)
		{
			m_PointerQueue.Add(() => DoUp(over, position, worldPosition, button));
		}

		/// <summary>Move onto the target, press and release there.</summary>
		public void PointerClick(GameObject target, Vector2 position, Vector3 worldPosition, PointerEventData.InputButton button)
		{
			PointerMove(target, position, worldPosition);
			PointerDown(target, position, worldPosition, button);
			PointerUp(target, position, worldPosition, button);
		}

		/// <summary>Delivers the queued pointer input; called by the active input module's Process.</summary>
		internal void ProcessPointerQueue()
		{
			var queued = m_PointerQueue.ToArray();
			m_PointerQueue.Clear();
			foreach (Action action in queued) action();
		}

		private PointerEventData GetPointer(PointerEventData.InputButton button, GameObject over, Vector2 position, Vector3 worldPosition)
		{
			PointerEventData data;
			if (!m_Pointers.TryGetValue(button, out data)) m_Pointers[button] = data = new PointerEventData(this) { button = button, position = position };
			data.delta = position - data.position;
			data.position = position;
			data.pointerCurrentRaycast = new RaycastResult { gameObject = over, worldPosition = worldPosition };
			return data;
		}

		private void DoMove(GameObject over, Vector2 position, Vector3 worldPosition)
		{
			PointerEventData left = GetPointer(PointerEventData.InputButton.Left, over, position, worldPosition);
			foreach (PointerEventData data in new List<PointerEventData>(m_Pointers.Values))
			{
				if (data != left) GetPointer(data.button, over, position, worldPosition);
				if (!data.held || data.pointerDrag == null) continue;
				if (!data.dragging)
				{
					ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
					data.dragging = true;
					// A drag ends the chance of a click.
					data.eligibleForClick = false;
				}
				if (data.pointerPress != data.pointerDrag)
				{
					ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
					data.pointerPress = null;
				}
				ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
			}
			Hover(left, over);
		}

		private void DoDown(GameObject over, Vector2 position, Vector3 worldPosition, PointerEventData.InputButton button)
		{
			PointerEventData data = GetPointer(button, over, position, worldPosition);
			Hover(data, over);
			data.held = true;
			data.eligibleForClick = true;
			data.dragging = false;
			data.delta = Vector2.zero;
			data.pressPosition = position;
			// Pressing anything that would not take the selection deselects.
			if (ExecuteEvents.GetEventHandler<ISelectHandler>(over) != m_CurrentSelected) SetSelectedGameObject(null, data);
			GameObject pressed = ExecuteEvents.ExecuteHierarchy(over, data, ExecuteEvents.pointerDownHandler);
			if (pressed == null) pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
			data.pointerPress = pressed;
			data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(over);
		}

		private void DoUp(GameObject over, Vector2 position, Vector3 worldPosition, PointerEventData.InputButton button)
		{
			PointerEventData data = GetPointer(button, over, position, worldPosition);
			if (!data.held) return;
			ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
			GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
			if (data.eligibleForClick && data.pointerPress != null && data.pointerPress == clickHandler)
				ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
			else if (data.dragging && data.pointerDrag != null)
				ExecuteEvents.ExecuteHierarchy(over, data, ExecuteEvents.dropHandler);
			if (data.dragging && data.pointerDrag != null) ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
			data.held = false;
			data.eligibleForClick = false;
			data.dragging = false;
			data.pointerPress = null;
			data.pointerDrag = null;
			Hover(data, over);
		}

		/// <summary>
		/// Exit for the old object and its parents, enter for the new object and its parents, up to the parent they share.
		/// </summary>
		private void Hover(PointerEventData data, GameObject over)
		{
			if (over == m_Hovered) return;
			Transform common = null;
			if (m_Hovered != null && over != null)
			{
				for (Transform t = over.transform; t != null && common == null; t = t.parent)
				{
					if (IsUnder(m_Hovered.transform, t)) common = t;
				}
			}
			if (m_Hovered != null)
			{
				for (Transform t = m_Hovered.transform; t != null && t != common; t = t.parent) ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerExitHandler);
			}
			m_Hovered = over;
			if (over != null)
			{
				for (Transform t = over.transform; t != null && t != common; t = t.parent) ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
			}
		}

		private static bool IsUnder(Transform child, Transform ancestor)
		{
			for (Transform t = child; t != null; t = t.parent)
			{
				if (t == ancestor) return true;
			}
			return false;
		}

		#endregion
	}
}
