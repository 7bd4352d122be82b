/*
 * Scenery tree with two visibility detectors, one per TreeMode. Initialize detaches the inherited
 * activation detector, switches to Sprite mode and randomizes scale and tilt. Kill(Vector2)
 * switches to Uni2D mode and plays the TreeMove animation instead of the base kill. Deactivate
 * runs the base deactivation and then returns to Sprite mode for reuse. SwitchSprite keeps only
 * the current mode's detector subscribed and active.
 */
using UnityEngine;

namespace Aircraft {
    public class Tree : Unit {

        [SerializeField]protected Vector2 ScaleRange;
        [SerializeField]protected float RotationMaxAngle;

        [SerializeField]protected Animator Animator;
        [SerializeField]protected VisualDetector SpriteDetector;
        [SerializeField]protected VisualDetector UniSpriteDetector;

        protected TreeMode Mode;

        public override void Initialize(float posOnSpline, GoSpline spline, float unitsZ) {
            base.Initialize(posOnSpline, spline, unitsZ);

            // From here, visibility handling comes from the current mode's detector rather than
            // ActivationDetecor.
            UnregistrDetector(ActivationDetecor);

            SwitchSprite(TreeMode.Sprite);

            RandomizeScale();
            RandomizeRotation();

        }

        protected override void Deactivate() {
            base.Deactivate();

            SwitchSprite(TreeMode.Sprite);
        }

        private void RandomizeScale() {
            // Scale is uniform on all axes, picked between ScaleRange.x and ScaleRange.y.
            var scale = Random.Range(ScaleRange.x, ScaleRange.y);
            CachedTransform.localScale = Vector3.one * scale;
        }

        private void RandomizeRotation() {
            var arbRotation = CachedTransform.eulerAngles;
            // Tilt is uniform in [-RotationMaxAngle / 2, RotationMaxAngle / 2]: 20 gives ±10°.
            arbRotation.z = (Random.value - .5f) * RotationMaxAngle;
            CachedTransform.eulerAngles = arbRotation;
        }


        protected enum TreeMode
        {
            Sprite,
            Uni2D
        }

        public override void Kill(Vector2 damageFrom) {
            SwitchSprite(TreeMode.Uni2D);

            PlayAnimation();

        }

        #region Methods

        /// <summary>
        /// The two cases mirror each other, so after any call one detector is subscribed and active
        /// and the other is cleared and inactive.
        /// </summary>
        private void SwitchSprite( TreeMode mode) {


            Mode = mode;
            switch (Mode) {
                case TreeMode.Sprite:
                    UnsubscribeDetector(UniSpriteDetector);
                    SubscribeDetector(SpriteDetector);
                    break;
                case TreeMode.Uni2D:
                    UnsubscribeDetector(SpriteDetector);
                    SubscribeDetector(UniSpriteDetector);
                    break;
            }

        }

        private void SubscribeDetector(VisualDetector detector) {
            // ClearListeners removes every listener on the signal, so after RegistrDetector this
            // tree's handler is the only one, even if it was subscribed before.
            detector.OnVisibilityChangeSignal.ClearListeners();
            RegistrDetector(detector);

            var go = detector.gameObject;
            if (!go.activeSelf)
                go.SetActive(true);
        }

        private void UnsubscribeDetector( VisualDetector detector) {
            detector.OnVisibilityChangeSignal.ClearListeners();
            UnregistrDetector(detector);

            var go = detector.gameObject;
            if (go.activeSelf)
                go.SetActive(false);
        }

        private void PlayAnimation() {
            if (Animator)
                Animator.Play("TreeMove");
        }

        #endregion


    }
}
