/*
 * Credits the player with bombs of the active type through a row of buttons, one per bomb type
 * other than Base and None. When GetActiveBombAmount reports zero, Start first moves SpecialBomb
 * to a type in stock. It then clones the template for each type, wires each click to OnBombSelect
 * and preselects the button that matches SpecialBomb. _currentView holds the one selected button,
 * and OnBombSelect refuses buttons with zero Amount. While nothing is selected,
 * OnBombsChangedSignal selects the button of whichever type changes; the listener is added in
 * Start and removed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Aircraft.UI
{
    /// <summary>
    /// Builds one button per bomb type except Base and None from a hidden template and keeps a
    /// single one selected, mirrored into UserPrefs.SpecialBomb.
    /// </summary>
    public class BombSelectionView : MonoBehaviour
    {
        [SerializeField] protected GameObject BombSample;

        [SerializeField] protected UIGrid Grid;

        private readonly List<BombButtonView> _views = new List<BombButtonView>();
        private BombButtonView _currentView;

        private void Start()
        {
            var userPrefs = UserPrefs.Instance;
            // The template stays hidden so that only its clones show in the grid.
            BombSample.SetActive(false);

            var bombTypes = Enum.GetValues(typeof(BombType));
            var activeBombsAmount = userPrefs.GetActiveBombAmount();
            // SpecialBomb moves to the first type in enum order whose BombsAmount entry is
            // positive; if no type qualifies, it keeps its old value.
            if (activeBombsAmount == 0)
                foreach (BombType type in bombTypes)
                {
                    if (!userPrefs.BombsAmount.ContainsKey(type) || userPrefs.BombsAmount[type] <= 0)
                        continue;
                    userPrefs.SpecialBomb = type;
                    break;
                }

            foreach (BombType type in bombTypes)
            {
                if (type == BombType.Base || type == BombType.None)
                    continue;

                var go = NGUITools.AddChild(Grid.gameObject, BombSample);
                go.SetActive(true);
                var bView = go.GetComponent<BombButtonView>();
                // Indexes BombsAmount directly, so every type left here must have an entry.
                bView.Initialize(type, userPrefs.BombsAmount[type]);
                _views.Add(bView);
                var btn = go.GetComponent<UIButton>();
                // bView is declared inside the loop, so each lambda captures its own button rather
                // than the last one created.
                EventDelegate.Set(btn.onClick, () =>
                {
                    OnBombSelect(bView);
                    SoundPlayer.PlayButtonSound();
                });

                // If this type's Amount is 0, OnBombSelect ignores the call and _currentView stays
                // null until a bomb change arrives.
                if (type == userPrefs.SpecialBomb)
                    OnBombSelect(bView);
            }

            Grid.Reposition();
            // This subscription is made after every button exists, so the Find in
            // OnBombValueChange can see them all.
            UserPrefs.Instance.OnBombsChangedSignal.AddListener(OnBombValueChange);
        }

        private void OnDestroy()
        {
            UserPrefs.Instance.OnBombsChangedSignal.RemoveListener(OnBombValueChange);
        }

        private void OnBombValueChange(BombType bType, int amount)
        {
            // This only acts while nothing is selected; once a button is selected, later amount
            // changes never move the selection.
            if (_currentView != null)
                return;

            // This picks the button of the changed type; OnBombSelect still ignores it if that
            // button shows an Amount of 0.
            var bView = _views.Find(v => v.Bomb == bType);
            OnBombSelect(bView);
        }

        private void OnBombSelect(BombButtonView view)
        {
            // Reselecting the current button, or clicking one with no bombs, changes nothing.
            // SpecialBomb is therefore only set from a button whose Amount is nonzero.
            if (_currentView == view || view.Amount == 0)
                return;

            // This uses Unity's bool conversion, which is false both for null and for a destroyed
            // view.
            if (_currentView)
                _currentView.SetSelected(false);
            view.SetSelected(true);
            _currentView = view;
            UserPrefs.Instance.SpecialBomb = view.Bomb;
        }
    }
}
