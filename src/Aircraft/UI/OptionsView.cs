/*
 * Settings dialog backed by UserPrefs. Start hides the cloud button outside the main menu, loads
 * sound, music and language into the controls, and hooks the slider callbacks. The language is
 * held in _currentLang and the sound volume is read from its slider only on Accept, while the
 * music volume is written at once. Close puts back the music volume captured on open or at the
 * last Accept, and outside the main menu it also resumes the GameMaster found by tag.
 */
using System;
using UnityEngine;

namespace Aircraft.UI
{
    /// <summary>
    /// Settings dialog for volumes, language and cloud save. Music changes apply live and are
    /// reverted, without saving, when the dialog closes without Accept.
    /// </summary>
    public class OptionsView : DialogBase
    {
        [SerializeField]
        protected UIProgressBar SoundBar;

        [SerializeField]
        protected UIProgressBar MusicBar;

        [SerializeField]
        protected UILabel SoundLabel;

        [SerializeField]
        protected UILabel MusicLabel;

        [SerializeField]
        protected UILocalize LangLocalize;

        [SerializeField]
        protected GameObject CloudBtn;

        [SerializeField]
        protected UIGrid Grid;

        private Languages _currentLang;
        private float _originalMusicVolume;

        private void Start()
        {
            // Grid.Reposition runs after the button is toggled so the layout closes the gap a
            // hidden button leaves.
            CloudBtn.SetActive(Utils.IsMainMenu());
            Grid.Reposition();

            InitSound();
            InitMusic();
            InitLang();
        }

        private void InitMusic()
        {
            // The value read on open is kept for Close to restore.
            _originalMusicVolume = MusicBar.value = UserPrefs.Instance.MusicVolume;
            EventDelegate.Set(MusicBar.onChange, OnMusicChange);
        }

        private void InitSound()
        {
            SoundBar.value = UserPrefs.Instance.SoundVolume;
            EventDelegate.Set(SoundBar.onChange, OnSounChange);
        }

        #region Localization

        /// <summary>
        /// Steps the language by one and clamps it to enum indices 1 through count - 1, so the
        /// arrows never reach index 0 and the ends don't wrap. Example: with four values, stepping
        /// right from 3 stays at 3.
        /// </summary>
        private void ShiftLang(int i)
        {
            SoundPlayer.PlayButtonSound();

            _currentLang = (Languages) Mathf.Clamp((int) (i + _currentLang), 1,
                Enum.GetValues(typeof (Languages)).Length - 1);
            SetLang(_currentLang);
        }

        private void InitLang()
        {
            _currentLang = UserPrefs.Instance.Language;
            SetLang(_currentLang);
        }

        /// <summary>
        /// Shows the language name through its localization key; nothing is stored until Accept.
        /// </summary>
        private void SetLang(Languages language)
        {
            LangLocalize.key = language.ToString();
            LangLocalize.OnLocalize();
        }

        #endregion

        #region GUI EVENTS

        /// <summary>
        /// Every exit path ends here. Outside the main menu the game is resumed, and the music
        /// volume is reset to _originalMusicVolume, which undoes live slider changes unless
        /// OnAccept updated it first.
        /// </summary>
        public override void Close()
        {
            if (!Utils.IsMainMenu())
            {
                GameMaster master = GameObject.FindGameObjectWithTag(Constants.GameMasterTag).GetComponent<GameMaster>();
                master.Resume();
            }

            SoundPlayer.PlayButtonSound();
            UserPrefs.Instance.MusicVolume = _originalMusicVolume;

            base.Close();
        }

        public void OnCloudClick()
        {
            // The cloud-save chooser is skipped in the editor, and the dialog closes either way.
            if (!Application.isEditor)
            {
                UserPrefs.ShowSelectUI();
            }
            Close();
        }

        public void OnLeftArrowClick()
        {
            ShiftLang(-1);
        }

        public void OnRightArrowClick()
        {
            ShiftLang(1);
        }

        /// <summary>
        /// Only the label follows the slider, as a value from 0 to 100; the sound volume itself is
        /// stored in OnAccept.
        /// </summary>
        public void OnSounChange()
        {
            SoundLabel.text = Mathf.RoundToInt(SoundBar.value*100).ToString();
        }

        public void OnMusicChange()
        {
            // Music volume is written live so the change is audible right away. Close restores
            // the value captured at open unless Accept took the new one.
            UserPrefs.Instance.MusicVolume = MusicBar.value;
            MusicLabel.text = Mathf.RoundToInt(MusicBar.value*100).ToString();
        }

        /// <summary>
        /// Close runs first; then the main menu quits the application, while in game the plane
        /// loses immortality and is killed.
        /// </summary>
        public void OnExit()
        {
            Close();

            if (Utils.IsMainMenu())
            {
                Application.Quit();
            }
            else
            {
                GameMaster.Plane.IsImmortal = false;
                GameMaster.Plane.Kill();
            }
        }

        public void OnAccept()
        {
            var prefs = UserPrefs.Instance;
            prefs.Language = _currentLang;
            Localizer.Refresh();
            prefs.SoundVolume = SoundBar.value;
            // Updating _originalMusicVolume here keeps Close from reverting the accepted music
            // volume.
            _originalMusicVolume = prefs.MusicVolume = MusicBar.value;
            prefs.Save();

            if (!Utils.IsMainMenu())
            {
                GameMaster master = GameObject.FindGameObjectWithTag(Constants.GameMasterTag).GetComponent<GameMaster>();
                master.Resume();
            }

            Close();
        }

        #endregion
    }
}
