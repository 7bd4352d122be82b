/*
 * Turns its transform toward a target each frame at RotateSpeed, with an optional angle shift and
 * minimum z angle, while the component is enabled. GetTarget returns null here, so this base class
 * aims at nothing until a subclass supplies a target. Activate enables the component for a given
 * time through a timer that then calls Deactivate and the caller's callback. Start can also
 * schedule an automatic Deactivate after ActiveDuration. Deactivate disables the component, which
 * stops Update, and disposes the timer.
 */
using System;
using UnityEngine;

namespace Aircraft
{
    public class LookAt : SceneElementBase
    {
        [SerializeField]
        protected float AngleShift;

        [SerializeField]
        [Tooltip("Use fixed step rotation instead of LookAt")]
        protected bool FixedStep;

        [SerializeField]
        protected float ActiveDuration;

        [SerializeField]
        protected float MinAngle;

        DummyTimer _deactivationTimer;
        public float RotateSpeed = 100;

        public virtual void Activate(float duration, Action onActivationEnd)
        {
            enabled = true;

            Action Callback = () =>
            {
                Deactivate();
                if (onActivationEnd != null)
                    onActivationEnd();
            };

            // The previous timer is disposed, so only the latest activation's callback fires.
            if (_deactivationTimer != null)
                _deactivationTimer.Dispose();
            // Deactivate runs before the caller's callback, so the component is already disabled
            // when onActivationEnd is invoked.
            _deactivationTimer = TimerManager.CreateAndStart(Callback, duration, true);
        }

        protected virtual void Start()
        {
            if (ActiveDuration > 0)
                _deactivationTimer = TimerManager.CreateAndStart(Deactivate, ActiveDuration, true);
        }

        protected virtual Transform GetTarget()
        {
            return null;
        }

        void OnDestroy()
        {
            if (_deactivationTimer != null)
                _deactivationTimer.Dispose();
        }

        public void Deactivate()
        {
            if (gameObject)
                enabled = false;

            if (_deactivationTimer != null)
                _deactivationTimer.Dispose();
        }

        void Aim(float speed)
        {
            var target = GetTarget();

            // With no target the rotation is left unchanged for this frame.
            if (!target)
                return;

            Utils.RotateTowards(CachedTransform, target.position, speed, AngleShift);

            if (MinAngle > 0)
                ConstrainAngle();
        }

        /// <summary>
        /// Only raises the z Euler angle (0 to 360 as Unity reports it) to MinAngle; there is no
        /// upper bound.
        /// </summary>
        void ConstrainAngle()
        {
            var angles = CachedTransform.eulerAngles;
            angles.z = Mathf.Max(MinAngle, angles.z);
            CachedTransform.eulerAngles = angles;
        }

        void Update()
        {
            Aim(RotateSpeed);
        }
    }
}
