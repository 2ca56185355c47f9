/*
 * Pans the object across the X-Z plane each LateUpdate. It moves when the mouse is near a screen
 * edge and when a set number of touches drag together, then optionally clamps the position to a
 * rectangle.
 */
using UnityEngine;

[AddComponentMenu("Simple Tools/Simple Camera Mover")]
public class SimpleCameraMover : MonoBehaviour
{
    public bool useTouch;
    public bool invertXTouch;
    public bool invertZTouch;
    public bool limitArea;
    public bool useMouseBorder = true;
    public float borderDistance = 100;
    public float mouseSpeed = 20;
    public int touchCount = 2;
    public float touchSpeed = 2;
    public Vector2 xArea = new Vector2(-100, 100);
    public Vector2 zArea = new Vector2(-100, 100);

    void LateUpdate()
    {
        if (useMouseBorder)
        {
            Vector3 moveVec = Vector3.zero;
            // Speed rises linearly toward the edge. With borderDistance 100 and mouseSpeed 20, x =
            // 25 gives 20 × 75/100 = 15 units per second leftward. Min caps the factor at 1 when
            // the cursor is past the screen edge.
            if (Input.mousePosition.x < borderDistance)
            {
                moveVec.x -= mouseSpeed * (Mathf.Min(borderDistance, borderDistance - Input.mousePosition.x) / borderDistance);
            }
            else if (Input.mousePosition.x > (Screen.width - borderDistance))
            {
                moveVec.x += mouseSpeed * (Mathf.Min(borderDistance, borderDistance - (Screen.width - Input.mousePosition.x)) / borderDistance);
            }
            // Screen Y maps to world Z, so the cursor near the top edge moves the object toward
            // +Z.
            if (Input.mousePosition.y < borderDistance)
            {
                moveVec.z -= mouseSpeed * (Mathf.Min(borderDistance, borderDistance - Input.mousePosition.y) / borderDistance);
            }
            else if (Input.mousePosition.y > (Screen.height - borderDistance))
            {
                moveVec.z += mouseSpeed * (Mathf.Min(borderDistance, borderDistance - (Screen.height - Input.mousePosition.y)) / borderDistance);
            }
            transform.position += moveVec * Time.deltaTime;
        }

        // Movement needs exactly touchCount touches. The per-frame pixel deltas are averaged, so
        // two fingers dragging 10 and 20 pixels right give 15.
        if (useTouch && Input.touchCount == touchCount)
        {
            Vector3 moveVec = Vector3.zero;
            for (int a = 0; a < touchCount; a++)
            {
                moveVec.x += Input.touches[a].deltaPosition.x;
                moveVec.z += Input.touches[a].deltaPosition.y;
            }
            moveVec /= touchCount;
            if (invertXTouch)
                moveVec.x = -moveVec.x;
            if (invertZTouch)
                moveVec.z = -moveVec.z;

            transform.position += moveVec * touchSpeed * Time.deltaTime;
        }

        if (limitArea)
        {
            CheckBounds();
        }
    }
    public void CheckBounds()
    {
        var newPos = transform.position;
        // Max runs before Min, so if a range's x exceeds its y, Min wins and the position ends at
        // the range's y.
        newPos.x = Mathf.Max(newPos.x, xArea.x);
        newPos.x = Mathf.Min(newPos.x, xArea.y);
        newPos.z = Mathf.Max(newPos.z, zArea.x);
        newPos.z = Mathf.Min(newPos.z, zArea.y);
        transform.position = newPos;
    }
}
