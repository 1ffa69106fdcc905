/*
 * Pools fifteen disabled cooldown images created under the CooldownPanel object. GetTimerPrefab
 * lends one out, and ReturnTimerPrefab disables it and puts it back.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PoolContainer : MonoBehaviour
{
    private const int COOLDOWN_PREFAB_COUNT = 15;

    public static PoolContainer Instance { get; private set; }

    public Image timerPrefab;
    private Stack<Image> store;

    private void Start()
    {
        Instance = this;
        Transform parent = GameObject.Find("CooldownPanel").transform;

        store = new Stack<Image>();
        for (int i = 0; i < COOLDOWN_PREFAB_COUNT; ++i)
        {
            var obj = Instantiate(timerPrefab);
            obj.rectTransform.SetParent(parent);
            obj.rectTransform.localScale = Vector3.one;
            // Each image is a square one tenth of the screen height, for example 108 px at 1080.
            obj.rectTransform.sizeDelta = Vector2.one * Screen.height * 0.1f;
            obj.enabled = false;

            store.Push(obj);
        }
    }

    public static Image GetTimerPrefab()
    {
        // Returns null once all fifteen are lent out, so callers must handle that case.
        if (Instance.store.Count > 0)
            return Instance.store.Pop();
        else
            return null;
    }

    public static void ReturnTimerPrefab(Image img)
    {
        img.enabled = false;
        // Nothing checks for duplicates, so each image must be returned only once.
        Instance.store.Push(img);
    }

    public void OnDestroy()
    {
        Instance = null;
    }
}
