// Stand-in for the RTS camera asset's RtsCameraKeys: pans the RtsCamera on its object with the arrow keys.
using UnityEngine;

public class RtsCameraKeys : MonoBehaviour
{
	/// <summary>World units per second.</summary>
	public float PanSpeed = 20;

	private RtsCamera rtsCamera;

	private void Awake()
	{
		rtsCamera = GetComponent<RtsCamera>();
	}

	private void Update()
	{
		float x = (Input.GetKey(KeyCode.RightArrow) ? 1 : 0) - (Input.GetKey(KeyCode.LeftArrow) ? 1 : 0);
		float z = (Input.GetKey(KeyCode.UpArrow) ? 1 : 0) - (Input.GetKey(KeyCode.DownArrow) ? 1 : 0);
		if (x != 0 || z != 0)
		{
			rtsCamera.Pan(new Vector3(x, 0, z) * PanSpeed * Time.deltaTime);
		}
	}
}
