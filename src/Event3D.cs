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
        if (!this.vUp.Equals(Vector3.zero) && !this.vDown.Equals(Vector3.zero) && Vector2.Distance(this.vUp, this.vDown) < 30f && this.actionOnClick != null)
        {
            this.actionOnClick();
        }
        this.vUp = Vector3.zero;
        this.vDown = Vector3.zero;
    }

    public static Event3D addEvent(GameObject obj, Action actionOnClick)
    {
        if (obj == null)
        {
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
        ZENDENIA.changeMtColor(base.gameObject, new Color(0.65882355f, 0.65882355f, 0.65882355f));
        this.vDown = eventData.position;
        if (this.actionOnDown != null)
        {
            this.actionOnDown();
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        ZENDENIA.revertMtColor(base.gameObject);
        this.vUp = eventData.position;
        if (this.actionOnUp != null)
        {
            this.actionOnUp();
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        ZENDENIA.changeMtColor(base.gameObject, new Color(0.78431374f, 0.78431374f, 0.78431374f));
        if (this.actionOnEnter != null)
        {
            this.actionOnEnter();
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        ZENDENIA.revertMtColor(base.gameObject);
        if (this.actionOnExit != null)
        {
            this.actionOnExit();
        }
    }
}
