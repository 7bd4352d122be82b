/*
 * Wreck left behind when a unit dies. Jump places it at the unit's position and tweens it along a
 * short arched GoSpline away from the hit, optionally continuing down past the screen. With
 * LookOnDamageSource it also flips its x scale and the TweenRotation target to match the
 * direction. Deactivate destroys a running path tween, so a wreck returned to the pool stops
 * moving. Start turns off the position check on ActivationDetecor.
 */
using UnityEngine;

namespace Aircraft
{
    public class UnitMockup : PlayableElement
    {
        [SerializeField]
        protected float JumpAmplitude = 0.1f;

        [SerializeField]
        protected float JumpDistance = 0.3f;

        [SerializeField]
        protected float JumpDuration = 0.5f;

        [SerializeField]
        protected GoEaseType Ease = GoEaseType.CubicOut;

        [SerializeField]
        protected bool FallOffScreen;

        [SerializeField]
        protected float OffscreenOffset = 3;

        [SerializeField]
        protected bool LookOnDamageSource;

        [HideInInspector]
        public GoSpline PathSpline;

        protected GoTween PathTween;

        void Start()
        {
            // Position checks are switched off for this wreck.
            ActivationDetecor.RequirePositionCheck = false;
        }

        public virtual void Jump(Vector3 from, float direction)
        {
            CachedTransform.position = from;

            if (LookOnDamageSource)
            {
                SetLookDirection(direction);
                AdaptTween(direction);
            }

            var points = GeneratePath(from, direction);
            PathSpline = new GoSpline(points);
            // The path tween runs for JumpDuration with the configured ease.
            PathTween = Go.to(CachedTransform, JumpDuration, new GoTweenConfig().positionPath(PathSpline).setEaseType(Ease));
            PathTween.play();
        }

        void AdaptTween(float direction)
        {
            var tween = GetComponent<TweenRotation>();

            if (!tween)
                return;

            tween.ResetToBeginning();
            // Keeps the rotation's magnitude and sets its sign from the direction. Example: to.z
            // 30 with a positive direction becomes -30.
            tween.to.z = -Mathf.Abs(tween.to.z) * Mathf.Sign(direction);
            tween.PlayForward();
        }

        void SetLookDirection(float direction)
        {
            var scale = CachedTransform.localScale;
            // Example: scale.x -1 with direction 2 becomes 1.
            scale.x = Mathf.Abs(scale.x) * Mathf.Sign(direction);
            CachedTransform.localScale = scale;
        }

        protected override void Deactivate()
        {
            base.Deactivate();

            if (PathTween != null && PathTween.state == GoTweenState.Running)
                PathTween.destroy();
        }

        /// <summary>
        /// The first point is repeated at 0 and 1 and the last point is repeated, giving the curve
        /// a control point at each end. Example: from (0,0), direction 1, JumpDistance 0.3 and
        /// JumpAmplitude 0.1 give mid (0.15,0.1) and to (0.3,0).
        /// </summary>
        Vector3[] GeneratePath(Vector3 from, float direction)
        {
            var to = from;
            to.x += Mathf.Sign(direction) * JumpDistance;

            var mid = from + (to - from) * 0.5f;
            mid.y += JumpAmplitude;

            var size = FallOffScreen ? 7 : 5;
            var points = new Vector3[size];
            points[0] = points[1] = from;
            points[2] = mid;
            points[3] = to;

            if (FallOffScreen)
            {
                var yScale = OffscreenOffset * 0.5f;
                // xScale uses the raw direction, not its sign, so a larger horizontal offset
                // spreads the fall further. Example: with OffscreenOffset 3 and direction 1, the
                // points continue to (0.6,-1.5) and then (0.9,-3).
                var xScale = JumpDistance * direction;
                to.y -= yScale;
                to.x += xScale;
                points[4] = to;
                to.x += xScale;
                to.y -= yScale;
                points[5] = points[6] = to;
            }
            else
            {
                points[4] = to;
            }

            return points;
        }
    }
}
