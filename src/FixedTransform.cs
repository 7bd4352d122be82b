/*
 * Pins an object's world rotation and position, whichever are enabled, to their values at Awake.
 * It reapplies them in LateUpdate each frame, undoing parent motion and changes made in Update.
 */
using Aircraft.UI;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;

public class FixedTransform : MonoBehaviour
{
    [SerializeField]
    protected bool Rotation = true;
    [SerializeField]
    protected bool Position = true;
    [SerializeField]
    protected bool KeepPositionY;
    
    protected Vector3 CachedRotation;
    protected Vector3 CachedPosition;   
    protected Transform CachedTransform;

    void Awake()
    {
        CachedTransform = transform;
        CachedRotation = CachedTransform.eulerAngles;
        CachedPosition = CachedTransform.position;
    }

    void LateUpdate()
    {
        if (Rotation)
        {
            CachedTransform.eulerAngles = CachedRotation;
        }
        // Position wins. KeepPositionY is only read when Position is off, and it restores y alone.
        if (Position)
        {
            CachedTransform.position = CachedPosition;
        }
        else if (KeepPositionY)
        {
            Vector3 pos = CachedTransform.position;
            pos.y = CachedPosition.y;
            CachedTransform.position = pos;
        }
    }
}
