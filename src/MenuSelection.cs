/*
 * A clickable menu object that announces its tag through MenuEvents. It ignores clicks during its
 * first half second and whenever a highlight change has left it disabled.
 */
using UnityEngine;
using System.Collections;

public class MenuSelection : MonoBehaviour
{
    public IEnumerator Start()
    {
        Collider collider = GetComponent<Collider>();
        collider.enabled = false;
        MenuEvents.HighlightChange += OnHighlightChange;
        yield return new WaitForSeconds(0.5f);
        collider.enabled = true;
    }

    public void OnDestroy()
    {
        MenuEvents.HighlightChange -= OnHighlightChange;
    }

    public void OnMouseDown()
    {
        // Unity still sends OnMouseDown to disabled scripts, hence the explicit check.
        if (!enabled || MenuUIManager.pause)
            return;

        MenuEvents.OnMenuSelected(this.tag);
    }

    public void OnHighlightChange()
    {
        enabled = !enabled;
    }
}
