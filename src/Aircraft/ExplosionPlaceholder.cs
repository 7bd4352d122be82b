/*
 * Marker that, in Update, takes a random explosion prefab from the pool, places it at the marker's
 * own position, optionally resizes it, and hands the marker back to the pool. A size set through
 * SetSize is used once and then reset to zero, so a reused placeholder does not carry over the
 * size from its previous use.
 */
using UnityEngine;

namespace Aircraft
{
    public class ExplosionPlaceholder : SceneElementBase
    {
        [SerializeField]
        public GameObject[] Explosions;

        [SerializeField]
        protected float Size;

        void Update()
        {
            Activate();
        }

        protected void Activate()
        {
            // Integer Random.Range excludes the upper bound, so id is a valid index for a
            // non-empty array.
            var id = Random.Range(0, Explosions.Length);
            var prefab = Explosions[id];

            if (!prefab)
            {
                Debug.LogError("No explosion prefab found");
                return;
            }

            var explosion = PoolManager.Get(prefab);
            explosion.transform.position = CachedTransform.position;
            var explosionComponent = explosion.GetComponent<Explosion>();

            // With Size at zero the explosion keeps its own size, which may be randomized.
            if (explosionComponent && Size > 0)
                explosionComponent.SetSize(Size);

            Size = 0;
            PoolManager.Add(gameObject);
        }

        public void SetSize(float size)
        {
            Size = size;
        }
    }
}
