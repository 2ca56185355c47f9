#region INCLUDES
using System.Collections.Generic;
using UnityEngine;
#endregion

#region NAMESPACE
namespace RENNOTIA.Nullpoint
{
	/// <summary>
	/// Extension methods the game calls on game objects and lists.
	/// </summary>
	public static class NullpointExtensions
	{
		/// <summary>
		/// The object's place in the hierarchy for messages, e.g. "Level/Tile 3/Door".
		/// </summary>
		public static string GetNodePath(this GameObject gameObject)
		{
			string path = gameObject.name;
			for (Transform parent = gameObject.transform.parent; parent != null; parent = parent.parent)
			{
				path = parent.name + "/" + path;
			}
			return path;
		}

		/// <summary>
		/// Drops the " (Clone)" suffixes Instantiate adds to a copy's name.
		/// </summary>
		public static void CleanName(this GameObject gameObject)
		{
			gameObject.name = gameObject.name.Replace("(Clone)", string.Empty).Trim();
		}

		/// <summary>
		/// Moves the object under 'parent', keeping its world position and rotation.
		/// </summary>
		public static void ReparentTo(this GameObject gameObject, GameObject parent)
		{
			gameObject.transform.SetParent(parent.transform, true);
		}

		/// <summary>
		/// Shuffles the list in place (Fisher-Yates on Unity's random state).
		/// </summary>
		public static void ShuffleList<T>(this List<T> list)
		{
			for (int i = list.Count - 1; i > 0; --i)
			{
				int j = Random.Range(0, i + 1);
				T swap = list[i];
				list[i] = list[j];
				list[j] = swap;
			}
		}
	}
}
#endregion
