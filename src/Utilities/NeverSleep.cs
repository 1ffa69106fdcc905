/*
 * Turns off screen dimming on Start; nothing here restores the global setting.
 */
using UnityEngine;

namespace Utilities {
    public class NeverSleep : MonoBehaviour {

        void Start() {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
    }
}
