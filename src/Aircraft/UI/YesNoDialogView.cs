/*
 * A dialog whose Initialize must run before its buttons are used. Initialize stores the action,
 * sets the localized, tinted text and hides No in YesOnly mode. Both buttons play a sound and
 * close; Yes first runs the action when one is set.
 */
using System;
using UnityEngine;

namespace Aircraft.UI
{
    /// <summary>
    /// Question dialog with a localized, tinted text. The action runs only on Yes; YesOnly hides No.
    /// </summary>
    public class YesNoDialogView : DialogBase
    {
        [SerializeField]
        protected UILabel Label;

        [SerializeField]
        protected GameObject NoButton;

        protected Action OnYes;

        public enum Mode
        {
            YesNo,
            YesOnly
        }

        public void Initialize(Action onYes, string labelKey, Mode mode, Color color)
        {
            OnYes = onYes;

            Label.text = Localization.Get(labelKey);
            Label.color = color;
            // In YesOnly mode, Yes is the only way out.
            NoButton.SetActive(mode == Mode.YesNo);
        }

        #region GUI EVENTS

        public void OnYesClick()
        {
            SoundPlayer.PlayButtonSound();

            if (OnYes != null)
            {
                OnYes();
            }

            Close();
        }

        public void OnNoClick()
        {
            SoundPlayer.PlayButtonSound();

            Close();
        }

        #endregion
    }
}
