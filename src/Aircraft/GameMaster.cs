/*
 * Runs a single flight. Awake resets the static run totals, spawns the selected plane prefab,
 * binds the camera and copies fuel and progress values from UserPrefs. Player actions (repair,
 * special bomb, fuel restore, boost, base bomb) first check that the plane is alive, and most
 * spend stored resources. Killed units add to the static exp, score, damage and money totals
 * through OnUnitDied. When the plane's kill signal fires, FinishGame waits briefly, adds distance
 * bonuses and boosts, saves the totals and shows the end panel. Plane is static, so other classes
 * reach the current plane through GameMaster.Plane once Awake has run.
 */
using System.Collections;
using UnityEngine;
using strange.extensions.signal.impl;

namespace Aircraft
{
    public class GameMaster : MonoBehaviour
    {
        [SerializeField]
        protected CameraController MainCamera;

        [SerializeField]
        public Vector3 PlaneInitialPosition;

        [SerializeField]
        protected GameObject[] Bombs;

        /// <summary>
        /// Fuel refills available this flight, capped in Awake at the plane's MaxFuel and reduced
        /// by one per RestoreFuel.
        /// </summary>
        [HideInInspector]
        public int Fuel;

        /// <summary>
        /// Level and exp progress taken in Awake, before FinishGame adds this flight's exp.
        /// </summary>
        public float InitialExpProgress;
        public int Initiallevel;

        [SerializeField]
        protected int FrameRate = 60;

        /// <summary>
        /// False while the base-bomb cooldown runs; DropBaseBomb ignores requests until the
        /// cooldown timer sets it back.
        /// </summary>
        [HideInInspector]
        public bool BaseBombReady = true;

        [SerializeField]
        protected float BaseBombCooldownDuration = 0.1f;

        public Signal DropBaseBombSignal = new Signal();
        /// <summary>
        /// Carries the cooldown timer's progress on every tick. The health and fuel signals relay
        /// the plane's own signals, wired in CreatePlane.
        /// </summary>
        public Signal<float> OnBaseBombCooldownTickSignal = new Signal<float>();
        public Signal<float> PlaneHealthChangedSignal = new Signal<float>();
        public Signal<int> PlaneFuelChangedSignal = new Signal<int>();

        /// <summary>
        /// Static totals cleared in Awake, so they hold only the current flight.
        /// </summary>
        public static int ExpEarned { get; private set; }

        public static int Score { get; private set; }

        public static int DamageDone { get; private set; }
        public static int MoneyEarned { get; private set; }

        public static PlaneController Plane { get; private set; }

        public float MetersPassed
        {
            // Distance in metres, from the plane's distance in units and the settings scale.
            get { return Plane.PassedDistance * GameSettings.UnitToMeterScale; }
        }

        DummyTimer _baseBombCooldownTimer;

        /// <summary>
        /// Returns the repair count left. A dead plane spends nothing and gets the stored count,
        /// while a failed UseRepair returns 0 rather than that count.
        /// </summary>
        public int RepairPlane()
        {
            if (!Plane.IsAlive)
                return (int) UserPrefs.Instance.Repairs;

            if (!UserPrefs.Instance.UseRepair())
                return 0;

            Plane.Repair();

            return (int) UserPrefs.Instance.Repairs;
        }

        public int DropSpecialBomb()
        {
            if (!Plane.IsAlive)
                return UserPrefs.Instance.GetActiveBombAmount();

            if (!UserPrefs.Instance.RemoveActiveBomb())
                return 0;

            // The selected special-bomb value is cast to an index into Bombs; index 0 is the base
            // bomb used by DropBaseBomb.
            Plane.DropBomb(Bombs[(int) UserPrefs.Instance.SpecialBomb]);
            return UserPrefs.Instance.GetActiveBombAmount();
        }

        /// <summary>
        /// A successful restore lowers both the local Fuel and the stored fuel in UserPrefs; with
        /// no charges left it returns 0 and changes nothing.
        /// </summary>
        public int RestoreFuel()
        {
            if (!Plane.IsAlive)
                return Fuel;

            if (Fuel == 0)
                return 0;

            Plane.RestoreFuel();
            Fuel--;

            UserPrefs.Instance.UseFuel();
            return Fuel;
        }

        public void BoostPlane()
        {
            // Boosting spends the plane's own fuel, not the refill charges in Fuel.
            if (!Plane.HasFuel() || !Plane.IsAlive)
                return;

            Plane.UseFuel();
            Plane.RiseUp();
        }

        public static void AddExp(int value)
        {
            ExpEarned += value;
        }

        public static void AddScore(int value)
        {
            Score += value;
        }

        public static void AddDamage(int value)
        {
            DamageDone += value;
        }

        public static void AddMoney(int value)
        {
            MoneyEarned += value;
        }

        /// <summary>
        /// Called from Unit.Kill to credit each reward the unit carries.
        /// </summary>
        public static void OnUnitDied(Unit unit)
        {
            AddExp(unit.ExpOnKill);
            AddScore(unit.ScoreOnKill);
            AddDamage(unit.DamageDoneOnKill);
            AddMoney(unit.MoneyOnKill);
        }

