/*
 * Extension helpers. One parses a Vector3 from text of the form (x, y, z). The others are
 * coroutines that ease a CanvasGroup's alpha over a duration in seconds with SmoothStep, one step
 * per frame, and they must be run through StartCoroutine.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace Utils
{
    public static class Utils
    {
        public static Vector3 ToVector3(this string s)
        {
            // Only the outer parentheses are trimmed, and the parts are parsed with the current
            // culture, with leading spaces allowed. So (1, 2.5, 0) gives (1, 2.5, 0), and fewer
            // than three parts throws.
            var ss = s.Trim('(', ')').Split(',');
            return new Vector3(float.Parse(ss[0]), float.Parse(ss[1]), float.Parse(ss[2]));
        }

        public static IEnumerator FadeIn(this CanvasGroup cg, float duration, Coroutine c)
        {
            float t = 0;
            while (true)
            {
                // t grows by the frame's share of the duration: about 0.033 per frame at 60 fps
                // with 0.5 seconds, so about 30 frames. SmoothStep clamps t, so the last pass sets
                // alpha exactly to the end value before breaking, and a zero duration finishes in
                // one pass.
                t += Time.deltaTime / duration;
                cg.alpha = Mathf.SmoothStep(0, 1, t);
                if (t > 1) break;
                yield return new WaitForEndOfFrame();
            }
            c = null;
        }

        public static IEnumerator FadeIn(this CanvasGroup cg, float duration, UnityAction action1, UnityAction action2)
        {
            float t = 0;
            // action1 runs before the first alpha change and action2 after alpha reaches 1, and
            // either may be null.
            if (action1 != null)
                action1();
            while (true)
            {
                t += Time.deltaTime / duration;
                cg.alpha = Mathf.SmoothStep(0, 1, t);
                if (t > 1) break;
                yield return new WaitForEndOfFrame();
            }
            if (action2 != null)
                action2();
        }

        public static IEnumerator Fade(this CanvasGroup cg, float duration, float to)
        {
            float t = 0;
            // The fade starts from the current alpha, so it can pick up from any level.
            var from = cg.alpha;
            while (true)
            {
                t += Time.deltaTime / duration;
                cg.alpha = Mathf.SmoothStep(from, to, t);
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

        public static IEnumerator FadeOut(this CanvasGroup cg, float duration, UnityAction action1, UnityAction action2)
        {
            float t = 0;
            if (action1 != null)
                action1();
            while (true)
            {
                t += Time.deltaTime / duration;
                cg.alpha = Mathf.SmoothStep(1, 0, t);
                if (t > 1) break;
                yield return new WaitForEndOfFrame();
            }
            if (action2 != null)
                action2();
        }
    }
}
