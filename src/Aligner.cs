/*
 * Each frame, pins this object to chosen screen edges: Update measures the object's depth from the
 * camera, converts the viewport corners at that depth to world points, and sets x and/or y to an
 * edge plus an inward offset. Start falls back to the main camera when none is assigned.
 */
using UnityEngine;

[AddComponentMenu("Common/Aligner")]
public class Aligner : MonoBehaviour
{
    public enum ALIGNS_H
    {
        NONE,
        LEFT,
        RIGHT
    };

    public enum ALIGNS_V
    {
        NONE,
        TOP,
        BOTTOM
    };

    public Camera align_camera;
    public ALIGNS_H horizontal_align;
    public float offsetH;
    public ALIGNS_V vertical_align;
    public float offsetV;

    private void Start()
    {
        if (align_camera == null)
        {
            align_camera = Camera.main;
        }
    }

    private void Update()
    {
        if (horizontal_align != ALIGNS_H.NONE || vertical_align != ALIGNS_V.NONE)
        {
            Vector3 thispos = this.transform.position;
            Vector3 posmin = Vector3.zero;
            Vector3 posmax = Vector3.zero;

            Vector3 screenmin = Vector3.zero;
            Vector3 screenmax = Vector3.one;
            // The z of a screen point is the object's distance from the camera, which
            // ViewportToWorldPoint needs to find the plane the edges lie on; thispos.z itself is
            // never changed.
            screenmin.z = align_camera.WorldToScreenPoint(thispos).z;
            screenmax.z = screenmin.z;

            // Viewport (0,0) is the bottom-left corner and (1,1) the top-right, taken at this
            // object's distance from the camera, so min and max are the world-space screen edges
            // at that depth.
            posmin = align_camera.ViewportToWorldPoint(screenmin);
            posmax = align_camera.ViewportToWorldPoint(screenmax);
            if (horizontal_align == ALIGNS_H.LEFT)
            {
                thispos.x = posmin.x + offsetH;
            }
            if (horizontal_align == ALIGNS_H.RIGHT)
            {
                // Offsets point inward on both sides, e.g. a right edge at x=5 with offsetH 0.5
                // puts the object at 4.5.
                thispos.x = posmax.x - offsetH;
            }
            if (vertical_align == ALIGNS_V.BOTTOM)
            {
                thispos.y = posmin.y + offsetV;
            }
            if (vertical_align == ALIGNS_V.TOP)
            {
                thispos.y = posmax.y - offsetV;
            }
            Vector3 pos = this.transform.position;
            // Assigns only when a coordinate differs, so an unchanged result leaves the transform
            // alone.
            if (pos.x != thispos.x || pos.y != thispos.y || pos.z != thispos.z)
            {
                this.transform.position = thispos;
            }
        }
    }
}
