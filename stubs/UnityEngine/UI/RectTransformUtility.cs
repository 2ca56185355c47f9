// Stand-in for Unity's RectTransformUtility: screen points to a rectangle's local space, for an overlay canvas.
namespace UnityEngine
{
	public static class RectTransformUtility
	{
		/// <summary>
		/// On an overlay canvas screen space is world space, so the local point is the screen point
		/// taken into the rectangle's transform.
		/// </summary>
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = rect.InverseTransformPoint(screenPoint);
			return true;
		}
	}
}
