/*
 * Each frame places this object one unit from its parent, toward the main camera; both must exist
 * when Start runs.
 */
using UnityEngine;

public class LightPositionCorrection : MonoBehaviour
{
    Transform self;
    Transform parent;
    Transform cam;

    void Start()
    {
        self = transform;
        parent = transform.parent;
        cam = Camera.main.transform;
    }

    void Update()
    {
        self.position = parent.position + (cam.position - parent.position).normalized;
    }
}
