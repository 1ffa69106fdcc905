using UnityEngine;

namespace Utils
{
    /// <summary>
    /// Keeps the device screen from dimming or locking while this object exists in the scene.
    /// </summary>
    public class NeverSleep : MonoBehaviour
    {
        private void Start()
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
    }
}
