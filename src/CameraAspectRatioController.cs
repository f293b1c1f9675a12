/*
 * Fits the camera viewport to targetAspect and centres it. Narrower screens get a full-width,
 * shorter viewport; wider screens get a full-height, narrower one. The viewport is set once, in
 * Start.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraAspectRatioController : MonoBehaviour
{
    [SerializeField]
    private float targetAspect = 16f / 9f;
    [SerializeField]
    private Color letterboxColor = Color.black;

    private Camera cam;
    private Camera letterboxCamera;

    private void Awake()
    {
        cam = GetComponent<Camera>();
        cam.clearFlags = CameraClearFlags.SolidColor;
        cam.backgroundColor = letterboxColor;
    }

    void Start()
    {
        UpdateCameraViewport();
    }

    void Update()
    {
    }

    private void UpdateCameraViewport()
    {
        float currentAspect = (float)Screen.width / Screen.height;
        // With a 16:9 target, a 4:3 screen gives 0.75, so the height is 0.75 and y is 0.125. A
        // 21:9 screen gives 1.3125, so the width is about 0.762 and x about 0.119.
        float scaleHeight = currentAspect / targetAspect;

        // Если текущее соотношение сторон меньше целевого
        if (scaleHeight < 1.0f)
        {
            Rect rect = cam.rect;
            rect.width = 1.0f;
            rect.height = scaleHeight;
            rect.x = 0;
            rect.y = (1.0f - scaleHeight) / 2.0f;
            cam.rect = rect;
        }
        else // Если текущее соотношение сторон не меньше целевого
        {
            float scaleWidth = 1.0f / scaleHeight;
            Rect rect = cam.rect;
            rect.width = scaleWidth;
            rect.height = 1.0f;
            rect.x = (1.0f - scaleWidth) / 2.0f;
            rect.y = 0;
            cam.rect = rect;
        }
    }
}
