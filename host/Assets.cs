using Aircraft;
using UnityEngine;
using static Host.Build;

namespace Host
{
    public static class Layers
    {
        public const int Plane = 8;
        public const int Bomb = 9;
        public const int Unit = 10;
        public const int Projectile = 11;
        public const int Ground = 12;

        /// <summary>The project's collision matrix: which layers never touch.</summary>
        public static void Configure()
        {
            Physics2D.IgnoreLayerCollision(Bomb, Plane);
            Physics2D.IgnoreLayerCollision(Bomb, Bomb);
            Physics2D.IgnoreLayerCollision(Bomb, Projectile);
            Physics2D.IgnoreLayerCollision(Projectile, Projectile);
            Physics2D.IgnoreLayerCollision(Projectile, Unit);
            Physics2D.IgnoreLayerCollision(Projectile, Ground);
        }
    }

    /// <summary>The Resources prefabs of planes, effects and sounds.</summary>
    public static class Assets
    {
        public static void Register()
        {
            for (var i = 0; i <= (int) PlaneType.Plane11; i++)
            {
                var type = (PlaneType) i;
                Engine.AddResource("Planes/" + type, () => Plane(type));
            }
            Engine.AddResource("Effects/Explosion", Explosion);
            Engine.AddResource("Effects/ExplosionPlaceholder", Placeholder);
            Engine.AddResource("Effects/Smoke", () => Node("Smoke").Add<ParticleSystem>().gameObject);
            Engine.AddResource("Sounds/Engine", EngineSound);
            Engine.AddResource("Sounds/Death", () => Sound("Death", true));
            Engine.AddResource("Sounds/Shot", () => Sound("Shot", true));
            Engine.AddResource("Sounds/BombFall", () => Sound("BombFall", false));
        }

        /// <summary>Each plane is a step above the one before it.</summary>
        static GameObject Plane(PlaneType type)
        {
            var i = (int) type;
            var go = Node(type.ToString());
            go.tag = Constants.PlayerTag;
            go.layer = Layers.Plane;
            go.Add<SpriteRenderer>().size = new Vector2(1.5f, 0.6f);
            go.Add<BoxCollider2D>().size = new Vector2(1.2f, 0.5f);
            go.Add<Rigidbody2D>().gravityScale = 0.15f;
            go.Add<PlaneController>()
              .With("JumpForce", 150f)
              .With("InitialForce", 250f)
              .With("MaxRotationShift", 30f)
              .With("RotationCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)))
              .With("MaxHeight", 6f)
              .With("MaxSpeed", 4f + 0.4f * i)
              .With("BombDropOffset", new Vector2(0, -0.7f))
              .With("SmokeTrailPrefab", Load<GameObject>("Effects/Smoke").GetComponent<ParticleSystem>())
              .With("ExplosionHitMask", (LayerMask) (1 << Layers.Unit))
              .With("Explosion", Load<GameObject>("Effects/Explosion"))
              .With("DeathSound", Load<GameObject>("Sounds/Death"))
              .With("MaxHealth", 10f + 5 * i)
              .With("MaxFuel", 10 + 2 * i)
              .With("Type", type)
              .With("PlaneSound", Load<GameObject>("Sounds/Engine").GetComponent<AudioSource>());
            return go;
        }

        static GameObject Explosion()
        {
            var go = Node("Explosion");
            go.Add<ParticleSystem>();
            go.Add<Explosion>().With("StartSizeRange", new Vector2(0.8f, 1.2f));
            go.Add<PoolTimer>().With("Delay", 1f);
            return go;
        }

        static GameObject Placeholder()
        {
            var go = Node("ExplosionPlaceholder");
            go.Add<ExplosionPlaceholder>().Explosions = new[] {Load<GameObject>("Effects/Explosion")};
            return go;
        }

        static GameObject EngineSound()
        {
            var go = Node("EngineSound");
            go.Add<AudioSource>();
            var pitch = go.Add<TweenPitch>();
            pitch.from = 1f;
            pitch.to = 1.3f;
            pitch.duration = 0.5f;
            pitch.enabled = false;
            return go;
        }

        /// <summary>A pooled sound; one that nothing takes back returns to its pool by itself.</summary>
        static GameObject Sound(string name, bool returnsByItself)
        {
            var go = Node(name);
            go.Add<AudioSource>().clip = Clip(name);
            go.Add<SoundController>();
            if (returnsByItself) go.Add<PoolTimer>().With("Delay", 1f);
            return go;
        }
    }
}
