/*
 * Returns its GameObject to PoolManager Delay seconds after each enable, using one reusable
 * TimerManager timer.
 */
using UnityEngine;

namespace Aircraft
{
    public class PoolTimer : MonoBehaviour
    {
        [SerializeField]
        protected float Delay;

        private DummyTimer _timer;

        private void OnTimerFinish()
        {
            // The timer is looped, so it is stopped first; otherwise it would restart and pool the
            // object again.
            _timer.Stop();
            PoolManager.Add(gameObject);
        }

        private void OnEnable()
        {
            if (_timer == null)
            {
                _timer = TimerManager.Create(OnTimerFinish, Delay, false, true);
            }
            _timer.Restart();
        }

        private void OnDisable()
        {
            _timer.Stop();
        }

    }
}
