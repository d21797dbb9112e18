// Stand-in for NGUI's input side (UICamera, EventDelegate, UIEventListener, UIButton, UIButtonColor, UIButtonMessage, UIButtonKeys, UIInput): a click is OnPress(true), OnPress(false), OnClick sent to the object.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    static GameObject mSelected;

    // Layers this UI camera serves (all by default); stands in for its camera's culling mask.
    public int eventReceiverMask = -1;

    public static GameObject selectedObject
    {
        get { return mSelected; }
        set { mSelected = value; }
    }

    public static UICamera FindCameraForLayer(int layer)
    {
        UICamera first = null;
        foreach (UICamera uc in Engine.All<UICamera>())
        {
            if (!uc.gameObject.activeInHierarchy)
            {
                continue;
            }
            if ((uc.eventReceiverMask & (1 << layer)) != 0)
            {
                return uc;
            }
            if (first == null)
            {
                first = uc;
            }
        }
        return first;
    }

    // A tap on the object, as NGUI's touch handling delivers it: used by the start's click command.
    public static void Click(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        selectedObject = go;
        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }
}

public class EventDelegate
{
    public delegate void Callback();

    Callback mCallback;

    public EventDelegate(Callback call)
    {
        mCallback = call;
    }

    public void Execute()
    {
        if (mCallback != null)
        {
            mCallback();
        }
    }

    public static void Add(List<EventDelegate> list, Callback callback)
    {
        if (list == null || callback == null)
        {
            return;
        }
        foreach (EventDelegate d in list)
        {
            if (d.mCallback == callback)
            {
                return;
            }
        }
        list.Add(new EventDelegate(callback));
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        foreach (EventDelegate d in list.ToArray())
        {
            d.Execute();
        }
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;

    void OnClick()
    {
        if (onClick != null)
        {
            onClick(gameObject);
        }
    }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null)
        {
            listener = go.AddComponent<UIEventListener>();
        }
        return listener;
    }
}

public class UIButtonColor : UIWidgetContainer
{
    public GameObject tweenTarget;
}

public class UIButton : UIButtonColor
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnClick()
    {
        if (enabled)
        {
            EventDelegate.Execute(onClick);
        }
    }
}

public class UIButtonMessage : MonoBehaviour
{
    public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

    public GameObject target;
    public string functionName;
    public Trigger trigger = Trigger.OnClick;
    public bool includeChildren;

    void OnClick()
    {
        if (trigger == Trigger.OnClick)
        {
            Send();
        }
    }

    void OnPress(bool isPressed)
    {
        if (trigger == (isPressed ? Trigger.OnPress : Trigger.OnRelease))
        {
            Send();
        }
    }

    void Send()
    {
        if (!enabled || string.IsNullOrEmpty(functionName))
        {
            return;
        }
        GameObject go = target != null ? target : gameObject;
        if (!includeChildren)
        {
            go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
            return;
        }
        foreach (Transform t in go.GetComponentsInChildren<Transform>())
        {
            t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }
}

public class UIButtonKeys : MonoBehaviour
{
}

// A text field: the one last clicked takes what the player types into its label.
public class UIInput : MonoBehaviour
{
    public UILabel label;

    public static UIInput selection
    {
        get { return UICamera.selectedObject != null ? UICamera.selectedObject.GetComponent<UIInput>() : null; }
    }

    public string value
    {
        get { return label != null ? label.text : string.Empty; }
        set { if (label != null) label.text = value; }
    }
}
