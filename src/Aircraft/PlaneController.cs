/*
 * Controls the player's plane. Initialize pushes it forward and records its start point for
 * PassedDistance. It also adds the selected plane's stored upgrades to health, fuel and speed,
 * creates the smoke trail, parents the music-player-tagged object to the plane and clones the
 * engine sound. Each frame Update bleeds horizontal speed, caps height and forward speed, and
 * eases rotation toward the direction of travel. Ground or projectile triggers reduce Health, and
 * reaching zero calls Kill, which explodes, hides the plane and dispatches OnKillSignal. Health
 * and fuel changes are announced through signals.
 */
using System;
using System.Collections;
using UnityEngine;
using strange.extensions.signal.impl;

namespace Aircraft {

    [RequireComponent(typeof(Rigidbody2D))]
    public class PlaneController : PlayableElement {

        [SerializeField] protected float RotationLerpFactor = .1f;
        [Tooltip("Vertical force applied on jump")]
        [SerializeField] protected float JumpForce = 100;
        [Tooltip("Horizontal force")]
        [SerializeField] protected float InitialForce = 100;
        [SerializeField] protected float MaxRotationShift=3;
        [SerializeField] protected float SlowDownSpeed = 0.2f;
        [SerializeField] protected AnimationCurve RotationCurve;
        [SerializeField] protected float MaxHeight;
        [SerializeField] protected float MaxSpeed;
        [SerializeField] protected Vector2 BombDropOffset;
        [SerializeField] protected ParticleSystem SmokeTrailPrefab;
        [SerializeField] protected Vector3 JumpWorldDirection = new Vector3(.5f, 1);

        [SerializeField] protected float ExplosionRadius = 1;
        [SerializeField] protected LayerMask ExplosionHitMask;

        [SerializeField]public float MaxHealth;
        [SerializeField]public int MaxFuel;
        [SerializeField]public PlaneType Type;
        [SerializeField]public bool IsImmortal;
        [SerializeField]public AudioSource PlaneSound;


        #region Private

        /// <summary>
        /// Copy of the rigidbody velocity, refreshed every frame in ConstrainSpeed.
        /// </summary>
        protected float Health;
        protected int Fuel;
        protected Vector2 Speed;

        /// <summary>
        /// Input to RotationCurve; it grows with time and is reset to 0 by RiseUp and at the height
        /// cap, which restarts the rotation easing.
        /// </summary>
        private float _rotationStep;
        private Vector2 _initialPosition;
        private ParticleSystem _smokeTrail;
        private TweenPitch[] _tweenPitch;
        /// <summary>
        /// Limits the rotation-easing reset at the ceiling to once every 3 seconds.
        /// </summary>
        private float _lastHeightLerpChangeTime;
        /// <summary>
        /// The plane's position at the last rotation update; the direction of travel is measured
        /// from it.
        /// </summary>
        private Vector3 _lastLookPoint;
        [HideInInspector] public bool IsAlive = true;
        #endregion

        #region Signals

        public Signal OnKillSignal = new Signal();
        public Signal<float> OnHealthChangedSignal = new Signal<float>();
        public Signal<int> OnFuelChangedSignal = new Signal<int>();

        #endregion

        #region Getters

        public float PassedDistance {
            get {
                // Straight-line x/y distance from the start point in world units, not the length
                // of the flown path.
                return ((Vector2)CachedTransform.position - _initialPosition).magnitude;
            }
        }

        #endregion

        #region MB Methods

        private void Update() {

            SlowDown(Time.deltaTime);
            ConstrainHeight();
            ConstrainSpeed();

            AlignRotation();

        }

        protected void OnTriggerEnter2D( Collider2D other) {

            var goTag = other.tag;

            if (Utils.IsGroundTag(goTag)) {

                // Large enough to bring Health to 0 for any armour below 100000; ApplyDamage
                // clamps at 0 and calls Kill.
                ApplyDamage(100000);

            } else if(Utils.IsProjectileTag(goTag)) {
                var projectile = other.GetComponent<Projectile>();

                // Objects tagged as projectiles that have no Projectile component are ignored.
                if (!projectile)
                    return;


                projectile.Kill();
                ApplyDamage(projectile.Damage);
            }


        }

        #endregion

        public void Initialize() {

            // A single horizontal push; afterwards Update only slows and caps forward speed.
            CachedRigidbody.AddForce( Vector3.right*InitialForce);
            _initialPosition = CachedTransform.position;

            InitializeParameters();
            CreateTrail();
            AttachSoundListener();
            InitSound();
        }

        public bool HasFuel() {
            // IsImmortal makes this true whatever the fuel count.
            return Fuel > 0 || IsImmortal;
        }

