/*
 * Keeps inactive GameObject instances in one shared static list and matches them to prefabs by
 * name. Get takes a matching instance out and activates it, first adding ExtensionSize new copies
 * when none is pooled. Add puts an instance back and deactivates it.
 */
namespace Aircraft {
    using System.Collections.Generic;
    using UnityEngine;

    public static class PoolManager {
        public static int ExtensionSize = 2;
        private static readonly List<GameObject> Pool = new List<GameObject>();
        public static void Clear() {
            Pool.Clear();
        }

        public static T Get<T>(GameObject prefab) where T : MonoBehaviour {
            var go = Get(prefab);
            return go ? go.GetComponent<T>() : null;
        }

        public static GameObject Get(GameObject prefab) {
            var go = PopElement(prefab.name);
            // When nothing matches the prefab name, fresh copies are added so the second
            // PopElement below can find one of them.
            if (!go) {
                Extend(prefab, ExtensionSize);
            }

            go = PopElement(prefab.name);
            return Remove(go);
        }

        private static void Extend(GameObject prefab, int size) {
            for (var i = 0; i < size; i++) {
                var element = Object.Instantiate(prefab);
                // Instantiate appends "(Clone)" to the name, so the prefab name is restored here
                // to keep PopElement's name match working.
                element.gameObject.name = prefab.name;
                Add(element);
            }
        }

        public static void Add(GameObject obj) {
            Pool.Add(obj);
            obj.SetActive(false);
        }

        public static GameObject Remove(GameObject obj) {
            Pool.Remove(obj);
            obj.SetActive(true);

            return obj;
        }

        private static void ClearNulls() {
            Pool.RemoveAll(o => o == null);
        }

        public static GameObject PopElement(string name) {
            var nullDetected = false;
            GameObject result = null;
            // Destroyed objects compare as false in Unity, so they are skipped here and purged
            // after the loop instead of during iteration.
            foreach (var go in Pool) {
                if (!go) {
                    nullDetected = true;
                    continue;
                }

                if (go.gameObject.name != name) {
                    continue;
                }

                result = go;
                break;
            }

            if (nullDetected) {
                ClearNulls();
            }

            return result;
        }
    }
}
