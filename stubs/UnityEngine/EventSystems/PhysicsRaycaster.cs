// Stand-in for Unity's UnityEngine.EventSystems.PhysicsRaycaster: the layers of world objects that pointer events reach through its camera.
namespace UnityEngine.EventSystems
{
	/// <summary>
	/// Sits on a camera; the host casts the pointer's ray through it on the layers of <see cref="finalEventMask"/>.
	/// </summary>
	[RequireComponent(typeof(Camera))]
	public class PhysicsRaycaster : UIBehaviour
	{
		[SerializeField] private LayerMask m_EventMask = -1;

		public LayerMask eventMask { get { return m_EventMask; } set { m_EventMask = value; } }

		/// <summary>The event mask within what the camera draws.</summary>
		public int finalEventMask
		{
			get
			{
				Camera cam = GetComponent<Camera>();
				return cam != null ? cam.cullingMask & m_EventMask : (int)m_EventMask;
			}
		}
	}
}
