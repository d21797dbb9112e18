using UnityEngine;

/// <summary>
/// movedPanel must be assigned, or Update throws on every frame.
/// </summary>
public class CameraMove : MonoBehaviour
{
	public GameObject movedPanel;
	
	private Vector3 m_position;
	
	// Update is called once per frame
	void Update ()
	{
		m_position = transform.localPosition;
		// A panel y of 50 gives a camera z of -5; x and y are left as they were.
		m_position.z = (-movedPanel.transform.localPosition.y)/10;
		
		transform.localPosition = m_position;
	}
}
