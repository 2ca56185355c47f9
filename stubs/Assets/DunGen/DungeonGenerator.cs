// Stand-in for DunGen's DungeonGenerator: builds a level from a DungeonFlow and a seed, joining tile prefabs doorway to doorway.
using System;
using System.Collections.Generic;
using DunGen.Graph;
using UnityEngine;

namespace DunGen
{
	public enum GenerationStatus
	{
		NotStarted,
		Generating,
		Complete,
		Failed
	}

	/// <summary>
	/// Generate lays the main path and its branches with a System.Random seeded by Seed (a new seed is
	/// drawn first when ShouldRandomizeSeed), so a seed always gives the same level. A tile is joined
	/// by turning it in quarter turns until one of its doorways faces an unused doorway of the tile
	/// before it, then moving it so the two meet; a placement whose bounds would overlap a placed
	/// tile is not used. When the main path cannot be completed the level is cleared and laid again,
	/// up to MaxAttemptCount times. Tiles are created under Root.
	/// </summary>
	[Serializable]
	public class DungeonGenerator
	{
		public DungeonFlow DungeonFlow;
		public int Seed;
		public bool ShouldRandomizeSeed = true;
		public int MaxAttemptCount = 20;
		public GameObject Root;

		/// <summary>Prefab picks tried for each tile before it counts as failed.</summary>
		private const int PicksPerTile = 10;

		[NonSerialized]
		private System.Random random;
		[NonSerialized]
		private readonly List<Placed> placed = new List<Placed>();
		[NonSerialized]
		private readonly Dictionary<GameObject, Template> templates = new Dictionary<GameObject, Template>();

		public GenerationStatus Status { get; private set; }

		#region Placement records

		/// <summary>A tile prefab as seen from its root: bounds and doorway poses.</summary>
		private class Template
		{
			public GameObject Prefab;
			public Bounds Bounds;
			public Vector3[] DoorPositions;
			public float[] DoorYaws;
		}

		private class Placed
		{
			public Template Template;
			public int Turns;
			public Vector3 Position;
			public Tile Tile;
			public Doorway[] Doorways;
			public TilePlacementData Data;
			/// <summary>The doorway joined to the tile before it; null on the first tile.</summary>
			public Doorway Entrance;
		}

		#endregion

		public void Generate()
		{
			Status = GenerationStatus.Generating;
			if (ShouldRandomizeSeed)
			{
				Seed = UnityEngine.Random.Range(0, int.MaxValue);
			}
			random = new System.Random(Seed);
			if (Root == null)
			{
				Root = new GameObject("Dungeon");
			}

			for (int attempt = 0; attempt < MaxAttemptCount; attempt++)
			{
				Clear();
				List<Placed> mainPath = BuildMainPath();
				if (mainPath == null)
				{
					continue;
				}
				BuildBranches(mainPath);
				Finish();
				Status = GenerationStatus.Complete;
				return;
			}
			Clear();
			Debug.LogError("DunGen: failed to generate a dungeon from seed " + Seed + " after " + MaxAttemptCount + " attempts");
			Status = GenerationStatus.Failed;
		}

		private void Clear()
		{
			foreach (Placed p in placed)
			{
				UnityEngine.Object.DestroyImmediate(p.Tile.gameObject);
			}
			placed.Clear();
		}

		#region Layout

		private List<Placed> BuildMainPath()
		{
			int length = Math.Max(2, DungeonFlow.Length.GetRandom(random));
			List<Placed> mainPath = new List<Placed>();
			for (int i = 0; i < length; i++)
			{
				List<TileSet> sets = i == 0 ? DungeonFlow.StartTileSets : i == length - 1 ? DungeonFlow.GoalTileSets : DungeonFlow.TileSets;
				Placed p = i == 0 ? PlaceFirst(sets) : Attach(mainPath[i - 1], sets);
				if (p == null)
				{
					return null;
				}
				p.Data.IsOnMainPath = true;
				p.Data.PathDepth = i;
				p.Data.NormalizedPathDepth = i / (float)(length - 1);
				mainPath.Add(p);
			}
			return mainPath;
		}

