/*
 * Tags an object with a tree size category and an offset value, both set in the inspector.
 */
using UnityEngine;

public class Tree : MonoBehaviour {

    public TreeSize treeSize = TreeSize.BIG;
	public float offset = 5f;
    // Use this for initialization
    void Start () {
	
	}

    public enum TreeSize
    {
        BIG,
        MED,
        SMALL,
        PYLON,
    }
}
