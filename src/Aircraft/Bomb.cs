/*
 * A pooled falling bomb. Initialize places it, gives it the dropper's velocity with any upward
 * part removed, shows its sprite and attaches a pooled fall sound that follows it. On any trigger
 * contact it calls Utils.Explode at its position with DestructionRadius and HitMask, then Kill.
 * Kill returns the fall sound to the pool, then runs the base kill. The base kill spawns the
 * explosion through the override below, which resizes it to ExplosionSize, plays the death sound
 * and deactivates the bomb.
 */
using Aircraft;
using UnityEngine;

namespace Aircraft {
    public class Bomb : PlayableElement {
    
        [SerializeField]
        protected LayerMask HitMask;
        [SerializeField]
        protected float DestructionRadius = 1;
        [SerializeField]
        protected float ExplosionSize = 1;
        [SerializeField]
        protected GameObject FallSoundPrefab;
        [SerializeField]
        public bool IsPremium;

        private SoundController _soundController;


        #region Public

        public void Initialize( Vector3 position, Vector2 velocity) {
            CachedTransform.position = position;
            // Keeps only downward vertical velocity so the bomb never starts out rising: a plane
            // moving at (3, 2) drops a bomb at (3, 0), while (3, -1) passes unchanged.
            velocity.y = Mathf.Min(0, velocity.y);
            CachedRigidbody.velocity = velocity;
            SetVisible(true);
            AddSound();
        }

        public void SetVisible( bool isVisible) {
            CachedSpriteRenderer.enabled = isVisible;
        }

        #endregion

        #region MB Methods

        protected void OnTriggerEnter2D(Collider2D other) {
            Utils.Explode( CachedTransform.position, DestructionRadius,HitMask);
            Kill();
        }

        #endregion

        #region Methods

        private void AddSound() {
            // Kill hands this controller back to the pool, so Initialize must have run before the
            // bomb is killed.
            _soundController = PoolManager.Get<SoundController>(FallSoundPrefab);
            _soundController.AttachTo(CachedTransform);
            _soundController.Play();
        }

        private void Explode( Vector2 pos) {

            Utils.Explode(pos, DestructionRadius, HitMask);

            var explosion = SpawnExplosion();
            explosion.transform.position = pos;

        }

        public override void Kill() {
            _soundController.ReturnToPool();
            base.Kill();
        }

        protected override GameObject SpawnExplosion() {
            var explosion = base.SpawnExplosion();

            // The base returns null when no Explosion prefab is set, and sizing is then skipped.
            if (explosion) {
                var explComp = explosion.GetComponent<Explosion>();
                explComp.SetSize(ExplosionSize);
            }


            return explosion;
        }

        #endregion

  
    }

}
