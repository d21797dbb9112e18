/*
 * Spawns a HUD prefab under the UI camera that draws the prefab's layer, ties it to this object,
 * and then removes this component.
 */
using System;
using UnityEngine;

[AddComponentMenu("NGUI/Examples/Add Unit HUD")]
public class AddUnitHUD : MonoBehaviour
{
    public GameObject prefab;

    public void Init(GameObject prefab, bool initActive)
    {
        if (prefab != null)
        {
            // If no UI camera draws the prefab's layer, nothing is spawned and only a warning is
            // logged.
            UICamera camera = UICamera.FindCameraForLayer(prefab.layer);
            if (camera != null)
            {
                GameObject go = camera.gameObject;
                UIAnchor anchor = go.GetComponent<UIAnchor>();
                if (anchor != null)
                {
                    go = anchor.gameObject;
                }
                // After parenting, the local position, rotation and scale are reset so the HUD
                // sits at its parent's origin without any inherited offset.
                Transform hud = (UnityEngine.Object.Instantiate(prefab) as GameObject).transform;
                hud.parent = go.transform;
                hud.localPosition = Vector3.zero;
                hud.localRotation = Quaternion.identity;
                hud.localScale = Vector3.one;
                UnitHUD unitHUD = hud.GetComponent<UnitHUD>();
                if (unitHUD != null)
                {
                    unitHUD.target = base.transform;
                    unitHUD.Activate(initActive);
                }
                // Any component on this object can take the instance through SetUnitHUD. If
                // nothing receives the message, it is ignored.
                base.gameObject.SendMessage("SetUnitHUD", hud.gameObject, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                Debug.LogWarning("No camera found for layer " + LayerMask.LayerToName(prefab.layer), base.gameObject);
            }
        }
        // Removes only this component, not its GameObject. It runs in every case, including a null
        // prefab or a missing camera.
        UnityEngine.Object.Destroy(this);
    }

    private void Start()
    {
    }
}
