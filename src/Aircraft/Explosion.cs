/*
 * Sizes an explosion effect, using the particle system's start size when the object has one and
 * uniform transform scale otherwise. On each enable, a positive upper bound in StartSizeRange
 * picks a random size within that range. SetSize applies an explicit size through the same two
 * paths.
 */
using UnityEngine;

namespace Aircraft
{
    public class Explosion : MonoBehaviour
    {
        [SerializeField]
        protected Vector2 StartSizeRange;
        ParticleSystem _particles;

        void Awake()
        {
            _particles = GetComponent<ParticleSystem>();
        }

        public void SetSize(float size)
        {
            if (_particles)
                _particles.startSize = size;
            else
                transform.localScale = Vector3.one * size;
        }

        void OnEnable()
        {
            // A range whose y is zero or below turns randomizing off and leaves the current size.
            if (StartSizeRange.y > 0)
                RandomizeStartSize();
        }

        void RandomizeStartSize()
        {
            if (_particles)
                _particles.startSize = Random.Range(StartSizeRange.x, StartSizeRange.y);
            else
                transform.localScale = Vector3.one * Random.Range(StartSizeRange.x, StartSizeRange.y);
        }
    }
}
