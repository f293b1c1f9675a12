/*
 * Pans and zooms the main orthographic camera from UI drag and scroll events, and forwards left
 * clicks on world colliders to the global map. Drags only move targetPosition, which Update eases
 * the camera toward while the drag lasts. Scrolling and CenterOnHero move the camera and the
 * target together. Pan bounds depend on the current orthographic size through the GetMin and
 * GetMax helpers, and every position change is clamped by them. SetPointerOverUI lets other code
 * suppress clicks, and starting a drag clears that flag again.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CameraDragHandler : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IScrollHandler
{
    //ограничения по движению и приближениюы
    //не трогаем не шевелим
    private float dragSpeed = 3f;
    private float smoothSpeed = 5f;

    private float minZoom = 15f;
    private float maxZoom = 28.3f;
    private float zoomSpeed = 5f;
    private float minXMaxZoom;
    private float maxXMaxZoom;

    private float minX = -23.5f;
    private float maxX = 23.5f;
    private float minY = -35.15f;
    private float maxY = 35.15f;
    private float minYMaxZoom = -22f;
    private float maxYMaxZoom = 22f;

    private Camera mainCamera;
    private Vector3 targetPosition;
    private bool isDragging = false;
    private bool isPointerOverUI = false;
    [SerializeField]
    private LayerMask clickableLayer = 1 << 6;

    /// <summary>
    /// Starting at minZoom puts the bounds at their minZoom-end values.
    /// </summary>
    void Start()
    {
        mainCamera = Camera.main;
    
        mainCamera.orthographicSize = minZoom;

        targetPosition = mainCamera.transform.position;
    }

    void Update()
    {
        if (isDragging)
        {
            // Easing runs only while dragging, so once OnEndDrag clears the flag the camera stays
            // wherever it is, even if it is short of targetPosition.
            mainCamera.transform.position = Vector3.Lerp(mainCamera.transform.position, targetPosition, Time.deltaTime * smoothSpeed);
        }

        // Clicks are ignored during a drag and while other code has marked the pointer as over UI.
        if (Input.GetMouseButtonDown(0) && !isDragging && !isPointerOverUI)
        {
            HandleClick();
        }
    }
    private void HandleClick()
    {
        Vector3 worldPosition = mainCamera.ScreenToWorldPoint(Input.mousePosition);
        // OverlapPoint tests only x and y, so the z that ScreenToWorldPoint returns does not
        // matter; the ScrollScript may sit on the hit collider or on one of its parents.
        Collider2D hit = Physics2D.OverlapPoint(worldPosition, clickableLayer);

        if (hit != null)
        {
            var scrollScript = hit.GetComponent<ScrollScript>();
            if (scrollScript == null)
            {
                scrollScript = hit.GetComponentInParent<ScrollScript>();
            }

            if (scrollScript != null)
            {
                GlobalMapMainScript.Instance.ScrollClicked(scrollScript);
            }
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        isDragging = true;
        isPointerOverUI = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // The delta is in pixels and is scaled to 0.03 world units per pixel, then subtracted so
        // the map follows the pointer: dragging 100 pixels right moves the target 3 units left.
        Vector3 newPosition = targetPosition - new Vector3(eventData.delta.x * dragSpeed * 0.01f, eventData.delta.y * dragSpeed * 0.01f, 0);

        newPosition.x = Mathf.Clamp(newPosition.x, GetMinX(), GetMaxX());
        newPosition.y = Mathf.Clamp(newPosition.y, GetMinY(), GetMaxY());

        targetPosition = newPosition;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isDragging = false;
    }

    public void OnScroll(PointerEventData eventData)
    {
        Vector3 mouseWorldPos = mainCamera.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y, 0));

        // Scrolling up (a positive delta) shrinks the size, which zooms in; one notch takes a size
        // of 20 to 15, and the clamp keeps it within 15 to 28.3.
        float newZoom = mainCamera.orthographicSize - eventData.scrollDelta.y * zoomSpeed;
        newZoom = Mathf.Clamp(newZoom, minZoom, maxZoom);
        mainCamera.orthographicSize = newZoom;

        // The code measures the world point under the cursor before and after the resize and moves
        // the camera by the difference, which keeps that point under the cursor.
        Vector3 zoomOffset = mainCamera.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y, 0)) - mouseWorldPos;
        Vector3 newPosition = mainCamera.transform.position - zoomOffset;

        newPosition.x = Mathf.Clamp(newPosition.x, GetMinX(), GetMaxX());
        newPosition.y = Mathf.Clamp(newPosition.y, GetMinY(), GetMaxY());

        mainCamera.transform.position = newPosition;
        // Syncing targetPosition keeps a later drag from easing back to the pre-zoom spot.
        targetPosition = newPosition;
    }

    public void SetPointerOverUI(bool overUI)
    {
        isPointerOverUI = overUI;
    }

    //рассчет границ мира для карты
    private float GetMinX()
    {
        // zoomFactor is 0 at minZoom and 1 at maxZoom. At size 21.65 it is 0.5, so GetMinY returns
        // Lerp(-35.15, -22, 0.5) = -28.575, and the pan range narrows as more of the map is
        // visible.
        float zoomFactor = (mainCamera.orthographicSize - minZoom) / (maxZoom - minZoom);
        return Mathf.Lerp(minX, minXMaxZoom, zoomFactor);
    }

    private float GetMaxX()
    {
        float zoomFactor = (mainCamera.orthographicSize - minZoom) / (maxZoom - minZoom);
        return Mathf.Lerp(maxX, maxXMaxZoom, zoomFactor);
    }

    private float GetMinY()
    {
        float zoomFactor = (mainCamera.orthographicSize - minZoom) / (maxZoom - minZoom);
        return Mathf.Lerp(minY, minYMaxZoom, zoomFactor);
    }

    private float GetMaxY()
    {
        float zoomFactor = (mainCamera.orthographicSize - minZoom) / (maxZoom - minZoom);
        return Mathf.Lerp(maxY, maxYMaxZoom, zoomFactor);
    }

    //центровка камеры к положению героя
    public void CenterOnHero(Transform hero)
    {
        if (hero == null || mainCamera == null) return;

        Vector3 newPosition = hero.position;
        // The camera keeps its own z rather than taking the hero's.
        newPosition.z = mainCamera.transform.position.z;
        newPosition.x = Mathf.Clamp(newPosition.x, GetMinX(), GetMaxX());
        newPosition.y = Mathf.Clamp(newPosition.y, GetMinY(), GetMaxY());

        targetPosition = newPosition;

        // During a drag only the target changes and Update eases toward it; otherwise the camera
        // snaps there at once.
        if (!isDragging)
        {
            mainCamera.transform.position = targetPosition;
        }
    }

}
