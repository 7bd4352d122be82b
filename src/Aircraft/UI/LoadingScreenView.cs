/*
 * Picks a random terrain, loads the Game scene additively behind this screen while advancing a
 * progress bar, and then removes its own root.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Aircraft.UI
{
    public class LoadingScreenView : MonoBehaviour
    {
        [SerializeField] protected TweenProgressBar ProgressBar;

        [SerializeField] protected GameObject Root;

        private AsyncOperation _loadingOperation;
        private bool _firstFrameSkipped;

        private void Start()
        {
            SelectTerrain();
            _loadingOperation = SceneManager.LoadSceneAsync("Game", LoadSceneMode.Additive);
            ProgressBar.SetValue(0);
        }

        private void Update()
        {
            // The bar only ever moves forward to the operation's reported progress.
            if (ProgressBar.Value < _loadingOperation.progress)
                ProgressBar.SetValueTo(_loadingOperation.progress);

            if (!_loadingOperation.isDone)
                return;
            // Once isDone is true, the root is kept for one more frame before it is destroyed.
            if (!_firstFrameSkipped)
            {
                _firstFrameSkipped = true;
                return;
            }

            Root.SetActive(false);
            Destroy(Root);
        }

        private static void SelectTerrain()
        {
            // Random.Range with int arguments excludes the maximum, so this yields an index from 0
            // to the count of Terrain values minus 1.
            UserPrefs.Instance.TerrainScene = (Terrain)UnityEngine.Random.Range(0, Enum.GetValues(typeof(Terrain)).Length);
        }
    }
}
