// Stand-in for NGUI's widgets and layout (UIWidget, UILabel, UISprite, UITexture, UIPanel, UISlider, UIGrid, UIAnchor, UICenterOnChild, UICenterOnClick): they keep their state; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour
{
}

public class UIWidget : MonoBehaviour
{
    Color mColor = Color.white;
    UIPanel mPanel;
    Transform mTrans;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }

    public Transform cachedTransform
    {
        get
        {
            if (mTrans == null)
            {
                mTrans = transform;
            }
            return mTrans;
        }
    }

    public UIPanel panel
    {
        get
        {
            if (mPanel == null)
            {
                mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
            }
            return mPanel;
        }
    }

    public virtual void MakePixelPerfect()
    {
    }
}

public class UILabel : UIWidget
{
    string mText = "";

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }
}

public class UISprite : UIWidget
{
    string mSpriteName;
    float mFillAmount = 1f;

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; }
    }

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }
}

public class UITexture : UIWidget
{
    Texture mTexture;

    public Texture mainTexture
    {
        get { return mTexture; }
        set { mTexture = value; }
    }
}

public class UIPanel : MonoBehaviour
{
    float mAlpha = 1f;

    public float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    public void Refresh()
    {
    }
}

public class UIProgressBar : UIWidgetContainer
{
    float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v != mValue)
            {
                mValue = v;
                Notify();
            }
        }
    }

    public void ForceUpdate()
    {
        Notify();
    }

    void Notify()
    {
        gameObject.SendMessage("OnSliderChange", mValue, SendMessageOptions.DontRequireReceiver);
    }
}

public class UISlider : UIProgressBar
{
    public float sliderValue
    {
        get { return value; }
        set { this.value = value; }
    }
}

/// <summary>
/// No members: NGUI's grid repositions its children into rows and columns, while this one arranges
/// nothing.
/// </summary>
public class UIGrid : UIWidgetContainer
{
}

/// <summary>
/// No members: NGUI's anchor keeps the object pinned to a side or corner of the screen, while this
/// one never moves it.
/// </summary>
public class UIAnchor : MonoBehaviour
{
}

/// <summary>
/// Centring here moves the panel at once; NGUI's version springs the scroll view's panel toward the
/// child over several frames.
/// </summary>
public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    public OnCenterCallback onCenter;
    GameObject mCentered;
    Transform mMover;
    Vector3 mRest;

    public GameObject centeredObject
    {
        get { return mCentered; }
    }

    void OnEnable()
    {
        Recenter();
    }

    // What moves is the panel above (or this object, without one); the centre of the view is where
    // its origin rested when first used, in its parent's space, so it travels with the dialog.
    Transform Mover()
    {
        if (mMover == null)
        {
            UIPanel p = NGUITools.FindInParents<UIPanel>(gameObject);
            mMover = p != null ? p.transform : transform;
            mRest = mMover.localPosition;
        }
        return mMover;
    }

    // How far the mover must shift, in its parent's space, to bring the child onto the centre.
    Vector3 OffsetTo(Transform child)
    {
        Transform mover = Mover();
        Vector3 d = mover.localPosition + Vector3.Scale(mover.localScale, mover.InverseTransformPoint(child.position)) - mRest;
        d.z = 0f;
        return d;
    }

    public void Recenter()
    {
        Transform best = null;
        float bestDist = float.MaxValue;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            float dist = child.gameObject.activeInHierarchy ? OffsetTo(child).sqrMagnitude : float.MaxValue;
            if (dist < bestDist)
            {
                bestDist = dist;
                best = child;
            }
        }
        if (best != null)
        {
            CenterOn(best);
        }
    }

    public void CenterOn(Transform target)
    {
        if (target == null)
        {
            return;
        }
        Transform mover = Mover();
        mover.localPosition = mover.localPosition - OffsetTo(target);
        mCentered = target.gameObject;
        if (onCenter != null)
        {
            onCenter(mCentered);
        }
    }
}

public class UICenterOnClick : MonoBehaviour
{
    void OnClick()
    {
        UICenterOnChild center = NGUITools.FindInParents<UICenterOnChild>(gameObject);
        if (center != null && center.enabled)
        {
            center.CenterOn(transform);
        }
    }
}
