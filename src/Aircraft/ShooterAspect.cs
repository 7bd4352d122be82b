/*
 * Fires pooled projectiles from a gun transform, with a muzzle flash and a pooled shot sound. When
 * uncontrolled, activation fires once immediately and restarts the ShootDelay shot timer after a
 * random delay between 0 and RestartDelay; deactivation stops that timer. When IsControlled is
 * set, as WalkerAspect does, SetActive only toggles the component, and shots come only from
 * outside calls to MakeShot.
 */
using System;
using UnityEngine;

namespace Aircraft
{
    public class ShooterAspect : UnitAspect
    {
        [SerializeField]
        protected float ShootDelay = 1f;

        [SerializeField]
        protected Transform Gun;

        [SerializeField]
        public ProjectileData Projectile;

        [SerializeField]
        public float RestartDelay;

        [SerializeField]
        protected ParticleSystem Muzzle;

        [HideInInspector]
        public bool IsControlled;

        [SerializeField]
        protected GameObject ShootSound;

        protected DummyTimer ShootTimer;

        public Vector3 GetProjectileSpawnPoint()
        {
            return Projectile.GetWorldSpawn(Gun);
        }

        public Vector3 GetProjectileDirection(bool applyModifications = true)
        {
            return Projectile.GetWorldDirection(Gun, applyModifications);
        }

        public override void SetActive(bool isActive)
        {
            base.SetActive(isActive);

            if (IsControlled)
                return;

            if (isActive)
            {
                RestartTimer();
                MakeShot();
            }
            else if (ShootTimer != null)
                ShootTimer.Stop();
        }

        public void MakeShot()
        {
            // Only an inactive game object blocks the shot; a disabled component alone does not.
            if (!gameObject.activeSelf)
                return;

            var projectile = PoolManager.Get<Projectile>(Projectile.Prefab);
            var spawnPoint = GetProjectileSpawnPoint();
            var dir = GetProjectileDirection();

            // Spawn point and direction come from the projectile data relative to Gun, with
            // direction modifications applied by default.
            projectile.Initialize(spawnPoint, dir, Projectile.Speed, Projectile.Damage);

            if (Muzzle)
            {
                // Stopping before playing restarts the flash from its beginning if one is still
                // showing.
                Muzzle.Stop();
                Muzzle.Play();
            }

            SpawnSound();
        }

        void SpawnSound()
        {
            var sound = PoolManager.Get<SoundController>(ShootSound);

            sound.transform.position = CachedTransform.position;
            sound.Play();
        }

        protected void OnDestroy()
        {
            if (ShootTimer != null)
                ShootTimer.Dispose();
        }

        void RestartTimer()
        {
            if (ShootTimer == null)
            {
                // Created once; later activations reuse the same timer through Restart.
                ShootTimer = TimerManager.Create(MakeShot, ShootDelay, false, true);
            }

            // A separate timer calls Restart after a random delay, between 0 and RestartDelay
            // inclusive, so units activated together do not restart their shot cycles in step.
            TimerManager.CreateAndStart(ShootTimer.Restart, UnityEngine.Random.Range(0, RestartDelay), true);
        }
    }
}
