/*
 * Turns pointer presses into place and action clicks. A release within longClickTime counts as a
 * click. Holding for longClickTime fires a long click from Update, and the release after it is
 * ignored. The press position is turned into world space and tested against the registered 2D
 * colliders, and the PlaceScript or ActionScript found is passed to BattleController.Instance.
 */
using Assets;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class CanvasClickScript : MonoBehaviour, IPointerDownHandler, IPointerUpHandler

{
    public List<Collider2D> Places = new List<Collider2D>();
    public List<Collider2D> Actions = new List<Collider2D>();

    private static CanvasClickScript _instance;
    public static CanvasClickScript Instance => _instance;

    /// <summary>
    /// Seconds of holding before a press becomes a long click.
    /// </summary>
    private float longClickTime = 0.3f;

    private bool clickStarted;
    private float clickTime;
    private Vector2 clickPosition;
    
    private void Awake()
    {
        _instance = this;
    }

    void Update()
    {
        if (clickStarted) {
            clickTime += Time.deltaTime;
            
            // Clearing clickStarted here keeps OnPointerUp from also firing a normal click.
            if (clickTime >= longClickTime) {
                clickStarted = false;
                LongClick();
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        clickStarted = true;
        clickTime = 0;
        // Both kinds of click use the press position, not the release position.
        clickPosition = eventData.position;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (clickStarted) {
            clickStarted = false;
            Click();
        }
    }

    /// <summary>
    /// Returns the first registered place whose collider contains the point, or null.
    /// </summary>
    private PlaceScript FindPlaceScript(Vector2 worldPosition)
    {
        foreach (var place in Places) {
            if (place.OverlapPoint(worldPosition)) {
                return place.GetComponent<PlaceScript>();
            }
        }

        return null;
    }
    
    private ActionScript FindActionScript(Vector2 worldPosition)
    {
        foreach (var action in Actions) {
            if (action.OverlapPoint(worldPosition)) {
                return action.GetComponent<ActionScript>();
            }
        }

        return null;
    }
    

    private void Click()
    {
        var worldPoint = (Vector2)Camera.main.ScreenToWorldPoint(clickPosition);
        
        // Places are tested before actions, so a point over both goes to the place.
        var placeScript = FindPlaceScript(worldPoint);

        if (placeScript != null)
        {
            BattleController.Instance.ClickOnPlace(placeScript.Position);
            return;
        }

        var actionScript = FindActionScript(worldPoint);

        if (actionScript != null)
        {
            BattleController.Instance.ClickOnAction(actionScript);
            return;
        }
    }

    private void LongClick()
    {
        
        var worldPoint = (Vector2)Camera.main.ScreenToWorldPoint(clickPosition);
        
        var placeScript = FindPlaceScript(worldPoint);

        if (placeScript != null)
        {
            BattleController.Instance.LongClickOnObject(placeScript);
        }
    }

    public void AddPlace(PlaceScript placeScript)
    {
        Places.Add(placeScript.GetComponent<Collider2D>());
    }    
    public void AddAction(ActionScript actionScript)
    {
        Actions.Add(actionScript.GetComponent<Collider2D>());
    }

    /// <summary>
    /// Only the action colliders are cleared; places stay registered.
    /// </summary>
    public void ClearActions()
    {
        Actions.Clear();
    }
}