        public void Resume()
        {
            Time.timeScale = 1;
        }

        public void Pause()
        {
            // A timeScale of 0 stops scaled time, so WaitForSeconds coroutines and scaled movement
            // also wait until Resume.
            Time.timeScale = 0;
            DialogsManager.Show(GUIElements.OptionsPanel);
        }

        protected void Awake()
        {
            // The pool is cleared before anything in this flight is spawned.
            PoolManager.Clear();
            Application.targetFrameRate = FrameRate;
            ExpEarned = 0;
            Score = 0;
            DamageDone = 0;
            MoneyEarned = 0;
            // CreatePlane must run before the camera setup and the Fuel cap, both of which read
            // Plane.
            CreatePlane();
            MainCamera.Initialize(Plane);
            Fuel = Mathf.Min(Plane.MaxFuel, (int) UserPrefs.Instance.Fuel);
            DropBaseBombSignal.AddListener(DropBaseBomb);
            InitialExpProgress = UserPrefs.Instance.GetExpProgress();
            Initiallevel = (int) UserPrefs.Instance.PlayerLevel;
        }

        void OnDestroy()
        {
            Plane.OnKillSignal.RemoveListener(OnGameFinished);
        }

        void CreatePlane()
        {
            // The prefab is loaded by the selected plane's name from the Planes folder under
            // Resources.
            var prefab = (GameObject) Resources.Load("Planes/" + UserPrefs.Instance.SelectedPlane);
            var initializedPlane = Instantiate(prefab);
            initializedPlane.transform.position = PlaneInitialPosition;
            Plane = initializedPlane.GetComponent<PlaneController>();
            // The relays are attached before Plane.Initialize, so signals the plane sends while
            // initializing also reach listeners here.
            Plane.OnHealthChangedSignal.AddListener(PlaneHealthChangedSignal.Dispatch);
            Plane.OnFuelChangedSignal.AddListener(PlaneFuelChangedSignal.Dispatch);
            Plane.Initialize();
            Plane.OnKillSignal.AddListener(OnGameFinished);
        }

        void OnGameFinished()
        {
            StartCoroutine(FinishGame());
        }

        IEnumerator FinishGame()
        {
            // Short pause before results are processed and the end panel appears.
            yield return new WaitForSeconds(1.4f);
            var prefs = UserPrefs.Instance;
            prefs.FlightComplete();

            // Whole distance steps only. Example: if MetersToGetExpBonus were 100 and
            // ExpBonusForMeters 5, a 350 m flight would add 5 × 3 = 15.
            ExpEarned += GameSettings.ExpBonusForMeters * Mathf.FloorToInt(MetersPassed / GameSettings.MetersToGetExpBonus);

            // The boost multiplies the full total, including kill exp and the distance bonus.
            if (prefs.IsXpBoostActive())
                ExpEarned = Mathf.RoundToInt(ExpEarned * GameSettings.ExpBoost);

            UserPrefs.Instance.AddExp(ExpEarned);

            // Distance is rounded down to whole thresholds. Example: with a threshold of 100, 350
            // m pays for 300 m. Exactly 100 m pays nothing, because the check is strictly greater.
            if (MetersPassed > GameSettings.RewardPerMetersThreshold)
            {
                var mul = Mathf.Floor(MetersPassed / GameSettings.RewardPerMetersThreshold) * GameSettings.RewardPerMetersThreshold;
                Score += Mathf.RoundToInt(mul * GameSettings.ScorePerMeter);
                MoneyEarned += Mathf.RoundToInt(mul * GameSettings.MoneyPerMeter);
            }

            // The money boost also covers the distance money just added.
            if (prefs.IsMoneyBoostActive())
                MoneyEarned = Mathf.RoundToInt(MoneyEarned * GameSettings.MoneyBoost);

            UserPrefs.Instance.AddScore(Score);
            UserPrefs.Instance.AddCommonMoney(MoneyEarned);
            DialogsManager.Show(GUIElements.GameEndPanel);
        }

        void RunBaseBombCooldown()
        {
            BaseBombReady = false;

            // The callback marks the bomb ready and stops the timer explicitly, so the cooldown
            // ends after one run.
            var OnFinish = new System.Action(()=>
            {
                BaseBombReady = true;
                _baseBombCooldownTimer.Stop();
            });

            // Created once on first use; later cooldowns reuse it through Restart.
            if (_baseBombCooldownTimer == null)
            {
                _baseBombCooldownTimer = TimerManager.CreateAndStart(OnFinish, BaseBombCooldownDuration, false);
                _baseBombCooldownTimer.OnTick = () =>
                {
                    OnBaseBombCooldownTickSignal.Dispatch(_baseBombCooldownTimer.Progress);
                };
            }

            _baseBombCooldownTimer.Restart();
        }

        void DropBaseBomb()
        {
            if (!BaseBombReady || !Plane.IsAlive)
                return;

            // Bombs[0] is the base bomb; special bombs are indexed from the saved selection.
            Plane.DropBomb(Bombs[0]);
            RunBaseBombCooldown();
        }
    }
}
