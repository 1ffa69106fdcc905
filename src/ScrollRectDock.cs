/*
 * Snaps a horizontal scroll view to the nearest item slot after a drag ends. It reads spacing and
 * padding from the content's horizontal layout group and animates the content's local position
 * over about a fifth of a second.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;

public class ScrollRectDock : MonoBehaviour, IEndDragHandler
{
	private ScrollRect scrollRect;

	private float width;
	private float spacing;
	private RectOffset padding;

	public void Start()
	{
		scrollRect = GetComponent<ScrollRect>();

		var group = scrollRect.content.GetComponent<HorizontalLayoutGroup>();
		spacing = group.spacing;
		padding = group.padding;
		// The item step comes from the content height minus top and bottom padding; spacing is
		// added to it for each slot.
		width = scrollRect.content.rect.size.y - padding.top - padding.bottom;
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		scrollRect.velocity = Vector2.zero;
		// Docking runs only while the view is strictly between its two ends.
		if(scrollRect.horizontalNormalizedPosition > 0 && scrollRect.horizontalNormalizedPosition < 1)
			StartCoroutine(Dock());
	}

	private IEnumerator Dock()
	{
		Vector3 from = scrollRect.content.localPosition;
		Vector3 to = from;
		var n = Mathf.RoundToInt(to.x / (width + spacing));
		var dw = scrollRect.content.rect.width - scrollRect.viewport.rect.width;

		// With -2.6 steps, rounding gives n = -3 while truncation gives -2. If less than one step
		// of scroll also remains, the content goes to the far end instead of to a slot.
		if ((int)(to.x / (width + spacing)) > n && (dw - Mathf.Abs(from.x) < width))
		{
			to.x = -(dw - padding.left - padding.right);
		}
		else
		{
			// Otherwise it snaps to slot n: n = -3 with step 200 and spacing 10 gives x = -630.
			to.x = n * width + n * spacing;
		}

		float t = 0;

		while (true)
		{
			// t grows at 5 per second, so the move takes about 0.2 s. The last pass leaves t just
			// above 1, which Lerp clamps to the target.
			t += Time.deltaTime * 5;
			scrollRect.content.localPosition = Vector3.Lerp(from, to, t);
			if (t > 1) break;

			yield return new WaitForEndOfFrame();
		}

		yield break;
	}
}
