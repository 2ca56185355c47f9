// Stand-in for Unity's Canvas, CanvasGroup, CanvasRenderer (UnityEngine) and GraphicRaycaster (UnityEngine.UI): state only.
namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

	/// <summary>Draws a UI element's graphic; nothing is drawn here.</summary>
	public class CanvasRenderer : Component { }

	public class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public int sortingOrder { get; set; }
	}

	/// <summary>
	/// Settings for the UI under it; Selectables below a group that is not interactable are not interactable.
	/// </summary>
	public class CanvasGroup : Behaviour
	{
		[SerializeField] private float m_Alpha = 1f;
		[SerializeField] private bool m_Interactable = true;
		[SerializeField] private bool m_BlocksRaycasts = true;

		public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
	}
}

namespace UnityEngine.UI
{
	public class GraphicRaycaster : EventSystems.UIBehaviour { }
}
