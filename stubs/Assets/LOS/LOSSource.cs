// Stand-in for the LOS asset's LOSSource: a camera's line-of-sight source, switched by enabling it (no visibility mask drawn).
using UnityEngine;

namespace LOS
{
	public class LOSSource : MonoBehaviour
	{
	}
}
