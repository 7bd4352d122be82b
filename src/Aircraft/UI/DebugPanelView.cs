/*
 * Builds a test panel that sets terrain, era, special bomb and plane from toggle groups, one
 * toggle per enum value. Each selection writes straight into UserPrefs. Its buttons add bombs,
 * repairs and fuel in amounts read from labels, and a text field edits the current era's flight
 * count. StartGame writes that field back, adds the selected plane to the collection, saves and
 * loads the Game scene. Each category gets its own toggle group id (1 terrain, 2 era, 3 bomb, 4
 * plane), so checking one toggle only unchecks others in the same category.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Aircraft.UI
{
    public class DebugPanelView : MonoBehaviour
    {
        [SerializeField] protected UIButton BtnSample;

        [SerializeField] protected UIGrid TerrainGrid;

        [SerializeField] protected UIGrid EraGrid;

        [SerializeField] protected UIGrid BombGrid;

        [SerializeField] protected UIGrid PlaneGrid;

        [SerializeField] protected UIButton StartButton;

        [SerializeField] protected UILabel BombsAmountLabel;

        [SerializeField] protected UIButton AddBombsButton;

        [SerializeField] protected UILabel RepairsAmountLabel;

        [SerializeField] protected UIButton AddRepairsButton;

        [SerializeField] protected UILabel FuelAmountLabel;

        [SerializeField] protected UIButton AddFuelButton;

        [SerializeField] protected UIInput FlightsInput;

        /// <summary>
        /// The value is kept in a constant because AddBombs looks up the checked toggle by this
        /// same group id.
        /// </summary>
        private const int BombToggleGroup = 3;

        private void Start()
        {
            CreateTerrainSelection();
            CreateEraSelection();
            CreateBombSelection();
            CreatePlaneSelection();

            EventDelegate.Set(AddBombsButton.onClick, AddBombs);
            EventDelegate.Set(StartButton.onClick, StartGame);
            EventDelegate.Set(AddRepairsButton.onClick, AddRepair);
            EventDelegate.Set(AddFuelButton.onClick, AddFuel);

            UpdateFlights();
            AdsManager.ShowInterstitial();
        }

        private void CreatePlaneSelection()
        {
            Predicate<PlaneType> check = plane => UserPrefs.Instance.SelectedPlane == plane;
            CreateChekboxes(PlaneGrid, 4, OnPlaneSet, check);
        }

        private static void OnPlaneSet(PlaneType plane)
        {
            UserPrefs.Instance.SelectedPlane = plane;
        }

        private void CreateBombSelection()
        {
            Predicate<BombType> check = bomb => UserPrefs.Instance.SpecialBomb == bomb;
            CreateChekboxes(BombGrid, BombToggleGroup, OnBombSet, check);
        }

        private static void OnBombSet(BombType bomb)
        {
            UserPrefs.Instance.SpecialBomb = bomb;
        }

        private void CreateEraSelection()
        {
            Predicate<Era> check = era => UserPrefs.Instance.CurrentEra == era;
            CreateChekboxes(EraGrid, 2, OnEraSet, check);
        }

        private void OnEraSet(Era era)
        {
            var userPrefs = UserPrefs.Instance;
            userPrefs.SetEra(era);
            // Flights is kept per era, so the field is reloaded from the newly chosen era.
            UpdateFlights();
        }

        private void UpdateFlights()
        {
            var userPrefs = UserPrefs.Instance;

            // Flights is indexed by CurrentEra, so it must already hold an entry for that era.
            FlightsInput.value = userPrefs.Flights[userPrefs.CurrentEra].ToString();
        }

        private void CreateTerrainSelection()
        {
            Predicate<Terrain> check = terrain => UserPrefs.Instance.TerrainScene == terrain;
            CreateChekboxes(TerrainGrid, 1, OnTerrainSet, check);
        }

        private static void OnTerrainSet(Terrain scene)
        {
            UserPrefs.Instance.TerrainScene = scene;
        }

        /// <summary>
        /// Creates one cloned button per enum value, labels and names it with the value's name, and
        /// makes its click pass that value to onClick. The struct and IConvertible constraint is
        /// the closest this generic comes to requiring an enum.
        /// </summary>
        private void CreateChekboxes<T>(UIGrid grid, int toggleGroup, Action<T> onClick, Predicate<T> toggleCheck)
            where T : struct, IConvertible
        {
            UIToggle toggleToCheck = null;
            foreach (T value in Enum.GetValues(typeof(T)))
            {
                var button = CreateBtn(grid.gameObject);
                // The value is copied per iteration so that each click handler keeps its own enum
                // value.
                var cachedValue = value;
                EventDelegate.Set(button.onClick, () => onClick(cachedValue));
                var btnName = value.ToString();
                button.GetComponentInChildren<UILabel>().text = btnName;
                // The button name matters: AddBombs parses the checked toggle's name back into a
                // BombType.
                button.name = btnName;

                var toggle = button.GetComponent<UIToggle>();
                toggle.group = toggleGroup;
                // Every toggle starts unchecked, and only the last one for which toggleCheck is
                // true is checked after the loop.
                toggle.Set(false);

                if (toggleCheck(value))
                    toggleToCheck = toggle;
            }

            // If no value matches, the group is left with nothing checked.
            if (toggleToCheck != null)
                toggleToCheck.Set(true);

            grid.Reposition();
        }

        private UIButton CreateBtn(GameObject parent)
        {
            var button = NGUITools.AddChild(parent, BtnSample.gameObject);
            button.SetActive(true);
            return button.GetComponent<UIButton>();
        }

        private void AddFuel()
        {
            // int.Parse throws FormatException on label text that isn't an integer, and then
            // nothing is added.
            var amount = int.Parse(FuelAmountLabel.text);
            UserPrefs.Instance.AddFuel(amount);
        }

        private void AddRepair()
        {
            var amount = int.Parse(RepairsAmountLabel.text);
            UserPrefs.Instance.AddRepairs(amount);
        }

        private void AddBombs()
        {
            // This takes the checked toggle of the bomb group, whose name is the BombType name set
            // in CreateChekboxes.
            var toggle = UIToggle.GetActiveToggle(BombToggleGroup);
            var bomb = (BombType)Enum.Parse(typeof(BombType), toggle.name);
            var amount = int.Parse(BombsAmountLabel.text);
            UserPrefs.Instance.AddBombs(bomb, amount);
        }

        private void StartGame()
        {
            // The typed flight count is applied first so that Save persists it before the scene
            // changes.
            ApplyFlights();
            UserPrefs.Instance.AddPlaneToCollection(UserPrefs.Instance.SelectedPlane);
            UserPrefs.Instance.Save();
            SceneManager.LoadScene("Game");
        }

        private void ApplyFlights()
        {
            var userPrefs = UserPrefs.Instance;
            userPrefs.Flights[userPrefs.CurrentEra] = int.Parse(FlightsInput.value);
        }
    }
}
