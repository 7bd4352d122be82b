/*
 * Plays one random clip on its AudioSource at start: from MenuMusic in the main menu, otherwise
 * from BattleMusic. It keeps the source volume equal to the user's music volume by listening to
 * UserPrefs until it is destroyed.
 */
using UnityEngine;

namespace Aircraft
{
    [RequireComponent(typeof(AudioSource))]
    public class MusicPlayer : MonoBehaviour {

        [SerializeField]
        protected AudioClip[] BattleMusic;

        [SerializeField]
        protected AudioClip[] MenuMusic;


        private AudioSource _source;

        #region MB Methods

        private void Start() {

            _source = GetComponent<AudioSource>();

            UserPrefs.Instance.OnMusicVolumeChangedSignal.AddListener(ChangeVolume);
            // The listener only covers changes made through the signal; this call applies the
            // value already stored.
            ChangeVolume(UserPrefs.Instance.MusicVolume);

            SetTrack();

        }

        private void OnDestroy() {
            UserPrefs.Instance.OnMusicVolumeChangedSignal.RemoveListener(ChangeVolume);
        }

        #endregion

        #region Methods

        private void ChangeVolume(float volume) {
            _source.volume = volume;
        }

        private void SetTrack() {

            var arena = Utils.IsMainMenu() ? MenuMusic : BattleMusic;
            // With integer bounds the upper bound is excluded, so any index from 0 to Length - 1
            // can be picked. An empty array for the current scene gives an index out of range.
            var clip = arena[Random.Range(0, arena.Length)];

            _source.clip = clip;
            _source.Play();

        }

        #endregion

    }
}
