/*
 * Serializable description of one projectile type: prefab, spawn point and direction in the
 * shooter's local space, damage, speed and spread. Both methods convert the local values to world
 * space through the shooter's transform.
 */
using UnityEngine;

namespace Aircraft {
    [System.Serializable]
    public class ProjectileData {
        [SerializeField]
        public GameObject Prefab;
        [SerializeField]
        public Vector2 LocalSpawnPoint;
        [SerializeField]
        public Vector2 LocalDitrection = Vector2.right;

        [SerializeField]
        public float Damage;
        [SerializeField]
        public float Speed;
        [SerializeField]
        public float SpreadArc;

        public Vector3 GetWorldSpawn( Transform transf) {
            return transf.TransformPoint(LocalSpawnPoint);
        }

        /// <summary>
        /// The random angle is halved, so the whole arc is SpreadArc degrees: SpreadArc 10 gives
        /// ±5°. Passing false or a spread of 0 or less gives the exact direction.
        /// </summary>
        public Vector2 GetWorldDirection( Transform transf,bool applyModifications = true) {
            if (applyModifications && SpreadArc > 0) {
                return transf.TransformDirection(Quaternion.Euler(0, 0, Random.Range(-SpreadArc, SpreadArc) / 2) * LocalDitrection).normalized;
            } else {
                return transf.TransformDirection(LocalDitrection).normalized;
            }
        }

    }
}
