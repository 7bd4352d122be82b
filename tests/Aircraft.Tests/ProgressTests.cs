/*
 * Checks stored progress, defaults, timers and the object pool directly through Prefs,
 * PlayerPrefs, TimerManager and PoolManager, with no scene started. The save test clears progress
 * from memory and loads it back from the stored "save" string.
 */
using Aircraft;
using UnityEngine;
using Xunit;

namespace Aircraft.Tests
{
    public class ProgressTests : GameTest
    {
        [Fact]
        public void SavedProgressLoadsBackInANewRun()
        {
            Prefs.AddCommonMoney(100);
            Prefs.AddFuel(2);
            Prefs.AddBombs(BombType.Second, 7);
            Prefs.FlightComplete();
            Prefs.AddPlaneToCollection(PlaneType.Plane3);
            Prefs.Language = Languages.German;
            Prefs.Save();
            // UserPrefs.Clear also empties the stored save (see ClearGivesDefaults), so the string
            // is written back and reloaded to act as a later run.
            var stored = PlayerPrefs.GetString("save");

            UserPrefs.Clear();
            PlayerPrefs.SetString("save", stored);
            PlayerPrefs.Save();
            PlayerPrefs.Reload();

            // The key does not appear as plain text in the save, yet loading gives 300 money (200
            // + 100) and 7 fuel (5 + 2).
            Assert.DoesNotContain("CommonMoney", stored);
            Assert.Equal(300, (int) Prefs.CommonMoney);
            Assert.Equal(7, (int) Prefs.Fuel);
            Assert.Equal(7, (int) Prefs.BombsAmount[BombType.Second]);
            Assert.Equal(1, Prefs.GetCurrentFlights());
            Assert.True(Prefs.HasPlane(PlaneType.Plane3));
            Assert.Equal(Languages.German, Prefs.Language);
        }

        [Fact]
        public void ClearGivesDefaults()
        {
            Prefs.AddCommonMoney(100);
            UserPrefs.Clear();
            Assert.Equal(200, (int) Prefs.CommonMoney);
            Assert.Equal(25, (int) Prefs.PremiumMoney);
            Assert.Equal(string.Empty, PlayerPrefs.GetString("save"));
        }

        [Fact]
        public void TimersFireOnceLoopAndPause()
        {
            var once = 0;
            var looped = 0;
            var paused = 0;
            TimerManager.CreateAndStart(() => once++, 0.1f);
            TimerManager.CreateAndStart(() => looped++, 0.1f, false, true);
            TimerManager.CreateAndStart(() => paused++, 0.1f).Pause();
            // Over 0.35 s with 0.1 s timers, the one-shot timer fires once, the looping timer
            // fires at 0.1, 0.2 and 0.3, and the paused timer never fires.
            Engine.Run(0.35f);
            Assert.Equal(1, once);
            Assert.Equal(3, looped);
            Assert.Equal(0, paused);
        }

        [Fact]
        public void PoolHandsOutUnderThePrefabNameAndTakesItBack()
        {
            var prefab = Resources.Load<GameObject>("Effects/Explosion");
            var first = PoolManager.Get(prefab);
            var second = PoolManager.Get(prefab);
            // Two Gets without a return give two objects, each named after the prefab. Add
            // deactivates an object, and the next Get hands that same object back.
            Assert.Equal("Explosion", first.name);
            Assert.NotSame(first, second);
            Assert.True(first.activeSelf);
            PoolManager.Add(first);
            Assert.False(first.activeSelf);
            Assert.Same(first, PoolManager.Get(prefab));
        }
    }
}
