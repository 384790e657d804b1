/*
 * Sends true over a BoolEventChannel when the pointer enters this element, and false when the
 * pointer leaves or the element is disabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class TrafficPatternButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public BoolEventChannel lightPoint;

    void OnDisable()
    {
        lightPoint.Invoke(false);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        lightPoint.Invoke(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        lightPoint.Invoke(false);
    }
}
