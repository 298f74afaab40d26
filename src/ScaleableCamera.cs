/*
 * Sets an orthographic camera's size from an Inspector-set target resolution and pixels-per-unit,
 * once at Start. Screens at least as wide as the target keep a fixed height. Narrower screens get
 * a larger size, so the target width still fits.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class ScaleableCamera : MonoBehaviour
{
    private Camera myCamera;

    public float TARGET_WIDTH = 960f;
    public float TARGET_HEIGHT = 540f;
    public int PIXELS_TO_UNITS = 30;

    void Start()
    {
        myCamera = GetComponent<Camera>();
        AdjustCamera();
    }
    private void AdjustCamera()
    {
        float targetRatio = TARGET_WIDTH / TARGET_HEIGHT;
        float screenRatio = (float)Screen.width / Screen.height;

        if (screenRatio >= targetRatio)
        {
            // With the defaults: 540 / 2 / 30 / 2 = 4.5.
            myCamera.orthographicSize = TARGET_HEIGHT / 2 / PIXELS_TO_UNITS / 2;
        }
        else
        {
            // On a 4:3 screen, 1.778 / 1.333 ≈ 1.333, so the size grows from 4.5 to 6.0.
            float diffRatio = targetRatio / screenRatio;
            myCamera.orthographicSize = (TARGET_HEIGHT / 2 / PIXELS_TO_UNITS / 2) * diffRatio;
        }
    }
}
