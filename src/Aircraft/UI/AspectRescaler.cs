/*
 * In Awake, scales the object uniformly by the Scale of the first Data entry whose Aspect matches
 * the main camera's aspect.
 */
using System.Linq;
using UnityEngine;

namespace Aircraft.UI
{
    public class AspectRescaler : MonoBehaviour
    {
        [System.Serializable]
        public class AspectData
        {
            public float Aspect;
            public float Scale;
        }

        [SerializeField] protected AspectData[] Data;

        void Awake()
        {
            float aspect = Camera.main.aspect;
            AspectData data = Data.FirstOrDefault(d => Mathf.Approximately(d.Aspect, aspect));
            // With no match the current scale stays; Mathf.Approximately needs near-exact values.
            if (data == null)
            {
                return;
            }

            transform.localScale = Vector3.one * data.Scale;
        }
    }
}
