/*
 * Reports changes in its renderer's visibility through OnVisibilityChangeSignal. Becoming visible
 * stops any pending timer and dispatches true at once. Becoming invisible dispatches false, after
 * DeactivationDelay if one is set, and only when IsValid allows it.
 */
namespace Aircraft {
    using strange.extensions.signal.impl;
    using UnityEngine;

    public class VisualDetector : SceneElementBase {

        [SerializeField]
        protected float DeactivationDelay;

        private DummyTimer _deactivationTimer;

        [SerializeField]
        protected bool OnlyOnLeftSide = true;

        [SerializeField]
        public bool RequirePositionCheck = true;

        public Signal<bool> OnVisibilityChangeSignal = new Signal<bool>();

        protected void OnBecameInvisible() {
            if (!IsValid()) {
                return;
            }

            if (DeactivationDelay > 0) {
                if (_deactivationTimer == null) {
                    _deactivationTimer = TimerManager.Create(DispatchInvisibility, DeactivationDelay, false, false);
                }

                // A single timer is created on first need and reused; restarting it means each new
                // invisibility event begins the delay again.
                _deactivationTimer.Restart();
                return;
            }

            DispatchInvisibility();
        }

        private void OnDestroy() {
            if (_deactivationTimer != null) {
                _deactivationTimer.Dispose();
            }
        }

        private void DispatchInvisibility() {
            OnVisibilityChangeSignal.Dispatch(false);
        }

        private bool IsValid() {
            // With the side check off, or no plane present, any invisibility counts.
            if (!OnlyOnLeftSide || !GameMaster.Plane) {
                return true;
            }

            // With the position check on, invisibility counts only when the plane is to the right
            // of this object, meaning the plane has already passed it.
            return !RequirePositionCheck || GameMaster.Plane.CachedTransform.position.x > CachedTransform.position.x;
        }

        protected void OnBecameVisible() {
            if (_deactivationTimer != null) {
                _deactivationTimer.Stop();
            }

            OnVisibilityChangeSignal.Dispatch(true);
        }

        public float GetSize() {
            return GetComponent<Renderer>().bounds.size.x;
        }
    }
}
