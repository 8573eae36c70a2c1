/*
 * Fits this camera once to the screen width and then disables itself. rr maps 854 to 0 and 640 to
 * 1, clamped, so 747 gives y 1.995 and size 1.75. A height of 600 is treated as width 640.
 */
using UnityEngine;

public class InitByScreenSize : MonoBehaviour
{

    void Start()
    {
        var frmWidth = UIFrmBase.normalScreenWidth;
        if (UIFrmBase.normalScreenHeight == 600) frmWidth = 640;
        float yy = 2.05f;
        float sizee = 1.80f;
        float rr = Mathf.InverseLerp(854, 640, frmWidth);
        yy = Mathf.Lerp(2.05f, 1.94f, rr);
        sizee = Mathf.Lerp(1.8f, 1.7f, rr);
        transform.localPosition = new Vector3(0, yy, -5);
        camera.orthographicSize = sizee;
        this.enabled = false;
    }
}
