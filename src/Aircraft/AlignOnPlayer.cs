/*
 * Rotates a unit toward the player's plane with a timed slerp and can then turn it back, reporting
 * each phase through callbacks. LookLerped starts a coroutine that runs LerpRotationToPlayer and
 * waits the same duration before firing onRotationEnd. In ping-pong mode it then waits half a
 * second, runs LerpRotation back to the starting rotation and fires onPingPongEnd. Both lerp
 * helpers store their timer in _timer, and SetActive(false) disposes that timer after stopping
 * coroutines. _aimPosition is shared between the tracking tick and the editor gizmo, which draws a
 * line only while the value is non-zero.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Aircraft
{
    public class AlignOnPlayer : UnitAspect
    {
        /// <summary>
        /// Extra angle passed to LookAt2D, applied only when the caller's scaleSign is positive.
        /// </summary>
        [SerializeField]
        protected float AngleShift;

        /// <summary>
        /// Added to the plane's x each tick, so the aim point sits that far ahead of or behind the
        /// plane horizontally.
        /// </summary>
        [SerializeField]
        protected float AimOffset;

        /// <summary>
        /// When set, every tracking tick clamps the local z Euler angle (as Unity reports it) into
        /// MinLocalAngle..MaxLocalAngle after the slerp.
        /// </summary>
        [SerializeField]
        protected bool UseAngleConstrains;

        [SerializeField]
        protected float MinLocalAngle;

        [SerializeField]
        protected float MaxLocalAngle;

        /// <summary>
        /// Captured in Awake and written back on every SetActive call, whether activating or
        /// deactivating.
        /// </summary>
        protected Quaternion InitialRotation;
        DummyTimer _timer;
        Vector3 _aimPosition;

        void Awake()
        {
            InitialRotation = CachedTransform.rotation;
        }

        void OnDestroy()
        {
            StopAllCoroutines();
        }

        public override void SetActive(bool isActive)
        {
            base.SetActive(isActive);
            // Restoring the rotation before any stop means a reactivated unit starts from its
            // captured pose, not from wherever a lerp left it.
            CachedTransform.rotation = InitialRotation;

            if (!isActive)
            {
                StopAllCoroutines();
                if (_timer != null)
                    _timer.Dispose();
            }
        }

        public virtual void LookLerped(float duration, Action onRotationEnd, Action onPingPongEnd, float scaleSign, bool pingPong = false)
        {
            StartCoroutine(LookLerpedRoutine(duration, onRotationEnd, onPingPongEnd, scaleSign, pingPong));
        }

        protected IEnumerator LookLerpedRoutine(float duration, Action onRotationEnd, Action onPingPongEnd, float scaleSign, bool pingPong = false)
        {
            // If the plane's transform is gone, both callbacks fire at once so the caller's
            // sequence still completes.
            var target = GameMaster.Plane.CachedTransform;

            if (!target)
            {
                onRotationEnd();
                onPingPongEnd();
                yield break;
            }

            var initialRotation = CachedTransform.rotation;

            // Computed once from the plane's position at the start; the return leg slerps from
            // this rotation, not from the one the tracking lerp actually reached.
            var lookRotation = Utils.LookAt2D(CachedTransform, target.position, scaleSign > 0 ? AngleShift : 0);

            // The rotation itself is driven by a timer; waiting the same duration here lines
            // onRotationEnd up with the end of that timer.
            LerpRotationToPlayer(initialRotation, duration, scaleSign);
            yield return new WaitForSeconds(duration);
            onRotationEnd();

            if (!pingPong)
                yield break;

            // Holds the aimed pose for half a second before turning back.
            yield return new WaitForSeconds(0.5f);

            LerpRotation(lookRotation, initialRotation, duration);

            yield return new WaitForSeconds(duration);

            // Skips the final callback if the object was destroyed during the return leg.
            if (!CachedTransform)
                yield break;

            onPingPongEnd();
        }

        protected void LerpRotation(Quaternion from, Quaternion to, float duration, Action onFinish = null)
        {
            _timer = TimerManager.CreateAndStart(onFinish, duration, true, false);
            _timer.OnTick = () =>
            {
                if (!CachedTransform)
                    return;

                // Progress runs from 0 to 1 over the duration, so with fixed endpoints the turn
                // advances at an even angular rate.
                CachedTransform.rotation = Quaternion.Slerp(from, to, _timer.Progress);
            };
        }

        protected void LerpRotationToPlayer(Quaternion from, float duration, float scaleSign, Action onFinish = null)
        {
            var target = GameMaster.Plane.CachedTransform;

            _timer = TimerManager.CreateAndStart(onFinish, duration, true, false);
            // Clearing the aim point on completion hides the gizmo line.
            _timer.OnComplete += () => { _aimPosition = Vector3.zero; };
            _timer.OnTick = () =>
            {
                if (!target)
                    return;

                // The target is read again on every tick, so the aim follows the moving plane. The
                // slerp always starts from the fixed `from` rotation, so at Progress 1 the unit
                // points exactly at the current aim point.
                _aimPosition = target.position;
                _aimPosition.x += AimOffset;

                var to = Utils.LookAt2D(CachedTransform, _aimPosition, scaleSign > 0 ? AngleShift : 0);
                CachedTransform.rotation = Quaternion.Slerp(from, to, _timer.Progress);

                if (!UseAngleConstrains)
                    return;

                var angles = CachedTransform.localEulerAngles;
                angles.z = Mathf.Clamp(angles.z, MinLocalAngle, MaxLocalAngle);
                CachedTransform.localEulerAngles = angles;
            };
        }

        void OnDrawGizmos()
        {
            // Vector3.zero serves as the "not aiming" marker.
            if (_aimPosition == Vector3.zero)
                return;

            Gizmos.color = Color.yellow;
            Gizmos.DrawLine(CachedTransform.position, _aimPosition);
        }
    }
}
