// Stand-in for NGUI's input side (UICamera, EventDelegate, UIEventListener, UIButton, UIButtonMessage, UIButtonKeys, UIInput): a click is OnPress(true), OnPress(false), OnClick sent to the object.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    static GameObject mSelected;

    public static GameObject selectedObject
    {
        get { return mSelected; }
        set { mSelected = value; }
    }

    // Every UI camera serves every layer: the first active one.
    public static UICamera FindCameraForLayer(int layer)
    {
        foreach (UICamera uc in Engine.All<UICamera>())
        {
            if (uc.gameObject.activeInHierarchy)
            {
                return uc;
            }
        }
        return null;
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

    /// <summary>
    /// Only a click delegate is kept; NGUI's listener also has press, hover, select, drag and other
    /// delegates.
    /// </summary>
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

public class UIButton : UIWidgetContainer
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
    /// <summary>
    /// Only a click can trigger the message here; NGUI's version also offers hover, press, release
    /// and double-click triggers.
    /// </summary>
    public enum Trigger { OnClick }

    public GameObject target;
    public string functionName;
    public Trigger trigger = Trigger.OnClick;

    void OnClick()
    {
        if (!enabled || string.IsNullOrEmpty(functionName))
        {
            return;
        }
        GameObject go = target != null ? target : gameObject;
        go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}

/// <summary>
/// The body is empty, so keys move nothing here; NGUI's version moves the selection between buttons
/// with the keyboard.
/// </summary>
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
