/*
 * Turns a text rect by 90 degrees and sizes and places it inside a parent rect from anchor
 * fractions. Width and height are swapped because of the rotation.
 */
using UnityEngine;

public class TextRotation : MonoBehaviour
{
    public RectTransform parentObject;
    public bool clockwise;
    public Vector2 minAnchors;
    public Vector2 maxAnchors;

    private RectTransform r;
    private float width;
    private float height;
    private float parentWidth;
    private float parentHeight;
    private float posX;
    private float posY;

    private Quaternion _rotationVector;

    // Use this for initialization
    public void Start()
    {
        r = GetComponent<RectTransform>();

        // A negative z angle turns the text clockwise, and a positive one counterclockwise.
        _rotationVector.eulerAngles = clockwise ? Vector3.forward * -90 : Vector3.forward * 90;
        r.rotation = _rotationVector;

        parentWidth  = parentObject.rect.width;
        parentHeight = parentObject.rect.height;

        // The rotated text's width runs along the parent's height: anchors 0.2 to 0.8 on a
        // 1000-high parent give 600.
        width = parentHeight  * (maxAnchors.y - minAnchors.y);
        height = parentWidth  * (maxAnchors.x - minAnchors.x);

        // The position uses the max anchor corner when clockwise and the min corner otherwise.
        posX = parentWidth  * (clockwise ? maxAnchors.x : minAnchors.x);
        posY = parentHeight * (clockwise ? maxAnchors.y : minAnchors.y);

        r.sizeDelta = new Vector2(width, height);
        r.localPosition = new Vector3(posX, posY);
    }
}
