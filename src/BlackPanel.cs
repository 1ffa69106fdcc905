/*
 * Full-screen fade overlay driven through static methods that reach the instance stored in Awake.
 * FadeToBlack activates the panel and raises its CanvasGroup alpha from 0 to 1. FadeFromBlack
 * lowers the alpha back to 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BlackPanel : MonoBehaviour
{

    static BlackPanel self;
    CanvasGroup cg;

    public void Awake()
    {
        self = this;
        cg = GetComponent<CanvasGroup>();
    }

    public static void FadeToBlack(float time = 1, UnityAction callback = null)
    {
        self.gameObject.SetActive(true);
        self.StartCoroutine( self.Fade(0, 1, time, callback) );
    }

    public static void FadeFromBlack(float time = 1, UnityAction callback = null)
    {
        // Deactivates the panel only after the caller's callback has run.
        UnityAction fadeCallback =  delegate () {
            if(callback != null)
                callback();
            self.gameObject.SetActive(false);
        };
        self.StartCoroutine(self.Fade(1, 0, time, fadeCallback));
    }

    IEnumerator Fade(float from, float to, float time, UnityAction callback = null)
    {
        float t = 0;
        // Lerp clamps t, so running t to 1.1 makes the last frame land exactly on the target
        // alpha.
        while (t < 1.1f)
        {
            t += Time.deltaTime / time;
            cg.alpha = Mathf.Lerp(from, to, t);
            yield return new WaitForEndOfFrame();
        }

        if (callback != null)
            callback();
    }
}
