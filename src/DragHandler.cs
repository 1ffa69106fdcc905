/*
 * Shows the shared drag icon for an inventory slot while that slot is dragged. It records the slot
 * in the static lastItem, which craft slots read when something is dropped on them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DragHandler : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler
{
    public Slot itemBeingDragging;
    public static Slot lastItem;
    public Image image;
    private Vector3 startPosition;
    private Transform startParent;

    /// <summary>
    /// Each DragHandler assigns itself in Start, so Instance refers to whichever one started last.
    /// </summary>
    public static DragHandler Instance
    {
        get;
        private set;
    }

    void Start()
    {
        Instance = this;
        image = MenuUIManager.Instance.craftDragableIcon;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        lastItem = itemBeingDragging;

        image.rectTransform.sizeDelta = itemBeingDragging.icon.rectTransform.rect.size;
        image.sprite = itemBeingDragging.icon.sprite;
        image.gameObject.SetActive(true);

        startPosition = eventData.position;
    }

    public void OnDrag(PointerEventData eventData)
    {
        image.rectTransform.localPosition = Input.mousePosition - new Vector3(Screen.width / 2, Screen.height / 2);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Returns the icon to the press position and hides it; lastItem still holds the slot after
        // the drag ends.
        image.rectTransform.position = startPosition;
        image.gameObject.SetActive(false);
    }
}
