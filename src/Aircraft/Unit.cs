/*
 * Unit that sits at a normalized position on a GoSpline, moves along it through MovenOnSpline and
 * can turn to face the direction of travel. Activating or deactivating it switches every
 * UnitAspect found on it or its children, collected once in Awake; deactivation also zeroes its
 * rotation. Kill spawns an optional pooled wreck that jumps away from the damage source, then
 * credits the kill's rewards through GameMaster.OnUnitDied.
 */
using UnityEngine;

namespace Aircraft
{
    public class Unit : PlayableElement
    {
        [SerializeField]
        protected UnitMockup DestroyedMockup;

        /// <summary>
        /// Reward values read by GameMaster.OnUnitDied when the unit is killed.
        /// </summary>
        [SerializeField]
        public int ExpOnKill;

        [SerializeField]
        public int ScoreOnKill;

        [SerializeField]
        public int MoneyOnKill;

        [SerializeField]
        public int DamageDoneOnKill;

        [SerializeField]
        protected bool LookOnPath;

        /// <summary>
        /// Normalized 0–1 position on Spline; MovenOnSpline clamps it before storing.
        /// </summary>
        public float PositionOnSpline;
        public GoSpline Spline;
        protected UnitAspect[] Aspects;

        protected override void Awake()
        {
            base.Awake();
            CollectAspects();
        }

        public override void Kill(Vector2 damageFrom)
        {
            base.Kill(damageFrom);
            SpawnMockUp(damageFrom);
            GameMaster.OnUnitDied(this);
        }

        void SpawnMockUp(Vector2 damageFrom)
        {
            if (!DestroyedMockup)
                return;

            var mockup = PoolManager.Get<UnitMockup>(DestroyedMockup.gameObject);
            // Example: a unit at x 5 hit from x 7 gives dir.x of -2, so the wreck jumps toward
            // negative x, away from the hit.
            var dir = (Vector2) CachedTransform.position - damageFrom;
            mockup.Jump(CachedTransform.position, dir.x);
        }

        public void MovenOnSpline(float f)
        {
            PositionOnSpline = Mathf.Clamp01(f);
            var pos = GetPointOnPath(PositionOnSpline);

            // Facing is set toward the new point before the move, so the unit turns toward where
            // it is about to go.
            if (LookOnPath)
                AlignLookRotation(pos);

            SetPosition(pos);
        }

        public virtual void Initialize(float posOnSpline, GoSpline spline, float unitsZ)
        {
            PositionOnSpline = posOnSpline;
            Spline = spline;
            // Z is set before sampling, because GetPointOnPath copies the transform's current z
            // into the point.
            Utils.SetZ(CachedTransform, unitsZ);

            var pos = GetPointOnPath(PositionOnSpline);
            SetGoundPosition(pos);

            if (LookOnPath)
                InitializeLookRotation();
        }

        void SetPosition(Vector3 pos)
        {
            // A non-static rigidbody is moved through MovePosition so the physics engine carries
            // it; otherwise the transform is placed directly.
            if (CachedRigidbody && !gameObject.isStatic)
                CachedRigidbody.MovePosition(pos);
            else
                SetGoundPosition(pos);
        }

        Vector3 GetPointOnPath(float f)
        {
            var pos = Spline.getPointOnPath(Mathf.Clamp01(f));
            pos.z = CachedTransform.position.z;
            return pos;
        }

        void AlignLookRotation(Vector3 pointOnPath)
        {
            // The 180-degree shift follows the sign of the x scale, so the facing matches the
            // unit's horizontal flip.
            var angleShift = CachedTransform.localScale.x > 0 ? 180 : 0;
            CachedTransform.rotation = Utils.LookAt2D(CachedTransform, pointOnPath, angleShift);
        }

        void InitializeLookRotation()
        {
            // Faces a point slightly behind the start. Example: at 0.5 it looks at 0.498; at 0 the
            // clamp returns the same point, so it looks at its own position.
            var pos = GetPointOnPath(PositionOnSpline - 0.002f);
            AlignLookRotation(pos);
        }

        public virtual void SetGoundPosition(Vector3 pos)
        {
            CachedTransform.position = pos;
        }

        void CollectAspects()
        {
            // Collected once, so aspects added after Awake are not switched.
            Aspects = GetComponentsInChildren<UnitAspect>();
        }

        protected override void Activate()
        {
            base.Activate();
            SetAspcetsActive(true);
        }

        protected override void Deactivate()
        {
            base.Deactivate();
            SetAspcetsActive(false);
            // Rotation is cleared so a reused unit starts upright.
            CachedTransform.eulerAngles = Vector3.zero;
        }

        void SetAspcetsActive(bool isActive)
        {
            foreach (var aspect in Aspects)
            {
                aspect.SetActive(isActive);
            }
        }
    }
}
