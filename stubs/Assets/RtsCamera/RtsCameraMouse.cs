// Stand-in for the RTS camera asset's RtsCameraMouse: pans the RtsCamera on its object by dragging with the middle mouse button.
using UnityEngine;

public class RtsCameraMouse : MonoBehaviour
{
	/// <summary>World units per pixel dragged.</summary>
	public float PanSpeed = 0.05f;

	private RtsCamera rtsCamera;
	private Vector3 lastMousePosition;

	private void Awake()
	{
		rtsCamera = GetComponent<RtsCamera>();
	}

	private void Update()
	{
		Vector3 mouse = Input.mousePosition;
		if (Input.GetMouseButton(2))
		{
			Vector3 moved = mouse - lastMousePosition;
			rtsCamera.Pan(new Vector3(-moved.x, 0, -moved.y) * PanSpeed);
		}
		lastMousePosition = mouse;
	}
}
