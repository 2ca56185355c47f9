// Stand-in for the RTS camera asset's RtsCamera: keeps its camera looking down at a target point within bounds.
using UnityEngine;

/// <summary>
/// Each frame places its transform Distance away from CameraTarget, tilted down by Tilt and turned
/// by Rotation, looking at it. The look point is kept within MinBounds..MaxBounds. JumpTo glides
/// the look point to a transform's position (JumpSpeed per second of the way left), or moves it
/// there at once when snap is set.
/// </summary>
public class RtsCamera : MonoBehaviour
{
	public Transform CameraTarget;
	public Vector3 MinBounds = new Vector3(-1000, -1000, -1000);
	public Vector3 MaxBounds = new Vector3(1000, 1000, 1000);
	public float Distance = 20;
	public float Tilt = 50;
	public float Rotation;
	public float JumpSpeed = 5;

	private Vector3 jumpGoal;
	private bool jumping;

	private void Awake()
	{
		if (CameraTarget == null)
		{
			CameraTarget = new GameObject(name + " Target").transform;
		}
	}

	public void JumpTo(Transform target)
	{
		JumpTo(target, false);
	}

	public void JumpTo(Transform target, bool snap)
	{
		jumpGoal = target.position;
		jumping = !snap;
		if (snap)
		{
			CameraTarget.position = Clamp(jumpGoal);
		}
	}

	/// <summary>
	/// Moves the look point by delta, given in the camera's turned frame (x right, z ahead).
	/// </summary>
	internal void Pan(Vector3 delta)
	{
		jumping = false;
		CameraTarget.position = Clamp(CameraTarget.position + Quaternion.Euler(0, Rotation, 0) * delta);
	}

	private void LateUpdate()
	{
		Vector3 look = CameraTarget.position;
		if (jumping)
		{
			look = Vector3.Lerp(look, jumpGoal, JumpSpeed * Time.deltaTime);
			if ((look - jumpGoal).sqrMagnitude < 0.0001f)
			{
				look = jumpGoal;
				jumping = false;
			}
		}
		look = Clamp(look);
		CameraTarget.position = look;
		Quaternion rotation = Quaternion.Euler(Tilt, Rotation, 0);
		transform.rotation = rotation;
		transform.position = look - rotation * Vector3.forward * Distance;
	}

	private Vector3 Clamp(Vector3 p)
	{
		return new Vector3(Mathf.Clamp(p.x, MinBounds.x, MaxBounds.x), Mathf.Clamp(p.y, MinBounds.y, MaxBounds.y), Mathf.Clamp(p.z, MinBounds.z, MaxBounds.z));
	}
}
