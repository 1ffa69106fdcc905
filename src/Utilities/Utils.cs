/*
 * Static extension helpers. ToVector3 parses a string into a Vector3, and the Fade, FadeIn and
 * FadeOut iterators animate a CanvasGroup's alpha. The time properties give the current moment and
 * a day's length, and GetPRDConst interpolates the PRD_CONST table. The fade methods only return
 * IEnumerators, so nothing moves until a MonoBehaviour runs them with StartCoroutine. Stopping
 * such a coroutine early leaves alpha at its last value and skips any callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using System;
using System.Globalization;

namespace Utilities
{
    public static class Utils
    {
        /// <summary>
        /// Expects three comma-separated numbers with optional parentheses: "(1.5, 2, 3)" gives
        /// (1.5, 2, 3). Fewer parts throw, and the numbers are read with a dot decimal whatever the culture.
        /// </summary>
        public static Vector3 ToVector3(this string s)
        {
            // Trim strips parentheses only at the ends, and float.Parse accepts spaces around each
            // part, so "( 1, 2 ,3 )" also parses; any parts after the third are ignored.
            string[] split = s.Trim('(', ')').Split(',');
            return new Vector3(float.Parse(split[0], CultureInfo.InvariantCulture), float.Parse(split[1], CultureInfo.InvariantCulture), float.Parse(split[2], CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Progress t grows by Time.deltaTime / duration each frame while alpha follows SmoothStep
        /// from 0 to 1. With duration 0.5 at about 60 fps, t gains roughly 0.033 per frame, so the
        /// fade takes about 30 frames.
        /// </summary>
        public static IEnumerator FadeIn(this CanvasGroup cg, float duration)
        {
            float t = 0;
            while (true)
            {
                t += Time.deltaTime / duration;
                cg.alpha = Mathf.SmoothStep(0, 1, t);
                // The check comes after the assignment and SmoothStep clamps t, so the last frame
                // writes exactly the end value before the loop stops.
                if (t > 1) break;
                yield return new WaitForEndOfFrame();
            }
        }

        public static IEnumerator FadeIn(this CanvasGroup cg, float duration, Coroutine c)
        {
            float t = 0;
            while (true)
            {
                t += Time.deltaTime / duration;
                cg.alpha = Mathf.SmoothStep(0, 1, t);
                if (t > 1) break;
                yield return new WaitForEndOfFrame();
            }
            c = null;
        }

        /// <summary>
        /// Runs the same fade, then invokes a once alpha reaches 1; a null action is skipped.
        /// </summary>
        public static IEnumerator FadeIn(this CanvasGroup cg, float duration, UnityEngine.Events.UnityAction a)
        {
            float t = 0;
            while (true)
            {
                t += Time.deltaTime / duration;
                cg.alpha = Mathf.SmoothStep(0, 1, t);
                if (t > 1) break;
                yield return new WaitForEndOfFrame();
            }
            if (a != null) a();
        }

        /// <summary>
        /// Starts from the alpha read when the coroutine first runs, so Fade(1f, 0.3f) on an opaque
        /// group eases alpha from 1 down to 0.3 over one second.
        /// </summary>
        public static IEnumerator Fade(this CanvasGroup cg, float duration, float to)
        {
            float from = cg.alpha;
            float t = 0;
            while (true)
            {
                t += Time.deltaTime / duration;
                cg.alpha = Mathf.SmoothStep(from, to, t);
                if (t > 1) break;
                yield return new WaitForEndOfFrame();
            }
        }

        public static IEnumerator FadeOut(this CanvasGroup cg, float duration)
        {
            float t = 0;
            while (true)
            {
                t += Time.deltaTime / duration;
                cg.alpha = Mathf.SmoothStep(1, 0, t);
                if (t > 1) break;
                yield return new WaitForEndOfFrame();
            }
        }

        public static IEnumerator FadeOut(this CanvasGroup cg, float duration, Coroutine c)
        {
            float t = 0;
            while (true)
            {
                t += Time.deltaTime / duration;
                cg.alpha = Mathf.SmoothStep(1, 0, t);
                if (t > 1) break;
                yield return new WaitForEndOfFrame();
            }
            c = null;
        }

        public static IEnumerator FadeOut(this CanvasGroup cg, float duration, UnityEngine.Events.UnityAction a)
        {
            float t = 0;
            while (true)
            {
                t += Time.deltaTime / duration;
                cg.alpha = Mathf.SmoothStep(1, 0, t);
                if (t > 1) break;
                yield return new WaitForEndOfFrame();
            }
            if (a != null) a();
        }

        /// <summary>
        /// Whole milliseconds elapsed since a fixed UTC instant set in the code; the cast truncates
        /// the fractional part of TotalMilliseconds.
        /// </summary>
        public static long MillisecondsFromNow
        {
            get
            { return (long)System.DateTime.Now.ToUniversalTime().Subtract(new System.DateTime(2016, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalMilliseconds; }
        }

        /// <summary>
        /// 24 * 60 * 60 * 1000 = 86400000 milliseconds; SecondsInDay gives the same day as 86400
        /// seconds.
        /// </summary>
        public static long MillisecondsInDay
        {
            get { return 86400000; }
        }

        public static int SecondsInDay
        {
            get { return 86400; }
        }

        /// <summary>
        /// Entry i belongs to i * 5 percent, so the 18 values cover 0 to 85 percent in steps of 5.
        /// </summary>
        public static float[] PRD_CONST = {0.0f, 0.0038000f, 0.0147500f, 0.0322100f, 0.0557000f, 0.0847500f, 0.1189500f,
                    0.1462800f, 0.1812800f, 0.2186700f, 0.2570100f, 0.2950900f, 0.3332400f, 0.3810900f,
                    0.4244800f, 0.4613400f, 0.5027600f, 1.0f };

        /// <summary>
        /// Linearly interpolates between the two table entries around prcnt; below 0 it returns 0
        /// and above 100 it returns 1. For prcnt 12, i1 = 2 and i2 = 3, so the result is 0.01475 +
        /// (0.03221 - 0.01475) / 5 * 2 ≈ 0.02173.
        /// </summary>
        public static float GetPRDConst(float prcnt)
        {
            if(prcnt < 0f)
                return 0f;

            if (prcnt > 100f)
                return 1f;

            // The integer cast floors non-negative input, and clamping to Length - 2 keeps i2 in
            // range, so from 80 upward the pair at 80 and 85 is used.
            int i1 = Mathf.Clamp((int)(prcnt/5.0f), 0, PRD_CONST.Length-2);
            int i2 = i1 + 1;

            float v1 = PRD_CONST[i1];
            float v2 = PRD_CONST[i2];

            float p1 = i1 * 5;
            float p2 = i2 * 5;

            return v1 + ((v2-v1)/(p2-p1) * (prcnt - p1));
        }
    }
}