		private void BuildBranches(List<Placed> mainPath)
		{
			for (int i = 0; i < mainPath.Count - 1; i++)
			{
				int branches = DungeonFlow.BranchCount.GetRandom(random);
				for (int b = 0; b < branches; b++)
				{
					int depth = DungeonFlow.BranchingDepth.GetRandom(random);
					Placed from = mainPath[i];
					for (int d = 0; d < depth; d++)
					{
						Placed p = Attach(from, DungeonFlow.BranchTileSets);
						if (p == null)
						{
							break;
						}
						p.Data.PathDepth = mainPath[i].Data.PathDepth;
						p.Data.NormalizedPathDepth = mainPath[i].Data.NormalizedPathDepth;
						p.Data.BranchDepth = d;
						p.Data.NormalizedBranchDepth = depth > 1 ? d / (float)(depth - 1) : 0;
						from = p;
					}
				}
			}
		}

		private Placed PlaceFirst(List<TileSet> sets)
		{
			Template t = PickTemplate(sets);
			if (t == null)
			{
				return null;
			}
			return Place(t, 0, Root.transform.position);
		}

		/// <summary>
		/// Places a tile from the sets against an unused doorway of from, trying doorway pairs in a
		/// random order; null when no pick fits.
		/// </summary>
		private Placed Attach(Placed from, List<TileSet> sets)
		{
			for (int pick = 0; pick < PicksPerTile; pick++)
			{
				Template t = PickTemplate(sets);
				if (t == null)
				{
					return null;
				}
				foreach (int i in Shuffled(from.Doorways.Length))
				{
					if (from.Doorways[i].ConnectedDoorway != null)
					{
						continue;
					}
					Vector3 target = from.Position + Turn(from.Template.DoorPositions[i], from.Turns);
					float facing = from.Turns * 90 + from.Template.DoorYaws[i] + 180;
					foreach (int j in Shuffled(t.DoorPositions.Length))
					{
						int turns = Mod4(Mathf.RoundToInt((facing - t.DoorYaws[j]) / 90f));
						Vector3 position = target - Turn(t.DoorPositions[j], turns);
						if (Overlaps(Turn(t.Bounds, turns, position)))
						{
							continue;
						}
						Placed p = Place(t, turns, position);
						p.Doorways[j].ConnectedDoorway = from.Doorways[i];
						from.Doorways[i].ConnectedDoorway = p.Doorways[j];
						p.Entrance = p.Doorways[j];
						return p;
					}
				}
			}
			return null;
		}

		private Placed Place(Template t, int turns, Vector3 position)
		{
			GameObject go = UnityEngine.Object.Instantiate(t.Prefab, position, Quaternion.Euler(0, turns * 90, 0));
			go.transform.SetParent(Root.transform, true);
			Placed p = new Placed
			{
				Template = t,
				Turns = turns,
				Position = position,
				Tile = go.GetComponent<Tile>(),
				Doorways = go.GetComponentsInChildren<Doorway>(),
				Data = new TilePlacementData { Bounds = Turn(t.Bounds, turns, position) }
			};
			placed.Add(p);
			return p;
		}

		/// <summary>
		/// Fills each tile's placement data, settles its doorways and props and adds its trigger volume;
		/// then each joined pair of doorways gets one door, a random prefab of the entrance's DoorPrefabs
		/// or else of the doorway it joins, placed on that doorway as its child.
		/// </summary>
		private void Finish()
		{
			foreach (Placed p in placed)
			{
				TilePlacementData data = p.Data;
				foreach (Doorway doorway in p.Doorways)
				{
					doorway.Tile = p.Tile;
					bool used = doorway.ConnectedDoorway != null;
					(used ? data.UsedDoorways : data.UnusedDoorways).Add(doorway);
					foreach (GameObject go in used ? doorway.AddWhenNotInUse : doorway.AddWhenInUse)
					{
						if (go != null)
						{
							UnityEngine.Object.DestroyImmediate(go);
						}
					}
				}
				p.Tile.Placement = data;
				foreach (LocalPropSet props in p.Tile.GetComponentsInChildren<LocalPropSet>())
				{
					props.Process(random);
				}
				p.Tile.AddTriggerVolume();
			}
			foreach (Placed p in placed)
			{
				Doorway doorway = p.Entrance != null && p.Entrance.DoorPrefabs.Count == 0 ? p.Entrance.ConnectedDoorway : p.Entrance;
				if (doorway != null && doorway.DoorPrefabs.Count > 0)
				{
					GameObject door = UnityEngine.Object.Instantiate(doorway.DoorPrefabs[random.Next(doorway.DoorPrefabs.Count)], doorway.transform.position, doorway.transform.rotation);
					door.transform.SetParent(doorway.transform, true);
				}
			}
		}

