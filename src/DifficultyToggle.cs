/*
 * Pairs a Difficulty value with the Toggle on the same object, cached in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class DifficultyToggle : MonoBehaviour
{
    public Difficulty difficulty;
    [HideInInspector]
    public Toggle toggle;

    void Awake()
    {
        toggle = GetComponent<Toggle>();
    }
}
