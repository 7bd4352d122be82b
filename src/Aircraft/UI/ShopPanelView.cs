using strange.extensions.signal.impl;
using UnityEngine;

namespace Aircraft.UI
{
    /// <summary>
    /// The shop: its sections share one close signal and are shown one at a time. The main menu
    /// hides itself when the shop opens and shows again when it closes.
    /// </summary>
    public class ShopPanelView : DialogBase
    {
        [SerializeField]
        protected ShopSection[] Sections;

        [SerializeField]
        protected ShopSection.Type FirstSection = ShopSection.Type.Money;

        private readonly Signal _closeShopSignal = new Signal();
        private MainMenuPanelView _mainMenu;

        /// <summary>
        /// Runs on opening, so every section is initialized before its own Start.
        /// </summary>
        private void Awake()
        {
            _mainMenu = FindObjectOfType<MainMenuPanelView>();
            _closeShopSignal.AddListener(Close);
            foreach (var section in Sections)
            {
                section.Initialize(_closeShopSignal);
            }

            ShowSection(FirstSection);
        }

        private void ShowSection(ShopSection.Type type)
        {
            foreach (var section in Sections)
            {
                section.SetVisible(section.SectionType == type);
            }
        }

        public override void Close()
        {
            base.Close();
            SoundPlayer.PlayButtonSound();
            _mainMenu.Show();
        }

        #region GUI EVENTS

        public void OnMoneyClick()
        {
            SoundPlayer.PlayButtonSound();
            ShowSection(ShopSection.Type.Money);
        }

        public void OnPremiumClick()
        {
            SoundPlayer.PlayButtonSound();
            ShowSection(ShopSection.Type.Premium);
        }

        public void OnPlanesClick()
        {
            SoundPlayer.PlayButtonSound();
            ShowSection(ShopSection.Type.Planes);
        }

        public void OnItemsClick()
        {
            SoundPlayer.PlayButtonSound();
            ShowSection(ShopSection.Type.Items);
        }

        #endregion
    }
}
