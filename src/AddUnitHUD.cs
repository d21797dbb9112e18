using System;
using UnityEngine;

[AddComponentMenu("NGUI/Examples/Add Unit HUD")]
public class AddUnitHUD : MonoBehaviour
{
    public GameObject prefab;

    /// <summary>
    /// Makes one HUD instance under the UI camera for the prefab's layer and points it at this
    /// unit.
    /// </summary>
    public void Init(GameObject prefab, bool initActive)
    {
        if (prefab != null)
        {
            UICamera camera = UICamera.FindCameraForLayer(prefab.layer);
            if (camera != null)
            {
                GameObject go = camera.gameObject;
                UIAnchor component = go.GetComponent<UIAnchor>();
                if (component != null)
                {
                    go = component.gameObject;
                }
                Transform transform = (UnityEngine.Object.Instantiate(prefab) as GameObject).transform;
                transform.parent = go.transform;
                // Resets the local transform so the HUD starts at the parent's origin at unit
                // scale.
                transform.localPosition = Vector3.zero;
                transform.localRotation = Quaternion.identity;
                transform.localScale = Vector3.one;
                UnitHUD component2 = transform.GetComponent<UnitHUD>();
                if (component2 != null)
                {
                    component2.target = base.transform;
                    component2.Activate(initActive);
                }
                base.gameObject.SendMessage("SetUnitHUD", transform.gameObject, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                Debug.LogWarning("No camera found for layer " + LayerMask.LayerToName(prefab.layer), base.gameObject);
            }
        }
        // Removes this component whether or not a HUD was made, so each Init call is its own
        // one-shot attempt.
        UnityEngine.Object.Destroy(this);
    }

    private void Start()
    {
    }
}
