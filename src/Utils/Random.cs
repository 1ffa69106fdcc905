/*
 * Wraps Unity's generator to give a float between 0 and 1, both ends inclusive.
 */
using System;
using UnityEngine;

namespace Utils
{
    public static class Random
    {
        private static float lastRandom;

        public static float GetRandom()
        {
            return UnityEngine.Random.Range(0f, 1f);
        }
    }
}
