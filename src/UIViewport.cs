/*
 * Turns this camera into a window onto a region marked by two transforms. Each LateUpdate, the
 * corners' world positions are projected through sourceCamera into a normalized viewport rect, and
 * the orthographic size is set to fullSize times the rect's height.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI/Viewport Camera"), RequireComponent(typeof(Camera)), ExecuteInEditMode]
public class UIViewport : MonoBehaviour
{
    public Camera sourceCamera;
    public float fullSize = 1f;
    public Transform topLeft;
    public Transform bottomRight;
    private Camera mCam;

    private void LateUpdate()
    {
        if (this.topLeft != null && this.bottomRight != null)
        {
            if (this.topLeft.gameObject.activeInHierarchy)
            {
                Vector3 topLeftPoint = this.sourceCamera.WorldToScreenPoint(this.topLeft.position);
                Vector3 bottomRightPoint = this.sourceCamera.WorldToScreenPoint(this.bottomRight.position);
                // Screen y grows upward, so bottomRight gives the rect's y. For example, on a
                // 1000x800 screen with corners at (100,600) and (400,200), the rect is x 0.1, y
                // 0.25, w 0.3, h 0.5.
                Rect rect = new Rect(topLeftPoint.x / Screen.width, bottomRightPoint.y / Screen.height, (bottomRightPoint.x - topLeftPoint.x) / Screen.width, (topLeftPoint.y - bottomRightPoint.y) / Screen.height);
                float size = this.fullSize * rect.height;
                if (rect != this.mCam.rect)
                {
                    this.mCam.rect = rect;
                }
                if (this.mCam.orthographicSize != size)
                {
                    this.mCam.orthographicSize = size;
                }
                this.mCam.enabled = true;
            }
            else
            {
                // When the topLeft marker is inactive, this camera stops rendering.
                this.mCam.enabled = false;
            }
        }
    }

    private void Start()
    {
        this.mCam = base.camera;
        if (this.sourceCamera == null)
        {
            // If no source camera is assigned, Camera.main is used instead.
            this.sourceCamera = Camera.main;
        }
    }
}
