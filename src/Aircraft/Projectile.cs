/*
 * A pooled projectile. Initialize places it, turns it to face the given direction, sets its
 * velocity along that direction at the given speed and stores Damage, which PlaneController reads
 * on contact. The trail is cleared whenever the inherited detector reports a visibility change.
 */
using UnityEngine;

namespace Aircraft {

    [RequireComponent(typeof(Rigidbody2D))]
    public class Projectile : PlayableElement {
      
        [SerializeField]protected TrailRenderer Trail;

        [HideInInspector]
        public float Damage;

        #region Public

        public void Initialize( Vector3 worldPos, Vector2 worldDirection, float speed, float damage) {
            CachedTransform.position = worldPos;
            CachedTransform.rotation = Utils.LookAt2D(CachedTransform, CachedTransform.position + (Vector3)worldDirection);
            // The direction is normalized so speed alone sets the magnitude: direction (3, 4) at
            // speed 10 gives (6, 8).
            CachedRigidbody.velocity = worldDirection.normalized*speed;
            Damage = damage;
        }

        #endregion

        #region Override

        protected override void Deactivate() {
         
            base.Deactivate();

            SetTrailActive(false);

           
        }

        protected override void Activate() {
            base.Activate();
            SetTrailActive(true);
        }

        #endregion

        #region Private

        private void SetTrailActive( bool isActive) {

            if (Trail) {
                Trail.Clear();
            }

        }
        #endregion

     
    }
}
