// Stand-in for the game engine's rendering, audio, particles and animation. Nothing is drawn or
// played: renderers have bounds and the main camera's view decides OnBecameVisible/Invisible;
// the rest keeps its state only.
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Renderer.bounds, which encloses the drawn mesh in world space including
    /// rotation, this box ignores rotation and has zero depth.
    /// </summary>
    public class Renderer : Behaviour
    {
        /// <summary>Size of the drawn art in local units; art itself is a blank placeholder.</summary>
        public Vector2 size = new Vector2(1, 1);
        internal bool Visible;

        public Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0));
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class TrailRenderer : Renderer
    {
        public int Clears { get; private set; }
        public void Clear() { Clears++; }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float aspect = 16f / 9f;

        public static Camera main
        {
            get
            {
                var go = GameObject.FindGameObjectWithTag("MainCamera");
                // Unity's Camera.main only returns an enabled camera tagged MainCamera; this stub
                // returns the first tagged object's Camera whether enabled or not.
                return go ? go.GetComponent<Camera>() : null;
            }
        }

        internal bool Sees(Bounds b)
        {
            var depth = b.center.z - transform.position.z;
            if (depth <= 0) return false;
            var halfHeight = depth * Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad);
            var halfWidth = halfHeight * aspect;
            var c = transform.position;
            return b.max.x >= c.x - halfWidth && b.min.x <= c.x + halfWidth && b.max.y >= c.y - halfHeight && b.min.y <= c.y + halfHeight;
        }

        internal static void UpdateVisibility()
        {
            var cam = main;
            foreach (var r in Engine.LiveObjects().SelectMany(g => g.GetComponents<Renderer>()).ToList())
            {
                if (r.Destroyed) continue;
                if (!r.gameObject.Running || !r.enabled)
                {
                    r.Visible = false;
                    continue;
                }
                var visible = cam != null && cam.enabled && cam.gameObject.Running && cam.Sees(r.bounds);
                if (visible == r.Visible) continue;
                r.Visible = visible;
                foreach (var b in r.gameObject.GetComponents<MonoBehaviour>())
                    b.Send(visible ? "OnBecameVisible" : "OnBecameInvisible");
            }
        }
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        /// <summary>
        /// The width and height are ignored here; Unity's texture takes that size.
        /// </summary>
        public Texture2D(int width, int height) { }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public float pitch = 1f;
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        /// <summary>
        /// Plays nothing here, unlike Unity, which plays the clip.
        /// </summary>
        public void PlayOneShot(AudioClip oneShot, float volumeScale) { }
    }

    public class ParticleSystem : Component
    {
        public float startSize = 1f;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class AnimationClip : Object
    {
        public void SampleAnimation(GameObject go, float time) { }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = {new AnimationClip()};
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController = new RuntimeAnimatorController();
        public string State { get; private set; }
        readonly System.Collections.Generic.Dictionary<string, bool> _bools = new System.Collections.Generic.Dictionary<string, bool>();

        public void SetBool(string name, bool value) { _bools[name] = value; }
        public void Play(string state) { State = state; }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
