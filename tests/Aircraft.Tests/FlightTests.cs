/*
 * Tests a flight from the menu into battle and back. Most tests call Fly to reach the air with
 * every tutorial marked as shown, then press named buttons through the host screen and run the
 * engine for simulated seconds before checking the plane, units, rewards and stored progress.
 * Hover and Place set up aimed scenes: Hover pins the plane at its height, and Place sets a unit
 * on a short ground spline under a chosen x. Tutorial tests skip Fly so that their panels appear.
 */
using System.Linq;
using Aircraft.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Aircraft.Tests
{
    public class FlightTests : GameTest
    {
        /// <summary>
        /// Read from GameMaster on each use, so it always gives the plane of the current flight; it
        /// is only meaningful after Fly has loaded the battle.
        /// </summary>
        static PlaneController Plane { get { return GameMaster.Plane; } }

        /// <summary>From the menu into the air, tutorials done.</summary>
        static void Fly()
        {
            // Marking every tutorial as shown keeps their panels from stopping time or covering
            // the controls, as Tutorial2HoldsTimeUntilClosed shows one does.
            Prefs.Tutorial1Shown = true;
            Prefs.Tutorial2Shown = true;
            Prefs.SpeedBoostTutorialShown = true;
            Prefs.BombTutorialShown = true;
            Prefs.FuelTutorialShown = true;
            Start("Main");
            Press("ToBattle");
            // Half a simulated second lets the battle load and the plane appear before the test
            // touches GameMaster.Plane.
            Engine.Run(0.5f);
        }

        /// <summary>Keeps the plane in place, as if it hovered, so what happens below it can be aimed.</summary>
        static void Hover()
        {
            // With no gravity and no velocity the plane stays where it is, so bombs fall onto a
            // known x. Call this after Fly, because it acts on the current plane.
            Plane.CachedRigidbody.gravityScale = 0;
            Plane.CachedRigidbody.velocity = Vector2.zero;
        }

        static T Place<T>(string prefab, float x) where T : Unit
        {
            // The instance comes from the pool for the prefab loaded from that resource path, so
            // it may be a reused unit.
            return Place(PoolManager.Get<T>(Resources.Load<GameObject>(prefab)), x);
        }

        static T Place<T>(T unit, float x) where T : Unit
        {
            // Four points at height -2.5 span x-2 to x+2; for x = 10 they are 8, 9, 11 and 12, so
            // the unit walks a short level path around x.
            unit.Initialize(0.5f, new GoSpline(new[] {new Vector3(x - 2, -2.5f), new Vector3(x - 1, -2.5f), new Vector3(x + 1, -2.5f), new Vector3(x + 2, -2.5f)}), 0);
            // The same unit is returned, so callers keep a typed reference for later checks.
            return unit;
        }

        [Fact]
        public void ToBattleLoadsTheGameWithTheSelectedPlaneAndTwoTiles()
        {
            Prefs.AddPlaneToCollection(PlaneType.Plane1);
            Prefs.AddPlaneToCollection(PlaneType.Plane3);
            Prefs.SelectedPlane = PlaneType.Plane3;
            Fly();
            // The active scene stays "Loader" while the battle runs; the test also checks that the
            // loading screen has gone.
            Assert.Equal("Loader", SceneManager.GetActiveScene().name);
            Assert.False(Shows("LoadingScreen"));
            Assert.Equal(PlaneType.Plane3, Plane.Type);
            // Only active tiles count, so pooled inactive tiles are not included.
            Assert.Equal(2, Engine.SceneObjects.Count(g => g.activeInHierarchy && g.GetComponent<SceneTile>()));
        }

        [Fact]
        public void GameSetUpCarriesUpgradesCameraListenerAndTiles()
        {
            Prefs.AddPlaneToCollection(PlaneType.Plane1);
            Prefs.GetPlaneData(PlaneType.Plane1).AddUpgradeValue(PlaneProperty.Armor);
            Fly();
            Assert.Equal(11f, Plane.MaxHealth);
            // The camera and the music player are children of the plane, so they move with it.
            Assert.Same(Plane.transform, Camera.main.transform.parent);
            var music = GameObject.FindGameObjectWithTag(Constants.MusicPlayerTag);
            Assert.Same(Plane.transform, music.transform.parent);
            Assert.StartsWith("Battle", music.GetComponent<AudioSource>().clip.name);

            // The battle widens the view beyond the stub camera's default of 60.
            Assert.True(Camera.main.fieldOfView > 60f);

            // Sorted by x, tiles[0] is the tile under the plane and tiles[1] the one ahead; only
            // the one ahead has a path, with units beyond it.
            var tiles = Engine.SceneObjects.Where(g => g.activeInHierarchy && g.GetComponent<SceneTile>()).OrderBy(g => g.transform.position.x).ToList();
            Assert.Null(tiles[0].GetComponent<SceneTile>().Path);
            Assert.NotNull(tiles[1].GetComponent<SceneTile>().Path);
            Assert.Contains(Engine.SceneObjects, g => g.activeInHierarchy && g.GetComponent<Unit>() && g.transform.position.x > tiles[1].transform.position.x);

            // After the plane moves 20 units forward, the furthest active tile is expected exactly
            // 20 units past the old second tile (to 3 decimals): the tiles follow the plane.
            Plane.transform.position += new Vector3(20, 0, 0);
            Engine.Run(0.1f);
            var last = Engine.SceneObjects.Where(g => g.GetComponent<SceneTile>() && g.activeInHierarchy).Max(g => g.transform.position.x);
            Assert.Equal(tiles[1].transform.position.x + 20, last, 3);
        }

        [Fact]
        public void ControlsSpendWhatTheyUse()
        {
            Fly();
            var height = Plane.transform.position.y;
            Press("Boost");
            // Boost lifts the plane and draws the fuel bar below full.
            Assert.True(Plane.transform.position.y > height);
            Assert.True(Find<IngamePanelView>().GetComponentsInChildren<UIProgressBar>().First(b => b.name == "FuelBar").value < 1f);

            Press("RestoreFuel");
            // RestoreFuel takes one from the fresh stock of 5 (ProgressTests gets 7 from 5 + 2),
            // leaving 4, and the first "Count" label shows it.
            Assert.Equal(4, (int) Prefs.Fuel);
            Assert.Equal("4", Text("Count", 1));

            Press("Repair");
            // Repair and the special bomb likewise each take one from their stock.
            Assert.Equal(4, (int) Prefs.Repairs);

            Press("SpecialBomb");
            Assert.Equal(49, (int) Prefs.BombsAmount[BombType.First]);

            Press("Pause");
            // Pause stops time, and closing the pause panel sets it back to normal speed.
            Assert.Equal(0f, Time.timeScale);
            Press("Close");
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void PremiumBombDropsFourMore()
        {
            Prefs.SpecialBomb = BombType.Premium;
            Fly();
            Hover();
            // Raising the plane by 3 gives the bombs room to fall. After one press, five bombs are
            // active: one premium bomb plus the four it releases, as the test name says.
            Plane.transform.position += new Vector3(0, 3, 0);
            Press("SpecialBomb");
            Engine.Run(0.2f);
            Assert.Equal(5, Engine.SceneObjects.Count(g => g.activeInHierarchy && g.GetComponent<Bomb>()));
            Assert.Equal(4, (int) Prefs.BombsAmount[BombType.Premium]);
        }

        [Fact]
        public void BaseBombKillsTheUnitBelowAndPaysItsRewards()
        {
            Fly();
            Hover();
            // The soldier stands right below the plane, and 1.5 s is enough for the bomb to land.
            // Expected pay: 5 experience, 10 score and 5 money. A mockup and an explosion remain
            // in the scene.
            var unit = Place<Unit>("Units/Soldier", Plane.transform.position.x);
            Press("BaseBomb");
            Engine.Run(1.5f);
            Assert.False(unit.gameObject.activeSelf);
            Assert.Equal(5, GameMaster.ExpEarned);
            Assert.Equal(10, GameMaster.Score);
            Assert.Equal(5, GameMaster.MoneyEarned);
            Assert.Contains(Engine.SceneObjects, g => g.GetComponent<UnitMockup>());
            Assert.Contains(Engine.SceneObjects, g => g.GetComponent<Explosion>());
        }

        [Fact]
        public void TreesBendInsteadOfDying()
        {
            Fly();
            Hover();
            // A bombed tree stays active and plays "TreeMove"; the stub Animator only records the
            // last state played. It pays no experience.
            var tree = Place<Tree>("Units/Tree", Plane.transform.position.x);
            Press("BaseBomb");
            Engine.Run(1.5f);
            Assert.True(tree.gameObject.activeSelf);
            Assert.Equal("TreeMove", tree.GetComponent<Animator>().State);
            Assert.Equal(0, GameMaster.ExpEarned);
        }

        [Fact]
        public void ShooterInViewDamagesThePlaneUntilItDies()
        {
            Fly();
            Hover();
            // Kept in a local because the plane's death detaches the camera, which the test checks
            // at the end.
            var camera = Camera.main;
            // A turret 4 units ahead damages the plane within 3 s without killing it, and kills it
            // within a further 20 s.
            Place<Unit>("Units/Turret", Plane.transform.position.x + 4);
            Engine.Run(3f);
            Assert.True(Plane.IsAlive);
            Assert.True(Find<IngamePanelView>().GetComponentsInChildren<UIProgressBar>().First(b => b.name == "HealthBar").value < 1f);
            Engine.Run(20f);
            Assert.False(Plane.IsAlive);
            Assert.Null(camera.transform.parent);
        }

        [Fact]
        public void PlaneLeftAloneFallsAndDiesOnTheGround()
        {
            Fly();
            var camera = Camera.main;
            // Without Hover, gravity brings the plane down; 5 s is enough for it to hit the ground
            // and die.
            Engine.Run(5f);
            Assert.False(Plane.IsAlive);
            Assert.Null(camera.transform.parent);
        }

        [Fact]
        public void BackgroundFollowsTheCameraAtItsOwnHeight()
        {
            Fly();
            var background = Engine.SceneObjects.First(g => g.name == "Background");
            var y = background.transform.position.y;
            Engine.Run(2f);
            // After 2 s the background has moved forward past x = 3 while its height is unchanged,
            // so it follows the camera along x only.
            Assert.True(background.transform.position.x > 3f);
            Assert.Equal(y, background.transform.position.y, 3);
        }

        [Fact]
        public void WalkersWalkAimAndFire()
        {
            Fly();
            Hover();
            // A soldier 5 units ahead has 6 s to move along its spline and fire at least one
            // projectile.
            var walker = Place<Unit>("Units/Soldier", Plane.transform.position.x + 5);
            var start = walker.transform.position.x;
            Engine.Run(6f);
            Assert.NotEqual(start, walker.transform.position.x);
            Assert.Contains(Engine.SceneObjects, g => g.GetComponent<Projectile>());
        }

        [Fact]
        public void PooledWalkerStaysWhereItIsPlacedAgain()
        {
            Fly();
            Hover();
            var x = Plane.transform.position.x;
            var walker = Place<Unit>("Units/Soldier", x + 5);
            // The walker is moved along its spline, returned to the pool and taken out again.
            // Placing it at x + 20 must win over its earlier progress: a tenth of a second later
            // it is still beyond x + 15.
            walker.MovenOnSpline(0.6f);
            PoolManager.Add(walker.gameObject);
            PoolManager.Remove(walker.gameObject);
            Place(walker, x + 20);
            Engine.Run(0.1f);
            Assert.True(walker.transform.position.x > x + 15);
        }

        [Fact]
        public void FlightEndCountsDistanceLevelsUpAndReturnsToTheMenu()
        {
            Fly();
            Hover();
            // Expected totals after a 600-unit flight: experience rises from the 30 added to 40,
            // score reaches 120, money rises from the default 200 to 260, and the player reaches
            // level 2.
            GameMaster.AddExp(30);
            Plane.transform.position += new Vector3(600, 0, 0);
            Plane.Kill();
            Engine.Run(2f);
            Assert.True(Shows("GameEndPanel(Clone)"));
            Assert.Equal(1, Prefs.GetCurrentFlights());
            Assert.Equal(40, GameMaster.ExpEarned);
            Assert.Equal(120, (int) Prefs.Score);
            Assert.Equal(260, (int) Prefs.CommonMoney);
            Assert.Equal(2, (int) Prefs.PlayerLevel);
            Assert.True(Prefs.NewLevelReached);

            // Accept returns to the menu, which shows the level-up panel because NewLevelReached
            // was set.
            Press("Accept");
            Assert.Equal("Main", SceneManager.GetActiveScene().name);
            Assert.True(Shows("LvlUpPanel(Clone)"));
        }

        [Fact]
        public void BoostsMultiplyTheFlightsRewards()
        {
            // With both boosts set to 2 flights, the flight's 20 experience is paid as 23 and its
            // 10 money as 12. One boosted flight is used, leaving 1 of 2.
            Prefs.AddExpBoost(2);
            Prefs.AddMoneyBoost(2);
            Fly();
            Hover();
            GameMaster.AddExp(20);
            GameMaster.AddMoney(10);
            Plane.Kill();
            Engine.Run(2f);
            Assert.Equal(23, GameMaster.ExpEarned);
            Assert.Equal(12, GameMaster.MoneyEarned);
            Assert.Equal(1, (int) Prefs.XpBoostFlights);
        }

        [Fact]
        public void Tutorial2HoldsTimeUntilClosed()
        {
            // Only the first tutorial is marked, so the second appears within 2.5 s. While it is
            // open, time is stopped and the plane does not move during a further second.
            Prefs.Tutorial1Shown = true;
            Start("Main");
            Press("ToBattle");
            Engine.Run(2.5f);
            Assert.True(Shows("Tutorial2Panel(Clone)"));
            Assert.Equal(0f, Time.timeScale);
            var x = Plane.transform.position.x;
            Engine.Run(1f);
            Assert.Equal(x, Plane.transform.position.x);
            Press("Close");
            Assert.Equal(1f, Time.timeScale);
            Assert.True(Prefs.Tutorial2Shown);
        }

        [Fact]
        public void TutorialCircleWalksBoostBombAndFuel()
        {
            // The tutorial circle walks through boost, then bomb, then fuel. Pressing RestoreFuel
            // before fuel is low does not complete the fuel step. After nine more boosts, which
            // use fuel, the circle returns, and RestoreFuel then completes the step.
            Prefs.Tutorial2Shown = true;
            Start("Main");
            Press("ToBattle");
            Engine.Run(0.5f);
            Assert.True(Shows("TutorialCircle"));
            Press("Boost");
            Assert.True(Prefs.SpeedBoostTutorialShown);
            Press("BaseBomb");
            Assert.True(Prefs.BombTutorialShown);
            Assert.False(Shows("TutorialCircle"));
            Press("RestoreFuel");
            Assert.False(Prefs.FuelTutorialShown);
            for (var i = 0; i < 9; i++) Press("Boost");
            Assert.True(Shows("TutorialCircle"));
            Press("RestoreFuel");
            Assert.True(Prefs.FuelTutorialShown);
            Assert.False(Shows("TutorialCircle"));
        }
    }
}
