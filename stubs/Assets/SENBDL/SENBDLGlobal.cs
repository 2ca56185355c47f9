// Stand-in for the SENBDL bloom demo's SENBDLGlobal and main cube: the glow colour the demo's orbiting cubes follow.
using UnityEngine;

public static class SENBDLGlobal
{
	/// <summary>The demo's main cube, set when it wakes.</summary>
	public static SENBDLMainCube mainCube;
}

public class SENBDLMainCube : MonoBehaviour
{
	public Color glowColor = Color.white;

	private void Awake()
	{
		SENBDLGlobal.mainCube = this;
	}
}
