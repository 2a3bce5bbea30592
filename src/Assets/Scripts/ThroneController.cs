/*
 * Wins the game once the king is destroyed and a ray cast down from above the throne hits the
 * player; GameEnded stops any further EndGame calls.
 */
using UnityEngine;

[System.Serializable]
public class ThroneController : MonoBehaviour {
	public 	GameObject	king;
	public 	bool			GameEnded;

	public virtual void Update () {
		//shoot ray
		if(GameEnded == false) {
			RaycastHit[] hits = Physics.RaycastAll(transform.position + new Vector3(0,5,0), -Vector3.up, 100.0f);
			foreach(RaycastHit hit in hits) {
				if(hit.transform.tag == "Player") {
					if(king == null) {
					GameEnded = true;
					StepHandler.EndGame(true);
					}
				}
			}
		}
	}
}
