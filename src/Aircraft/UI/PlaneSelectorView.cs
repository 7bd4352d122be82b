/*
 * Plane picker for the hangar: one grid item per owned plane and three PlanePropertyView rows for
 * the selected plane. Start makes sure Plane1 is owned, builds the rows and then the plane list,
 * and OnEnable rebuilds the list on later activations. The selected index is shared state: Shift
 * moves it with wraparound, writes the plane to UserPrefs.SelectedPlane and centers the grid on
 * it. UpdateProperties reads the same index to feed each row the prefab's base value and the saved
 * upgrade data, and the legendary dialog reaches UpdateProperties through the shared refresh
 * signal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Aircraft.UI
{
    public class PlaneSelectorView : MonoBehaviour
    {
        [SerializeField]
        protected UIScrollView ScrollView;

        [SerializeField]
        protected GameObject PlaneSample;

        [SerializeField]
        protected UIGrid PlanesGrid;

        [SerializeField]
        protected PlanePropertyView PropertyViewSample;

        [SerializeField]
        protected UIGrid PropertiesGrid;

        [SerializeField]
        protected PlaneController[] IngamePrefabs;

        /// <summary>
        /// Index of the selected plane, used both as a grid child index and as an index into
        /// UserPrefs.Instance.Planes.
        /// </summary>
        protected int SelectedPlaneIdx = 0;

        protected PlanePropertyView[] PropertyViews = new PlanePropertyView[3];

        private readonly Signal _refreshPropertiesSignal = new Signal();
        private UICenterOnChild _centerOnChild;
        /// <summary>
        /// Unity calls OnEnable before Start, so this flag keeps OnEnable from refreshing before
        /// the rows and the grid component are set up.
        /// </summary>
        private bool _initialized;

        private void Start()
        {
            UserPrefs.Instance.AddPlaneToCollection(PlaneType.Plane1);

            _centerOnChild = PlanesGrid.GetComponent<UICenterOnChild>();
            _refreshPropertiesSignal.AddListener(UpdateProperties);

            InitalizeProperties();

            _initialized = true;
            Refresh();
        }

        private void OnEnable()
        {
            if (!_initialized)
            {
                return;
            }

            Refresh();
        }

        void Refresh()
        {
            List<Transform> children = PlanesGrid.GetChildList();
            foreach (var obj in children)
            {
                // Children are unparented before Destroy because Destroy takes effect only at the
                // end of the frame; otherwise the Reposition and GetIndex calls in CreatePlanes
                // would still count them.
                obj.parent = null;
                Destroy(obj.gameObject);
            }

            CreatePlanes();
            SelectPlane();
        }

        #region Planes

        void CreatePlanes()
        {
            Transform currentPlane = null;
            foreach (var data in UserPrefs.Instance.Planes)
            {
                PlaneType type = data.Type;
                PlaneData planeData = UserPrefs.Instance.GetPlaneData(type);
                // Planes without saved data get no grid item.
                if (planeData == null)
                {
                    continue;
                }

                GameObject go = NGUITools.AddChild(PlanesGrid.gameObject, PlaneSample);
                go.SetActive(true);
                var sprite = go.GetComponentInChildren<UISprite>();
                go.name = sprite.spriteName = type.ToString();
                sprite.MakePixelPerfect();

                // Remembers the item for the saved selection so that its grid index becomes
                // SelectedPlaneIdx after the reposition.
                if (type == UserPrefs.Instance.SelectedPlane)
                {
                    currentPlane = go.transform;
                }
            }

            PlanesGrid.Reposition();
            SelectedPlaneIdx = PlanesGrid.GetIndex(currentPlane);
        }

        void SelectPlane()
        {
            UpdateProperties();
            // The scroll position is the index over count - 1, and Max(1, ...) keeps a single
            // plane from dividing by zero. Example: 4 planes with index 2 give 2/3 ≈ 0.67.
            int divider = Mathf.Max(1, UserPrefs.Instance.Planes.Count - 1);
            float from = SelectedPlaneIdx;
            float to = from/divider;
            ScrollView.InvalidateBounds();
            ScrollView.SetDragAmount(to, 1, false);
        }

        #endregion

        #region Properties

        void InitalizeProperties()
        {
            int currentIdx = 0;
            // The sample row is reused as the view of the first property (Armor), so copies are
            // made for the others, None skipped, to fill exactly the 3 slots.
            PropertyViews[currentIdx++] = PropertyViewSample;
            foreach (PlaneProperty prop in Enum.GetValues(typeof (PlaneProperty)))
            {
                if (prop == PlaneProperty.None || prop == PlaneProperty.Armor)
                {
                    continue;
                }
                GameObject go = NGUITools.AddChild(PropertiesGrid.gameObject, PropertyViewSample.gameObject);
                PropertyViews[currentIdx++] = go.GetComponent<PlanePropertyView>();
            }

            currentIdx = 0;
            foreach (var propertyView in PropertyViews)
            {
                // Each row gets the property whose enum value equals its position in
                // PropertyViews, 0 to 2.
                propertyView.Initialize((PlaneProperty) currentIdx++, _refreshPropertiesSignal);
            }

            PropertiesGrid.Reposition();
        }


        void UpdateProperties()
        {
            // The prefab matching the selected type supplies each property's base value, and the
            // saved data supplies the upgrades.
            PlaneController ctrl = GetPlanePrefab();
            PlaneData data = UserPrefs.Instance.GetPlaneData(GetSelectedPlaneType());
            foreach (var propertyView in PropertyViews)
            {
                propertyView.Refresh(data, ctrl.ValueToProperty(propertyView.PlaneProp));
            }
        }

        #endregion

        PlaneController GetPlanePrefab()
        {
            return Array.Find(IngamePrefabs, controller => controller.Type == GetSelectedPlaneType());
        }

        PlaneType GetSelectedPlaneType()
        {
            return UserPrefs.Instance.Planes[SelectedPlaneIdx].Type;
        }

        void Shift(int i)
        {
            SoundPlayer.PlayButtonSound();

            // Wraps around: with 3 planes, +1 from index 2 goes to 0 and -1 from 0 goes to 2. With
            // one plane the new index equals the old one and nothing happens.
            int maxCount = UserPrefs.Instance.Planes.Count - 1;
            int newValue = SelectedPlaneIdx + i;
            if (newValue > maxCount)
            {
                newValue = 0;
            }
            else if (newValue < 0)
            {
                newValue = maxCount;
            }

            if (newValue == SelectedPlaneIdx)
            {
                return;
            }

            SelectedPlaneIdx = newValue;
            // The selection is written to prefs here but not saved.
            UserPrefs.Instance.SelectedPlane = GetSelectedPlaneType();
            _centerOnChild.CenterOn(PlanesGrid.transform.GetChild(newValue));
            UpdateProperties();
        }

        #region GUI EVENTS

        public void OnLeftArrowClick()
        {
            Shift(-1);
        }

        public void OnRightArrowClick()
        {
            Shift(1);
        }

        #endregion
    }
}
