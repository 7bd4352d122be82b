/*
 * Registers the builders for five bomb variants, three units, a soldier wreck, a bullet and the
 * game-end panel. The bombs differ only in name, radius and premium flag. Unit<T> gives each
 * ground unit its layer, collider and detector, and derives all kill rewards from one number. Gun
 * gives shooters a child gun firing Units/Bullet, and Soldier looks up Units/SoldierWreck; both
 * keys are registered in this same Register.
 */
using Aircraft;
using Aircraft.UI;
using UnityEngine;
using static Host.Build;

namespace Host
{
    /// <summary>The Resources prefabs of bombs, units, wrecks, projectiles and the results panel.</summary>
    public static class Units
    {
        public static void Register()
        {
            // One radius feeds both DestructionRadius and ExplosionSize, e.g. Third uses 2.5 for
            // both. Only Premium sets IsPremium.
            Engine.AddResource("Bombs/Base", () => Bomb("Base", 1f, false));
            Engine.AddResource("Bombs/First", () => Bomb("First", 1.5f, false));
            Engine.AddResource("Bombs/Second", () => Bomb("Second", 2f, false));
            Engine.AddResource("Bombs/Third", () => Bomb("Third", 2.5f, false));
            Engine.AddResource("Bombs/Premium", () => Bomb("Premium", 1.5f, true));
            Engine.AddResource("Units/Soldier", Soldier);
            Engine.AddResource("Units/Turret", Turret);
            Engine.AddResource("Units/Tree", Tree);
            Engine.AddResource("Units/SoldierWreck", Wreck);
            Engine.AddResource("Units/Bullet", Bullet);
            Engine.AddResource("Prefabs/UI/" + GUIElements.GameEndPanel, GameEndPanel);
        }

        static GameObject Bomb(string name, float radius, bool premium)
        {
            var go = Node("Bomb" + name);
            go.layer = Layers.Bomb;
            go.Add<SpriteRenderer>().size = new Vector2(0.3f, 0.3f);
            // The collider radius of 0.15 is half the 0.3 sprite size.
            go.Add<CircleCollider2D>().radius = 0.15f;
            go.Add<Rigidbody2D>();
            // The HitMask holds only the unit layer's bit; if Layers.Unit were 8, the mask would
            // be 256.
            go.Add<Bomb>().With("HitMask", (LayerMask) (1 << Layers.Unit)).With("DestructionRadius", radius)
              .With("ExplosionSize", radius).With("FallSoundPrefab", Load<GameObject>("Sounds/BombFall"))
              .With("IsPremium", premium).With("Explosion", Load<GameObject>("Effects/Explosion"));
            return go;
        }

        /// <summary>
        /// Adds a sized SpriteRenderer and a VisualDetector to the same object. onlyOnLeftSide
        /// defaults to true, and only Bullet passes false.
        /// </summary>
        static VisualDetector Detector(GameObject go, Vector2 size, bool onlyOnLeftSide = true)
        {
            go.Add<SpriteRenderer>().size = size;
            return go.Add<VisualDetector>().With("OnlyOnLeftSide", onlyOnLeftSide);
        }

        /// <summary>A ground unit worth a kill: collider, detector, rewards, explosion and death sound.</summary>
        static T Unit<T>(GameObject go, Vector2 size, int reward) where T : Unit
        {
            go.layer = Layers.Unit;
            go.Add<BoxCollider2D>().size = size;
            // All rewards scale from reward. A soldier with 5 gives Exp 5, Score 10, Money 5 and
            // DamageDone 50. A turret with 10 gives 10, 20, 10 and 100. A tree with 0 gives
            // nothing.
            return go.Add<T>().With("ActivationDetecor", Detector(go, size))
                     .With("ExpOnKill", reward).With("ScoreOnKill", 2 * reward).With("MoneyOnKill", reward).With("DamageDoneOnKill", 10 * reward)
                     .With("Explosion", Load<GameObject>("Effects/ExplosionPlaceholder")).With("DeathSound", Load<GameObject>("Sounds/Death"));
        }

        /// <summary>
        /// The gun child sits 0.3 above the unit. Bullets spawn 0.3 ahead along the gun's local x,
        /// fly at speed 8 with a spread of 6, and deal damage. The soldier fires every 2 for 2
        /// damage, the turret every 1.5 for 3.
        /// </summary>
        static ShooterAspect Gun(GameObject unit, float delay, float damage)
        {
            var gun = Node("Gun", unit);
            gun.transform.localPosition = new Vector3(0, 0.3f, 0);
            return gun.Add<ShooterAspect>().With("ShootDelay", delay).With("Gun", gun.transform).With("RestartDelay", 0.5f)
                      .With("ShootSound", Load<GameObject>("Sounds/Shot"))
                      .With("Projectile", new ProjectileData {Prefab = Load<GameObject>("Units/Bullet"), LocalSpawnPoint = new Vector2(0.3f, 0), Damage = damage, Speed = 8, SpreadArc = 6});
        }

