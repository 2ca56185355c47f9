/*
 * Each frame, moves this object to its target's x and z while keeping its own y, and does nothing
 * without a target.
 */
using UnityEngine;
public class ParalaxBackground : MonoBehaviour {

    public Transform FollowTarget;
    public float ScaleOffset = 0;
    Vector3 newPos;

    /// <summary>
    /// Runs after all Update calls, so the target's position for this frame is already applied.
    /// </summary>
    void LateUpdate()
    {
        if (FollowTarget != null)
        {
            newPos = new Vector3(FollowTarget.position.x, transform.position.y, FollowTarget.position.z);
            transform.position = newPos;
        }
    }

}
