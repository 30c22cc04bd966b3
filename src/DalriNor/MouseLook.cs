/*
 * Runs a per-frame loop that logs the Horizontal input axis while playing. Play starts it once and
 * ignores calls while it runs; Stop clears the flag and stops the coroutine.
 */
using System.Collections;
using UnityEngine;

namespace DalriNor
{
    public class MouseLook : MonoBehaviour
    {
        public float speed;

        public bool isPlaying { get; private set; }

        IEnumerator _look;

        void Awake () {
            
        }

        public void Play() {
            if (isPlaying) {
                return;
            }

            isPlaying = true;
            // The enumerator is kept so Stop can stop this exact coroutine.
            _look = Look();
            StartCoroutine(_look);
        }

        public void Stop() {
            if (isPlaying) {
                isPlaying = false;
                StopCoroutine(_look);
            }
        }

        /// <summary>
        /// Runs until Stop ends it.
        /// </summary>
        IEnumerator Look() {
            while(isPlaying) {
                Debug.Log(Input.GetAxis("Horizontal"));
                yield return null;
            }
        }
    }
}
