/*
 * Holds inspector-assigned resources: one GameObject and a list of materials, with no behaviour.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelSelectRes : MonoBehaviour {
    public GameObject wordRes;
    public List<Material> lstMaterial;

}
