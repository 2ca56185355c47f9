using UnityEngine;

namespace Nullpoint.Start.Scenes
{
	/// <summary>
	/// The project's layer collision matrix that the level's combat relies on (Unity keeps it in the project settings):
	/// projectiles pass through bodies, sight volumes, pickups, markers and each other, and stop at hitboxes, walls and
	/// doors.
	/// </summary>
	public static class Combat
	{
		public static void Build()
		{
			foreach (int layer in new[] { Layer.Default, Layer.IgnoreRaycast, Layer.Entity, Layer.AgentRagdoll, Layer.MoveTarget,
				Layer.Projectile, Layer.DeadEntity, Layer.Pickup, Layer.FogOfWar })
			{
				Physics.IgnoreLayerCollision(Layer.Projectile, layer);
			}
		}
	}
}
