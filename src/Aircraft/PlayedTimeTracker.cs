/*
 * Keeps one tracker alive across scene loads and adds five seconds of play time to UserPrefs every
 * five seconds; any second copy destroys itself in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace Aircraft
{
    public class PlayedTimeTracker : MonoBehaviour
    {
        public static PlayedTimeTracker Instance;

        private void Start()
        {
            if (Instance)
            {
                Destroy(gameObject);
                return;
            }

            DontDestroyOnLoad(gameObject);
            Instance = this;

            StartCoroutine(Track());
        }

        private static IEnumerator Track()
        {
            // WaitForSeconds counts scaled time, so nothing is added while Time.timeScale is 0.
            WaitForSeconds wait = new WaitForSeconds(5);
            while (true)
            {
                yield return wait;
                UserPrefs.Instance.AddTimePlayed(5);
            }
        }
    }
}
