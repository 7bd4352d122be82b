using System;
using System.IO;
using System.Linq;
using Aircraft;
using Aircraft.UI;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Aircraft.Tests
{
    /// <summary>
    /// Each test starts a new run of the game: a new data folder, no objects, fresh progress.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected GameTest()
        {
            World.Register();
            NewRun(Path.Combine(Path.GetTempPath(), "aircraft-tests", Guid.NewGuid().ToString("N")));
        }

        /// <summary>Nothing kept in memory from an earlier run; progress and settings read from dataPath.</summary>
        static void NewRun(string dataPath)
        {
            Engine.Reset();
            Engine.DataPath = dataPath;
            PlayerPrefs.Reload();
            UserPrefs.Clear();
            PoolManager.Clear();
            MainMenuPanelView.RequireAds = false;
            MainMenuPanelView.RequireShop = false;
            Utils.InternetChecked = false;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Debug.Quiet = true;
        }

        public void Dispose()
        {
            Engine.Run(0.1f);
            Assert.Empty(Engine.Errors);
            Engine.Reset();
            Directory.Delete(Engine.DataPath, true);
        }

        protected static UserPrefs Prefs { get { return UserPrefs.Instance; } }

        /// <summary>Starts the game in a scene and lets its first frames run.</summary>
        protected static void Start(string scene)
        {
            Engine.Start(scene);
            Engine.Run(0.1f);
        }

        /// <summary>Ends this run and starts the game again, as a second start of the program would:
        /// the same files, nothing kept in memory.</summary>
        protected static void Restart(string scene)
        {
            var before = Engine.DataPath;
            Assert.Empty(Engine.Errors);
            NewRun(before + "-again");
            Directory.Delete(Engine.DataPath, true);
            Directory.Move(before, Engine.DataPath);
            PlayerPrefs.Reload();
            Start(scene);
        }

        protected static void Press(string name)
        {
            var said = "";
            Host.Screen.Execute("press " + name, text => said = text);
            Assert.StartsWith("==", said);
        }

        protected static void Set(string name, string value)
        {
            var said = "";
            Host.Screen.Execute("set " + name + " " + value, text => said = text);
            Assert.StartsWith("==", said);
        }

        protected static string Screen { get { return Host.Screen.Show(); } }

        /// <summary>The text of the n-th shown label of that name.</summary>
        protected static string Text(string name, int n = 1)
        {
            return Host.Screen.Visible().Where(g => g.name == name).Select(g => g.GetComponent<UILabel>()).Where(l => l).ElementAt(n - 1).text;
        }

        /// <summary>The text shown on a button.</summary>
        protected static string Title(string button)
        {
            return Engine.SceneObjects.First(g => g.name == button && g.activeInHierarchy).GetComponentInChildren<UILabel>().text;
        }

        protected static bool Shows(string name)
        {
            return Engine.SceneObjects.Any(g => g.name == name && g.activeInHierarchy);
        }

        protected static T Find<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectOfType<T>();
        }
    }
}
