/*
 * Moves a ticker text's rect left by speed times frame time each time Move is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class Ticker : MonoBehaviour {

    public Text tickerText;

    /// <summary>
    /// Hides the inherited transform with this object's RectTransform.
    /// </summary>
    [HideInInspector]
    public RectTransform transform;

    private void Awake()
    {
        transform = GetComponent<RectTransform>();
    }

    public void Move(float speed)
    {
        transform.Translate(Vector3.left * Time.deltaTime * speed);
    }
}
