/*
 * Walks its Unit back and forth along the spline within WalkRange of its starting x, and at
 * intervals stops to face the plane, aim and shoot. SetActive creates the interval timer on first
 * use. Each interval calls AlignAndShoot, which halts walking, turns toward the plane and either
 * runs Aimer's ping-pong lerp or shoots and resumes at once. With the lerp, the shot comes at the
 * end of the aim and walking resumes after the return. KeepMoving restarts the timer only while
 * the component is enabled, so a deactivated walker stays stopped. Awake marks the
 * ControlledShooter as IsControlled so it fires only through MakeShot here.
 */
using UnityEngine;

namespace Aircraft
{
    [RequireComponent(typeof(Unit))]
    public class WalkerAspect : UnitAspect
    {
        /// <summary>
        /// Compared in Update against the x distance in world units from the starting position.
        /// </summary>
        [SerializeField]
        [Tooltip("Normalized for spline")]
        protected float WalkRange = 0.1f;

        /// <summary>
        /// Added to PositionOnSpline per second; its sign is the walking direction, set by
        /// SetDirection.
        /// </summary>
        [SerializeField]
        protected float Speed = 0.1f;

        [SerializeField]
        protected bool LookAtPlayer = true;

        [SerializeField]
        protected ShooterAspect ControlledShooter;

        [SerializeField]
        protected AlignOnPlayer Aimer;

        [SerializeField]
        protected float AimDuration = 0.1f;

        [SerializeField]
        protected float AlignOnPlayerInterval = 1;

        [SerializeField]
        protected Animator WalkAnimator;
        Vector3 _initialPosition;
        Unit _master;
        DummyTimer _alignTimer;

        [HideInInspector]
        protected bool IsMoving = true;

        void Awake()
        {
            _master = GetComponent<Unit>();
            _initialPosition = CachedTransform.position;
            // Starts inactive until the unit activates its aspects.
            SetActive(false);

            if (ControlledShooter)
                ControlledShooter.IsControlled = true;
        }

        public override void SetActive(bool isActive)
        {
            base.SetActive(isActive);

            // Without LookAtPlayer, SetActive only toggles the component and IsMoving keeps its
            // value, so the unit walks whenever the component is enabled.
            if (!LookAtPlayer)
                return;

            if (_alignTimer == null)
                _alignTimer = TimerManager.Create(AlignAndShoot, AlignOnPlayerInterval, false);

            IsMoving = isActive;

            if (isActive)
            {
                _alignTimer.Restart();
                AlignAndShoot();
            }
            else
            {
                _alignTimer.Stop();
                // Deactivation resets the facing to -1 and samples the first clip at time 0 to
                // show its opening pose.
                SetDirection(-1);

                WalkAnimator.SetBool("Move", false);
                WalkAnimator.runtimeAnimatorController.animationClips[0].SampleAnimation(WalkAnimator.gameObject, 0);
            }
        }

        public void Update()
        {
            if (!IsMoving)
                return;

            var posX = CachedTransform.position.x - _initialPosition.x;

            // Example: WalkRange 0.1 with the unit 0.12 to the right gives direction -1, so Speed
            // turns negative and the unit heads back.
            if (Mathf.Abs(posX) > WalkRange)
                SetDirection(Mathf.Sign(-posX));

            // MovenOnSpline clamps the position, so at either end of the spline the unit stays put
            // until the range check reverses it.
            _master.MovenOnSpline(_master.PositionOnSpline + Speed * Time.deltaTime);
        }

        void AlignAndShoot()
        {
            WalkAnimator.SetBool("Move", false);
            IsMoving = false;
            _alignTimer.Stop();

            if (LookAtPlayer)
                CheckPlane();

            if (Aimer)
                Aimer.LookLerped(AimDuration, MakeShot, KeepMoving, CachedTransform.localScale.x, true);
            else
            {
                MakeShot();
                KeepMoving();
            }
        }

        public void KeepMoving()
        {
            WalkAnimator.SetBool("Move", true);
            IsMoving = true;

            // When disabled, the flags are still reset but the interval timer is not restarted.
            if (!enabled)
                return;

            _alignTimer.Restart();
        }

        public void MakeShot()
        {
            // Shots requested after deactivation, for example from a lerp that was already
            // running, are dropped.
            if (!enabled)
                return;

            if (ControlledShooter)
                ControlledShooter.MakeShot();
        }

        void CheckPlane()
        {
            var sign = Mathf.Sign(GameMaster.Plane.CachedTransform.position.x - CachedTransform.position.x);
            SetDirection(sign);
        }

        protected void SetDirection(float sign)
        {
            Speed = Mathf.Abs(Speed) * sign;

            var scale = CachedTransform.localScale;
            // The x scale takes the opposite sign to the direction: walking right (sign 1) gives a
            // negative x scale.
            scale.x = -Mathf.Abs(scale.x) * sign;
            CachedTransform.localScale = scale;
        }
    }
}