		#endregion

		#region Helpers

		private Template PickTemplate(List<TileSet> sets)
		{
			List<GameObjectChance> entries = new List<GameObjectChance>();
			foreach (TileSet set in sets)
			{
				entries.AddRange(set.TileWeights.Weights);
			}
			int i = GameObjectChanceTable.Pick(entries, random, null);
			if (i < 0)
			{
				return null;
			}
			GameObject prefab = entries[i].Value;
			Template t;
			if (!templates.TryGetValue(prefab, out t))
			{
				t = new Template { Prefab = prefab };
				Transform root = prefab.transform;
				bool any = false;
				foreach (Collider c in prefab.GetComponentsInChildren<Collider>())
				{
					Bounds b = new Bounds(root.InverseTransformPoint(c.bounds.min), Vector3.zero);
					b.Encapsulate(root.InverseTransformPoint(c.bounds.max));
					if (any)
					{
						t.Bounds.Encapsulate(b);
					}
					else
					{
						t.Bounds = b;
					}
					any = true;
				}
				Doorway[] doorways = prefab.GetComponentsInChildren<Doorway>();
				t.DoorPositions = new Vector3[doorways.Length];
				t.DoorYaws = new float[doorways.Length];
				for (int d = 0; d < doorways.Length; d++)
				{
					t.DoorPositions[d] = root.InverseTransformPoint(doorways[d].transform.position);
					t.DoorYaws[d] = doorways[d].transform.eulerAngles.y - root.eulerAngles.y;
				}
				templates.Add(prefab, t);
			}
			return t;
		}

		private int[] Shuffled(int count)
		{
			int[] order = new int[count];
			for (int i = 0; i < count; i++)
			{
				order[i] = i;
			}
			for (int i = count - 1; i > 0; i--)
			{
				int j = random.Next(i + 1);
				int swap = order[i];
				order[i] = order[j];
				order[j] = swap;
			}
			return order;
		}

		private static int Mod4(int turns)
		{
			return ((turns % 4) + 4) % 4;
		}

		/// <summary>
		/// v turned by quarter turns about the vertical axis (clockwise seen from above, as Unity's yaw).
		/// </summary>
		private static Vector3 Turn(Vector3 v, int turns)
		{
			switch (turns)
			{
				case 1: return new Vector3(v.z, v.y, -v.x);
				case 2: return new Vector3(-v.x, v.y, -v.z);
				case 3: return new Vector3(-v.z, v.y, v.x);
				default: return v;
			}
		}

		private static Bounds Turn(Bounds b, int turns, Vector3 offset)
		{
			Bounds result = new Bounds(Turn(b.min, turns) + offset, Vector3.zero);
			result.Encapsulate(Turn(b.max, turns) + offset);
			return result;
		}

		/// <summary>
		/// Whether b overlaps a placed tile on the floor plan by more than a sliver (touching tiles do
		/// not overlap) at heights that meet.
		/// </summary>
		private bool Overlaps(Bounds b)
		{
			const float margin = 0.05f;
			foreach (Placed p in placed)
			{
				Bounds o = p.Data.Bounds;
				if (b.min.x + margin < o.max.x && b.max.x - margin > o.min.x &&
					b.min.y <= o.max.y && b.max.y >= o.min.y &&
					b.min.z + margin < o.max.z && b.max.z - margin > o.min.z)
				{
					return true;
				}
			}
			return false;
		}

		#endregion
	}
}
