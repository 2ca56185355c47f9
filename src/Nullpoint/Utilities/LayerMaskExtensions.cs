#region INCLUDES
using UnityEngine;
#endregion

#region NAMESPACE
namespace NullPoint.Utilities.Extensions
{
	public static class LayerMaskExtensions
	{
		/// <summary>
		/// True when the object's layer is one of the mask's layers.
		/// </summary>
		public static bool IsInLayerMask(this LayerMask mask, GameObject gameObject)
		{
			return (mask.value & (1 << gameObject.layer)) != 0;
		}
	}
}
#endregion
