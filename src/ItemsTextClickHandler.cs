/*
 * Turns a click on a TextMeshPro text into the ID of the link under the pointer, tested against
 * Camera.main, and passes that ID to ClickHandler. Clicks that miss every link (index -1) are
 * ignored.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class ItemsTextClickHandler : MonoBehaviour, IPointerClickHandler
{
    public Action<string> ClickHandler;
    public void OnPointerClick(PointerEventData eventData)
    {
        TMP_Text textComponent = GetComponent<TMP_Text>();
        int linkIndex = TMP_TextUtilities.FindIntersectingLink(textComponent, eventData.position, Camera.main);
        if (linkIndex != -1)
        {
            TMP_LinkInfo linkInfo = textComponent.textInfo.linkInfo[linkIndex];
            ClickHandler?.Invoke(linkInfo.GetLinkID());
        }
    }
}
