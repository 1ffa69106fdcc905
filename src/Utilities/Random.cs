/*
 * GetRandom returns a Unity random float from 0 to 1, both ends inclusive.
 */
using UnityEngine;

namespace Utilities
{
    public static class Random
    {
        static float  lastRandom;

        public static float GetRandom()
        {
            return UnityEngine.Random.Range(0f, 1f);
        }
    }
}
