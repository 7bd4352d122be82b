/*
 * Aims the inherited per-frame rotation at the player's plane, read again through GameMaster.Plane
 * on every call.
 */
using UnityEngine;

namespace Aircraft
{
    public class LookAtPlayer : LookAt
    {
        protected override Transform GetTarget()
        {
            return GameMaster.Plane.CachedTransform;
        }
    }
}