        static GameObject Soldier()
        {
            var go = Node("Soldier");
            var body = go.Add<Rigidbody2D>();
            // A kinematic body is not moved by gravity or forces.
            body.isKinematic = true;
            // This GetComponent needs the UnitMockup that Wreck adds.
            Unit<Unit>(go, new Vector2(0.4f, 0.8f), 5).With("DestroyedMockup", Load<GameObject>("Units/SoldierWreck").GetComponent<UnitMockup>());
            var shooter = Gun(go, 2f, 2f);
            var aimer = shooter.gameObject.Add<AlignOnPlayer>().With("AimOffset", 0.5f);
            go.Add<WalkerAspect>().With("WalkRange", 1f).With("Speed", 0.02f).With("ControlledShooter", shooter).With("Aimer", aimer)
              .With("AimDuration", 0.3f).With("AlignOnPlayerInterval", 2f).With("WalkAnimator", go.Add<Animator>());
            return go;
        }

        static GameObject Turret()
        {
            var go = Node("Turret");
            go.isStatic = true;
            Unit<Unit>(go, new Vector2(0.8f, 0.6f), 10);
            // The turret's gun turns toward the player at RotateSpeed 90.
            Gun(go, 1.5f, 3f).gameObject.Add<LookAtPlayer>().RotateSpeed = 90;
            return go;
        }

        static GameObject Tree()
        {
            var go = Node("Tree");
            var sprite = Detector(Node("Sprite", go), new Vector2(1, 2));
            var bent = Detector(Node("Bent", go), new Vector2(1, 2));
            bent.gameObject.SetActive(false);
            // Unit<Tree> already passes a root detector under ActivationDetecor. This chain then
            // passes the Sprite child's detector under that name. The Bent detector starts
            // inactive.
            Unit<Tree>(go, new Vector2(0.6f, 2f), 0).With("ActivationDetecor", sprite).With("SpriteDetector", sprite).With("UniSpriteDetector", bent)
                .With("ScaleRange", new Vector2(0.8f, 1.2f)).With("RotationMaxAngle", 10f).With("Animator", go.Add<Animator>());
            return go;
        }

        static GameObject Wreck()
        {
            var go = Node("SoldierWreck");
            // The spin tweens to 360 degrees over 0.5, but starts disabled.
            var spin = go.Add<TweenRotation>();
            spin.to = new Vector3(0, 0, 360);
            spin.duration = 0.5f;
            spin.enabled = false;
            go.Add<UnitMockup>().With("ActivationDetecor", Detector(go, new Vector2(0.4f, 0.4f))).With("LookOnDamageSource", true).With("FallOffScreen", true);
            return go;
        }

        static GameObject Bullet()
        {
            var go = Node("Bullet");
            go.tag = Constants.ProjectileTag;
            go.layer = Layers.Projectile;
            // Zero gravity scale keeps the bullet from falling under gravity.
            go.Add<Rigidbody2D>().gravityScale = 0;
            go.Add<CircleCollider2D>().radius = 0.1f;
            go.Add<Projectile>().With("ActivationDetecor", Detector(go, new Vector2(0.2f, 0.2f), false))
              .With("Trail", Node("Trail", go).Add<TrailRenderer>());
            return go;
        }

        static GameObject GameEndPanel()
        {
            var root = Node("GameEndPanel");
            var view = root.Add<GameEndPanelView>();
            var ads = Node("Ads", root, false);
            // Each counter label is looked up through its LabelCounterEffect. The ad labels and
            // the WatchAd button sit under the Ads node.
            view.With("DamageLabel", Counter("Damage", root).GetComponent<LabelCounterEffect>())
                .With("DistanceLabel", Counter("Distance", root).GetComponent<LabelCounterEffect>())
                .With("ScoreLabel", Counter("Score", root).GetComponent<LabelCounterEffect>())
                .With("MoneyLabel", Counter("Money", root).GetComponent<LabelCounterEffect>())
                .With("LevelLabel", Counter("Level", root).GetComponent<LabelCounterEffect>())
                .With("XpBar", Bar<UIProgressBar>("XpBar", root).gameObject.Add<TweenProgressBar>())
                .With("AdsContainer", ads)
                .With("AdsMoneyLabel", Label("AdsMoney", ads))
                .With("AdsScoreLabel", Label("AdsScore", ads))
                .With("SlotXp", BoostSlot("XpBoost", root, "XpBoostLabel"))
                .With("SlotMoney", BoostSlot("MoneyBoost", root, "MoneyBoostLabel"));
            Button("WatchAd", ads, view.OnAdsBtnClick, "WatchAdLabel");
            Button("Accept", root, view.OnAcceptClick, "AcceptLabel");
            return root;
        }

        /// <summary>
        /// Price 10 in premium money and an icon named after the slot match the shop's XpBoost and
        /// MoneyBoost slots.
        /// </summary>
        static CommonSlotView BoostSlot(string name, GameObject parent, string titleKey)
        {
            var go = Node(name, parent);
            go.Add<UIButton>();
            var slot = go.Add<CommonSlotView>();
            Localized("Title", go, titleKey);
            return slot.With("Price", 10).With("IsPremiumMoney", true).With("PriceLabel", Label("Price", go))
                       .With("PriceIcon", Sprite("PriceIcon", go)).With("LevelLabel", Label("Level", go)).With("Icon", Sprite("Icon", go, name));
        }
    }
}
