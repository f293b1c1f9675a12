/*
 * Moves the main camera toward a map edge or corner while the pointer hovers this object, with
 * EdgeType choosing the direction. On entry it computes a target from the current camera position,
 * with one or both axes pushed to the fixed map limits. Update then eases toward that target each
 * frame and stops as soon as the pointer leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EdgeHoverHandler : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public EdgeType EdgeType;

    private float MoveSpeed = 1f;

    //ограничения карты
    private float minX = -32f;
    private float maxX = 32f;
    private float minY = -40f;
    private float maxY = 40f;

    private Vector3 targetPosition;
    private bool isHovering = false;

    private void Start()
    {
        targetPosition = Camera.main.transform.position;
    }

    private void Update()
    {
        if(isHovering)
        {
            // A rate of Time.deltaTime * 1 covers only a small fraction of the remaining gap each
            // frame, so the approach slows as it nears the target.
            Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, targetPosition, Time.deltaTime * MoveSpeed);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        isHovering = true;
        targetPosition = GetPositionForEdgeType(this.EdgeType);
        Debug.Log($"Наведение на {this.EdgeType}, камера двигается к {targetPosition}");
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Leaving only stops the easing; targetPosition is not reset here.
        isHovering = false;
        Debug.Log($"Уход с {this.EdgeType}, камера возвращается в центр");
    }

    //движение камеры в зависимости от расположения курсора на поле
    private Vector3 GetPositionForEdgeType(EdgeType edge)
    {
        // An axis the edge does not name keeps the camera's current value, and an EdgeType not
        // listed below leaves both axes unchanged.
        float newX = Camera.main.transform.position.x;
        float newY = Camera.main.transform.position.y;

        switch (edge)
        {
            case EdgeType.Left:
                newX = minX;
                break;
            case EdgeType.Right:
                newX = maxX;
                break;
            case EdgeType.Top:
                newY = maxY;
                break;
            case EdgeType.Bottom:
                newY = minY;
                break;
            case EdgeType.TopRight:
                newX = maxX;
                newY = maxY;
                break;
            case EdgeType.TopLeft:
                newX = minX;
                newY = maxY;
                break;
            case EdgeType.BottomRight:
                newX = maxX;
                newY = minY;
                break;
            case EdgeType.BottomLeft:
                newX = minX;
                newY = minY;
                break;
        }

        // The z is fixed at -10 for every target.
        return new Vector3(newX, newY, -10f);
    }
}
