// Stand-in for the LOS asset's LOSSourceCube: an all-round line-of-sight source, switched by enabling it (no visibility mask drawn).
using UnityEngine;

namespace LOS
{
	public class LOSSourceCube : MonoBehaviour
	{
	}
}
