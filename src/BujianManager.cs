/*
 * Collects descendant objects whose names contain bijian_ or bujian_ in Awake. ResetShow then
 * turns each one on at random with a one in five chance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BujianManager : MonoBehaviour
{
    private List<GameObject> lstBujians = new List<GameObject>();
    void Awake()
    {
        // The default GetComponentsInChildren skips inactive objects and includes this object, so
        // only parts active at Awake are collected.
        Transform[] allTransform = this.gameObject.GetComponentsInChildren<Transform>();

        for (int i = 0; i < allTransform.Length; i++)
        {
            if (allTransform[i].gameObject.name.Contains("bijian_")||allTransform[i].gameObject.name.Contains("bujian_"))
            {
                lstBujians.Add(allTransform[i].gameObject);
            }
        }
    }
    public void ResetShow()
    {
        foreach (GameObject child in lstBujians)
        {
            // Integer Range gives 0 to 4, so only 0 passes the test and each part shows 20% of the
            // time.
            int tmpRate = UnityEngine.Random.Range(0, 5);
            if (tmpRate < 1)
            {
                NGUITools.SetActive(child, true);
            }
            else
            {
                NGUITools.SetActive(child, false);
            }
        }       
    }
   
}
