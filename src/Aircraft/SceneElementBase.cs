/*
 * Base component that looks up its own Collider2D, Rigidbody2D, Transform and SpriteRenderer on
 * first access and keeps them, which avoids repeated GetComponent calls.
 */
namespace Aircraft {
    using UnityEngine;

    public class SceneElementBase : MonoBehaviour {

        private SpriteRenderer _renderer;
        private Transform _transform;
        private Collider2D _cachedCollider;
        private Rigidbody2D _rigidBody;

        public Collider2D CachedCollider {
            get {
                // The ?? operator checks for plain C# null rather than Unity's destroyed-object
                // check, so the first non-null result stays cached.
                return _cachedCollider ?? (_cachedCollider = GetComponent<Collider2D>());
            }
        }

        public Rigidbody2D CachedRigidbody {
            get {
                return _rigidBody ?? (_rigidBody = GetComponent<Rigidbody2D>());
            }
        }

        public Transform CachedTransform {
            get {
                return _transform ?? (_transform = transform);
            }
        }

        public SpriteRenderer CachedSpriteRenderer {
            get {
                return _renderer ?? (_renderer = GetComponent<SpriteRenderer>());
            }
        }
    }
}
