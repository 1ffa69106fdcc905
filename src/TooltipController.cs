/*
 * Draws a 2-pixel line with IMGUI from this object's local position to the screen position of a
 * world target. Drawing starts half a second after load unless the menu is heading to the next
 * zone, and the line is hidden while the menu is paused. Highlight changes toggle the object and
 * the line together.
 */
using UnityEngine;
using System.Collections;

public class TooltipController : MonoBehaviour
{
    public Texture line;
    public Transform endPosition;

    private bool drawLine;

    public IEnumerator Start()
    {
        MenuEvents.HighlightChange += OnHighlightChange;
        // The subscription comes first so highlight toggling still works when the line is never
        // started here.
        if (MenuUIManager.nextZone) yield break;
        yield return new WaitForSeconds(0.5f);
        drawLine = true;
    }

    private void OnDestroy()
    {
        MenuEvents.HighlightChange -= OnHighlightChange;
    }

    private void DrawLine(Vector2 start, Vector2 end, float width)
    {
        Vector2 d = end - start;
        // Atan only covers -90 to 90 degrees, so leftward lines get 180 added: d = (-10, 0) gives
        // 180.
        float a = Mathf.Rad2Deg * Mathf.Atan(d.y / d.x);
        if (d.x < 0)
            a += 180;

        int halfWidth = (int)Mathf.Ceil(width / 2);

        GUIUtility.RotateAroundPivot(a, start);
        // The texture is drawn as a horizontal strip of the line's length, centred on start's y,
        // inside the rotation. The rotation is undone afterwards so later GUI is not affected.
        GUI.DrawTexture(new Rect(start.x, start.y - halfWidth, d.magnitude, width), line);
        GUIUtility.RotateAroundPivot(-a, start);
    }

    private void OnGUI()
    {
        if (drawLine && !MenuUIManager.pause)
        {
            Vector3 v = transform.localPosition;
            // GUI y runs downward, so both ends are flipped against screen height.
            Vector2 startPos = new Vector2(v.x, Screen.height - v.y);

            Vector3 v1 = Camera.main.WorldToScreenPoint(endPosition.position);
            Vector2 endPos = new Vector2(v1.x, Screen.height - v1.y);

            DrawLine(startPos, endPos, 2);
        }
    }

    public void OnHighlightChange()
    {
        gameObject.SetActive(!gameObject.activeSelf);
        drawLine = gameObject.activeSelf;
    }
}