        public void RiseUp() {
            _rotationStep = 0;
            // Zeroing vertical velocity first makes every jump the same height whether the plane
            // was falling or rising.
            CachedRigidbody.velocity = new Vector3(CachedRigidbody.velocity.x, 0);
            CachedRigidbody.AddForce(JumpWorldDirection * JumpForce);

            // _tweenPitch is filled by InitSound, so RiseUp needs Initialize to have run.
            foreach (var tween in _tweenPitch) {
                tween.ResetToBeginning();
                tween.PlayForward();
            }
        }

        public void RestoreFuel() {
            Fuel = MaxFuel;
            OnFuelChangedSignal.Dispatch(Fuel);
        }

        public void UseFuel() {
            // There is no lower bound here: Fuel keeps decreasing past 0, and HasFuel is false for
            // 0 or below unless IsImmortal.
            Fuel--;
            OnFuelChangedSignal.Dispatch(Fuel);
        }

        public void DropBomb( GameObject bombPrefab) {

            var bomb = SpawndBombs(bombPrefab);

            // A premium drop gives one visible bomb plus four invisible ones. Each spawns from the
            // plane's position and velocity at its own spawn time.
            if (!bomb.IsPremium)
                return;

            StartCoroutine(SpawndInvisibleBombs(bombPrefab));
        }

        public override void Kill() {
            // IsImmortal prevents death only in debug builds; in other builds it still affects
            // HasFuel.
            if (Debug.isDebugBuild && IsImmortal)
                return;

            Utils.Explode(CachedTransform.position, ExplosionRadius, ExplosionHitMask);

            // The music-player object is a child of the plane at this point. Unparenting it before
            // SetActive(false) keeps it from being deactivated with the plane.
            DetachSoundListener();

            IsAlive = false;

            SpawnExplosion();

            gameObject.SetActive(false);

            SpawnDeathSound();

            PlaneSound.gameObject.SetActive(false);
            PlaneSound.Stop();

            OnKillSignal.Dispatch();

        }

        public void Repair() {

            Health = MaxHealth;
            OnHealthChangedSignal.Dispatch(Health);

            SetDamagedTrailVisible(false);

        }

        /// <summary>
        /// Converts a property to an integer value. Speed undoes the scaling used in
        /// InitializeParameters, e.g. MaxSpeed 8 / 0.4 = 20. Unhandled properties give 0.
        /// </summary>
        public int ValueToProperty(PlaneProperty prop) {
            switch (prop) {
                case PlaneProperty.Armor:
                    return (int)MaxHealth;
                case PlaneProperty.Fuel:
                    return MaxFuel;
                case PlaneProperty.Speed:
                    return (int)(MaxSpeed / GameSettings.SpeedPropertyValueScale);
                default:
                    return 0;
            }
        }

        #region Methods

        private Bomb SpawndBombs(GameObject bombPrefab) {
            var bomb = PoolManager.Get<Bomb>(bombPrefab);
            // BombDropOffset is added in world space, so it does not rotate with the plane.
            var spawnPos = CachedTransform.position + (Vector3)BombDropOffset;
            bomb.Initialize(spawnPos, CachedRigidbody.velocity);
            return bomb;
        }

        /// <summary>
        /// The four extra bombs come 0.15 s apart, the last 0.6 s after the first. The coroutine
        /// stops if the plane's GameObject is deactivated, as Kill does.
        /// </summary>
        private IEnumerator SpawndInvisibleBombs(GameObject bombPrefab) {
            var wait = new WaitForSeconds(.15f);

            for (var i = 0; i < 4; i++) {
                yield return wait;
                var bomb = SpawndBombs(bombPrefab);
                bomb.SetVisible(false);
            }
        }

        private void InitSound() {
            // From here PlaneSound refers to the clone parented to the plane, not the assigned
            // prefab, and the pitch tweens come from that clone.
            var sound = Instantiate(PlaneSound.gameObject, CachedTransform);
            sound.transform.localPosition = Vector3.zero;
            PlaneSound = sound.GetComponent<AudioSource>();
            _tweenPitch = sound.GetComponents<TweenPitch>();
        }

        private static void DetachSoundListener() {
            var listener = GameObject.FindGameObjectWithTag(Constants.MusicPlayerTag);
            listener.transform.parent = null;
        }

        private void AttachSoundListener() {
            var listener = GameObject.FindGameObjectWithTag(Constants.MusicPlayerTag);
            listener.transform.parent = CachedTransform;
            listener.transform.localPosition = Vector3.zero;
        }
    
        private void CreateTrail() {
            var trail = Instantiate(SmokeTrailPrefab.gameObject);
            trail.transform.parent = CachedTransform;
            // The trail sits at the bomb drop point and starts stopped; ApplyDamage starts it
            // below half health.
            trail.transform.position = CachedTransform.position + (Vector3)BombDropOffset;

            _smokeTrail = trail.GetComponent<ParticleSystem>();
            _smokeTrail.Stop();
        }



