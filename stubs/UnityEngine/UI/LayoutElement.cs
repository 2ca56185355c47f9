// Stand-in for Unity's UnityEngine.UI.LayoutElement: the preferred size a layout would use (no layout is computed).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class LayoutElement : UIBehaviour
	{
		[SerializeField] private float m_PreferredWidth = -1f;

		/// <summary>-1 means not set.</summary>
		public virtual float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; } }
	}
}
