/*
 * Persistent singleton for interface sounds: the first instance survives scene loads, and later
 * copies destroy their GameObject. The static play methods do nothing without an instance and
 * otherwise play their clip as a one-shot at the current user sound volume.
 */
using UnityEngine;

namespace Aircraft
{
    [RequireComponent(typeof(AudioSource))]
    public class SoundPlayer : MonoBehaviour {
        [SerializeField]
        protected AudioClip ButtonSound;
        [SerializeField]
        protected AudioClip MoneySound;

        private AudioSource _source;

       

        public static SoundPlayer Instance { get; private set; }

        private void Awake() {

            // A duplicate is destroyed before it can be assigned, so Instance keeps the first
            // object.
            if (Instance) {
                Destroy(gameObject);
                return;
            }

            DontDestroyOnLoad(gameObject);

            _source = GetComponent<AudioSource>();

            Instance = this;
        }

        public static void PlayButtonSound() {

            if (!Instance)
                return;


            // The volume is read on each call, so no volume listener is needed; one-shots let
            // overlapping clicks layer.
            Instance._source.PlayOneShot(Instance.ButtonSound, UserPrefs.Instance.SoundVolume);
        }


        public static void PlayMoneySound() {
            if (!Instance)
                return;

            Instance._source.PlayOneShot(Instance.MoneySound, UserPrefs.Instance.SoundVolume);
        }

    }
}
