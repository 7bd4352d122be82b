/*
 * Pooled sound wrapper. Awake records the AudioSource's authored volume once and scales it by the
 * user's sound volume, and the volume is scaled again on each UserPrefs change. AttachTo parents
 * the object to a moving object at zero offset; ReturnToPool unparents it, stops playback and
 * gives it to PoolManager.
 */
using UnityEngine;

namespace Aircraft
{
    [RequireComponent(typeof(AudioSource))]
    public class SoundController : MonoBehaviour {


        private AudioSource _source;
        private float _originalvolume;

        private void Awake() {
            _source = GetComponent<AudioSource>();
            // Saved before the first scaling so every change multiplies the authored volume, not
            // an already scaled one. Authored 0.8 at setting 0.5 gives 0.4, and a later setting of
            // 1 gives 0.8 again.
            _originalvolume = _source.volume;
            ChangeSoundVolume(UserPrefs.Instance.SoundVolume);
            UserPrefs.Instance.OnSoundVolumeChangedSignal.AddListener(ChangeSoundVolume);
        }

        private void OnDestroy() {
            UserPrefs.Instance.OnSoundVolumeChangedSignal.RemoveListener(ChangeSoundVolume);
        }

        private void ChangeSoundVolume(float volume) {
            _source.volume = _originalvolume * volume;
        }

        public void AttachTo( Transform t) {
            transform.parent = t;
            transform.localPosition = Vector3.zero;
        }

        public void Play() {
            _source.Play(); 
        }

        public void ReturnToPool() {
            // Unparenting first leaves the pooled object outside its former parent, so it is not
            // deactivated or destroyed along with it.
            transform.parent = null;
            _source.Stop();
            PoolManager.Add(gameObject);
        }

    }
}
