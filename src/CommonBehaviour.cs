/*
 * Base MonoBehaviour whose PrintDebug logs the frame count, type, object name, message and
 * caller's stack frame when debugThis is on; calls to it are dropped unless UNITY_EDITOR or
 * GLOBAL_DEBUGGING_ENABLED is defined.
 */
using UnityEngine;

public class CommonBehaviour : MonoBehaviour {
	[SerializeField] private bool debugThis = true;

	[System.Diagnostics.Conditional("GLOBAL_DEBUGGING_ENABLED"), System.Diagnostics.Conditional("UNITY_EDITOR")]
	public void PrintDebug(string message) {
	if( debugThis ) {
			System.Diagnostics.StackTrace t = new System.Diagnostics.StackTrace( new System.Diagnostics.StackFrame(1,true)  );
		Debug.Log( Time.frameCount + "/"+this.GetType() + "[" + this.name + "]"  + ": " + message + '\n' + t);
		}
	}

}
