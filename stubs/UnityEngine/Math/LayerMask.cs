// Stand-in for Unity's LayerMask: layer names (Unity's built-in ones plus the project's, from src/Layer.cs) and bit masks.
using System;

namespace UnityEngine
{
	public struct LayerMask
	{
		/// <summary>Layer names by index: Unity's built-in 0-5, then the project's user layers from 8.</summary>
		private static readonly string[] Names = BuildNames();

		private int m_Mask;

		public int value { get => m_Mask; set => m_Mask = value; }

		private static string[] BuildNames()
		{
			string[] names = new string[32];
			names[0] = "Default";
			names[1] = "TransparentFX";
			names[2] = "Ignore Raycast";
			names[4] = "Water";
			names[5] = "UI";
			string[] user = { "Entity", "Agent Ragdoll", "MoveTarget", "Projectile", "DeadEntity", "Floor", "Wall (Rendered)", "Door",
				"Damageable", "LOS Blocker", "InternalSystems", "Kill Plane", "Backdrop", "NavMesh Blocker", "Pickup", "Wall", "Fog of War" };
			Array.Copy(user, 0, names, 8, user.Length);
			return names;
		}

		/// <summary>Index of the named layer, or -1 when no layer has that name.</summary>
		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < Names.Length; i++)
			{
				if (Names[i] != null && Names[i] == layerName) return i;
			}
			return -1;
		}


		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string name in layerNames)
			{
				int layer = NameToLayer(name);
				if (layer != -1) mask |= 1 << layer;
			}
			return mask;
		}

		public static implicit operator int(LayerMask mask) => mask.m_Mask;
		public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };
	}
}
