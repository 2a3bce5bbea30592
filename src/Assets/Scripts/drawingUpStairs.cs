/*
 * Hides the stairs' child named visual while the object named Hero Jelly is inside its trigger,
 * and shows it again on exit.
 */
using UnityEngine;

[System.Serializable]
public class drawingUpStairs : MonoBehaviour {
		
	public virtual void OnTriggerEnter(Collider other) {
		if(other.transform.name == "Hero Jelly")
			transform.Find("visual").renderer.enabled = false;
	}
	
	public virtual void OnTriggerExit(Collider other) {
		if(other.transform.name == "Hero Jelly")
			transform.Find("visual").renderer.enabled = true;
		
	}
}