        private void InitializeParameters() {

            var upgrades = UserPrefs.Instance.GetSelectedPlaneData();

            // Upgrades are added onto the serialized values in place, so each further call adds
            // them again. Example: MaxHealth 100 with armour upgrade 20 gives Health and MaxHealth
            // 120; a speed upgrade of 5 adds 5 * 0.4 = 2 to MaxSpeed.
            Health = MaxHealth = MaxHealth + upgrades.GetUpgradeValue(PlaneProperty.Armor);
            Fuel = MaxFuel = MaxFuel + upgrades.GetUpgradeValue(PlaneProperty.Fuel);
            MaxSpeed += upgrades.GetUpgradeValue(PlaneProperty.Speed) * GameSettings.SpeedPropertyValueScale;

        }

        private void ApplyDamage(float dmg) {
            // Health is clamped at 0. With MaxHealth 100 and Health 60, a hit of 15 leaves 45,
            // below half, so the trail starts; a hit of 80 gives 0 and Kill. Only Repair stops the
            // trail.
            Health = Mathf.Max(0, Health - dmg);
            OnHealthChangedSignal.Dispatch(Health);

            if (Health <= 0) {
                Kill();
            } else if (Health < MaxHealth / 2) {
                SetDamagedTrailVisible(true);
            }

        }

        private void SetDamagedTrailVisible(bool isVisible) {
            if (isVisible)
                _smokeTrail.Play();
            else
                _smokeTrail.Stop();
        }
    

        private void ConstrainSpeed() {
            Speed = CachedRigidbody.velocity;

            // Only positive x speed above MaxSpeed is capped; vertical and backward motion are
            // untouched.
            if (CachedRigidbody.velocity.x < MaxSpeed)
                return;

            var newVelocity = CachedRigidbody.velocity;
            newVelocity.x = MaxSpeed;
            CachedRigidbody.velocity = newVelocity;
        }

        private void ConstrainHeight() {

            var pos = CachedTransform.position;

            // The position is snapped to the ceiling, but vertical velocity is left as it is.
            if (pos.y < MaxHeight)
                return;

            pos.y = MaxHeight;
            CachedTransform.position = pos;

            // Rotation easing is restarted at most once every 3 seconds while the plane stays at
            // the ceiling.
            if (Time.time - _lastHeightLerpChangeTime < 3f)
                return;

            _lastHeightLerpChangeTime = Time.time;
            _rotationStep = 0f;
        }

        private void SlowDown(float deltaTime) {

            var newVelocity = CachedRigidbody.velocity;
            // Horizontal speed drops by SlowDownSpeed per second and never below 0: x 5,
            // SlowDownSpeed 0.2, deltaTime 0.5 gives 4.9.
            newVelocity.x = Mathf.Max(0,newVelocity.x - SlowDownSpeed * deltaTime);
            CachedRigidbody.velocity = newVelocity;


        }

        private void AlignRotation() {

            // The movement since the last aligned frame, scaled by 100, gives a look point well
            // ahead of the plane.
            var lookDirection = (CachedTransform.position - _lastLookPoint) * 100f;

            // If the plane is not moving forward, rotation and _lastLookPoint are left unchanged,
            // so the next direction spans several frames.
            if (lookDirection.x <= 0)
                return;

            var lookPoint = CachedTransform.position + lookDirection;
            _lastLookPoint = CachedTransform.position;

            var eulers = Utils.LookAt2D(transform, lookPoint, 0f).eulerAngles;
     
            // Blend weights follow RotationCurve over the time since the last reset, sped up by
            // RotationLerpFactor.
            _rotationStep += Time.deltaTime * RotationLerpFactor;

            float lerpValue = RotationCurve.Evaluate(_rotationStep);

            // Repeat wraps the blended angle into [0, 360) so the range checks below work.
            var angle = Mathf.Repeat(Mathf.LerpAngle(transform.eulerAngles.z, eulers.z, lerpValue), 360);

            // Angles from MaxRotationShift to 200 are capped to MaxRotationShift, and angles from
            // 200 to 360 - MaxRotationShift are raised to that value. With MaxRotationShift 3, 10
            // becomes 3, 300 becomes 357, and 359 stays.
            if (angle > MaxRotationShift && angle < 200) {
                angle = MaxRotationShift;
            }

            var z = 360 - MaxRotationShift;

            if (angle < z && angle > 200) {
                angle = z;
            }

            eulers.z = angle;

            transform.eulerAngles = eulers;


        }

        #endregion
    }
}
