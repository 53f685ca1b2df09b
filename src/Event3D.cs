/*
 * Turns a 3D GameObject into a pointer target for Unity's EventSystem. addEvent attaches the
 * component and gives the object a BoxCollider when it has no Collider. It also adds a
 * PhysicsRaycaster to the main camera, which the EventSystem needs in order to hit colliders. Each
 * pointer callback first tints or restores the object through ZENDENIA helpers, lighter grey on
 * hover and darker on press, then calls its optional Action. The down and up positions are kept
 * for the click test.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class Event3D : MonoBehaviour, IPointerClickHandler, IEventSystemHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    private Vector2 vDown;

    private Vector2 vUp;

    public Action actionOnEnter;

    public Action actionOnExit;

    public Action actionOnClick;

    public Action actionOnDown;

    public Action actionOnUp;

    public void OnPointerClick(PointerEventData eventData)
    {
        // A click counts only if the pointer moved less than 30 pixels between down and up, so a
        // drag that ends on the object does nothing. Both positions are cleared afterwards, ready
        // for the next press.
        if (!vUp.Equals(Vector3.zero) && !vDown.Equals(Vector3.zero) && Vector2.Distance(vUp, vDown) < 30f && actionOnClick != null)
        {
            actionOnClick();
        }
        vUp = Vector3.zero;
        vDown = Vector3.zero;
    }

    public static Event3D addEvent(GameObject obj, Action actionOnClick)
    {
        if (obj == null)
        {
            // A null object is reported through ZENDENIA.zendeniaShow and null is returned, so
            // callers must check the result.
            ZENDENIA.zendeniaShow(true, null);
            return null;
        }
        Event3D component = ZENDENIA.addComponent<Event3D>(obj);
        if (obj.GetComponent<Collider>() == null)
        {
            ZENDENIA.addComponent<BoxCollider>(obj);
        }
        component.actionOnClick = actionOnClick;
        if (Camera.main != null && Camera.main.GetComponent<PhysicsRaycaster>() == null)
        {
            Camera.main.gameObject.AddComponent<PhysicsRaycaster>();
        }
        return component;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        ZENDENIA.changeMtColor(gameObject, new Color(0.65882355f, 0.65882355f, 0.65882355f));
        vDown = eventData.position;
        if (actionOnDown != null)
        {
            actionOnDown();
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        ZENDENIA.revertMtColor(gameObject);
        vUp = eventData.position;
        if (actionOnUp != null)
        {
            actionOnUp();
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        ZENDENIA.changeMtColor(gameObject, new Color(0.78431374f, 0.78431374f, 0.78431374f));
        if (actionOnEnter != null)
        {
            actionOnEnter();
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        ZENDENIA.revertMtColor(gameObject);
        if (actionOnExit != null)
        {
            actionOnExit();
        }
    }
}
