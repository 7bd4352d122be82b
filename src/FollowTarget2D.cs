/*
 * Moves the object smoothly toward Target plus Offset with Vector2.SmoothDamp, in whichever of
 * Update, LateUpdate and FixedUpdate are enabled. y is held unless FixedY is false, and z is never
 * changed.
 */
using UnityEngine;

public class FollowTarget2D : MonoBehaviour
{
    public Transform Target;

    [Tooltip("Approximately the time it will take to reach the target. A smaller value will reach the target faster.")]
    public float SmoothTime;
    public Vector2 Offset;
    public bool FixedY = true;
    public bool UseUpdate = true;
    public bool UseFixedUpdate;
    public bool UseLateUpdate;

    /// <summary>
    /// The velocity state SmoothDamp carries between calls; enabling more than one update flag
    /// shares it.
    /// </summary>
    private Vector2 _velocity;

    private void Update()
    {
        if (UseUpdate)
        {
            Follow(Time.deltaTime);
        }
    }

    private void LateUpdate()
    {
        if (UseLateUpdate)
        {
            Follow(Time.deltaTime);
        }
    }

    private void FixedUpdate()
    {
        if (UseFixedUpdate)
        {
            Follow(Time.fixedDeltaTime);
        }
    }

    private void Follow(float deltaTime)
    {
        if (!Target)
        {
            return;
        }

        Vector3 temp = transform.position;
        temp = Vector2.SmoothDamp(temp, (Vector2) Target.position + Offset, ref _velocity, SmoothTime, Mathf.Infinity, deltaTime);

        if (FixedY)
        {
            temp.y = transform.position.y;
        }

        // The Vector2 result converts with a z of 0, so z is restored from the current position.
        temp.z = transform.position.z;
        transform.position = temp;
    }
}
