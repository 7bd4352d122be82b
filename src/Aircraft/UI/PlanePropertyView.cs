/*
 * One upgrade row for a single plane property. The selector calls Initialize once with the
 * property and a shared refresh signal, then calls Refresh with the plane's data and the prefab's
 * base value. The row shows base plus upgrades as a level number and as a bar animated by a timer.
 * A click buys one upgrade with common money or, at max level, opens the legendary dialog, which
 * receives the shared signal.
 */
using System;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Aircraft.UI
{
    public class PlanePropertyView : MonoBehaviour
    {
        [SerializeField]
        protected UIButton Button;

        [SerializeField]
        protected UIProgressBar Bar;

        [SerializeField]
        protected UILabel Level;

        [SerializeField]
        protected UILocalize Description;

        [SerializeField]
        protected UILabel Price;

        [SerializeField]
        protected float LerpDuration = 0.25f;

        [HideInInspector]
        public PlaneProperty PlaneProp;

        [SerializeField]
        protected Color NormalColor;

        [SerializeField]
        protected Color LegendaryColor;

        [SerializeField]
        protected UISprite[] SpritesToRecolor;

        [SerializeField]
        protected UISprite LevelBack;

        private PlaneData _data;
        private int _baseValue;
        private float _animationTargetTo;
        private float _animationTargetFrom;
        private DummyTimer _timer;

        /// <summary>
        /// Replaced in Initialize by the selector's signal, so every row and the legendary dialog
        /// share one signal.
        /// </summary>
        private Signal _refreshPropertiesSignal = new Signal();

        public void Initialize(PlaneProperty prop, Signal refreshProperties)
        {
            PlaneProp = prop;
            _refreshPropertiesSignal = refreshProperties;

            // The localization key is the property name plus "Label", for example "ArmorLabel".
            Description.key = prop + "Label";
            Description.OnLocalize();

            // Placeholder until Refresh writes the actual upgrade price.
            Price.text = GameSettings.PlaneProperyUpgradeMinPrice.ToString();

            _timer = TimerManager.Create(null, LerpDuration, false, false);
            _timer.OnTick = OnTimerTick;
        }

        private void OnDestroy()
        {
            _timer.Dispose();
        }

        private void OnTimerTick()
        {
            Bar.value = Mathf.Lerp(_animationTargetFrom, _animationTargetTo, _timer.Progress);
        }

        public void Refresh(PlaneData data, int baseValue)
        {
            _data = data;
            _baseValue = baseValue;
            Refresh();
        }

        void Refresh()
        {
            float value = _data.GetUpgradeValue(PlaneProp);
            int fullValue = _baseValue + _data.GetUpgradeLimit();

            // The bar fraction is the level over base plus upgrade limit. Example: base 5, 3
            // upgrades and a limit of 10 give 8/15 ≈ 0.53 and a level label of 8.
            _animationTargetTo = (value + _baseValue)/fullValue;
            _animationTargetFrom = Bar.value;
            _timer.Restart();

            Level.text = ((int) (value + _baseValue)).ToString();
            Price.text = _data.GetUpgradePrice().ToString();
            // The button stays enabled at max level on a non-legendary plane, because a click
            // there opens the legendary dialog.
            Button.isEnabled = !(_data.IsLegendary && _data.IsMaxLevel(PlaneProp));

            UpdateColors();
        }

        void UpdateColors()
        {
            Color color = _data.IsLegendary ? LegendaryColor : NormalColor;
            foreach (var sprite in SpritesToRecolor)
            {
                sprite.color = color;
            }

            // Legendary planes get the purple counter background and LegendaryColor on all listed
            // sprites.
            LevelBack.spriteName = _data.IsLegendary ? "CounterBackgroundPurple" : "CounterBackground";
        }

        #region GUI EVENTS

        public void OnBtnClik()
        {
            SoundPlayer.PlayButtonSound();

            // At max level a click never charges money; it offers the legendary upgrade instead.
            if (_data.IsMaxLevel(PlaneProp))
            {
                ShowLegendaryDialog();
            }
            else
            {
                int price = _data.GetUpgradePrice();
                // Utils.IsPaymentPossible is asked about the common currency first, and the
                // upgrade is applied and saved only if SpendCommonMoney then succeeds.
                if (!Utils.IsPaymentPossible(price, false))
                {
                    return;
                }

                var prefs = UserPrefs.Instance;
                if (prefs.SpendCommonMoney(price))
                {
                    _data.AddUpgradeValue(PlaneProp);
                    prefs.Save();

                    Refresh();
                }
                else
                {
                    Debug.LogErrorFormat("Failed to upgrade property. Price {0}, Plane {1}, Property {2}({3}).",
                        price, _data.Type, PlaneProp, Level);
                }
            }
        }

        private void ShowLegendaryDialog()
        {
            DialogsManager.Show<LegendaryUpgradeDialogView>(GUIElements.LegendaryUpgradePanel)
                .Initialize(_refreshPropertiesSignal, _data);
        }

        #endregion
    }
}
