/*
 * Base class for pooled scene objects that can be killed. Awake subscribes to ActivationDetecor,
 * if set: becoming visible calls Activate, which is empty here, and becoming invisible calls
 * Deactivate, which hands the object to PoolManager. Kill spawns the pooled Explosion at the
 * position plus ExplosionOffset and the pooled DeathSound, each skipped when unset, then
 * deactivates. Subclasses override these steps.
 */
using Aircraft;
using UnityEngine;

namespace Aircraft {
    public class PlayableElement : SceneElementBase {

        [SerializeField]
        protected VisualDetector ActivationDetecor;
        [SerializeField]
        protected GameObject Explosion;
        [SerializeField]
        protected GameObject DeathSound;
        [SerializeField]
        protected Vector3 ExplosionOffset;
        
        #region MB methods

        protected virtual void Awake() {

            if (ActivationDetecor)
                RegistrDetector(ActivationDetecor);

        }

        #endregion

        #region Methods

        protected virtual void RegistrDetector( VisualDetector detector) {
            detector.OnVisibilityChangeSignal.AddListener( OnVisibilityChange);
        }

        protected virtual void UnregistrDetector( VisualDetector detector) {
            detector.OnVisibilityChangeSignal.RemoveListener(OnVisibilityChange);
        }

        /// <summary>
        /// The damage origin is ignored here; Tree overrides this overload.
        /// </summary>
        public virtual void Kill(Vector2 damageFrom) {
            Kill();
        }

        public virtual void Kill() {

            SpawnExplosion();
            SpawnDeathSound();

            Deactivate();

        }

        protected void SpawnDeathSound() {
            if (!DeathSound)
                return;

            // The sound is placed at the position but not parented, so it stays where the object
            // died.
            var sound = PoolManager.Get<SoundController>(DeathSound);
            sound.transform.position = CachedTransform.position;
            sound.Play();
        }

        protected virtual GameObject SpawnExplosion() {
            if (!Explosion)
                return null;

            // The explosion is only positioned here; sizing is left to overrides such as Bomb's.
            var explosion = PoolManager.Get(Explosion);
            explosion.transform.position = CachedTransform.position + ExplosionOffset;
            return explosion;
        }

        protected virtual void Deactivate() {

            ReturnToPool();
        }

        protected virtual void Activate() {

        }

        private void OnVisibilityChange( bool isVisible) {
            if (isVisible)
                Activate();
            else
                Deactivate();
        }

        public virtual void ReturnToPool() {
            PoolManager.Add(gameObject);
        }
        #endregion

        #region Debug

        private void OnDrawGizmos() {

            // The gizmo marks the explosion spawn point and is drawn only when an offset is set.
            if (Vector3.zero == ExplosionOffset)
                return;

            Gizmos.color = Color.blue;
            Gizmos.DrawWireSphere(transform.position + ExplosionOffset, .1f);
        }

        #endregion
    }
}
