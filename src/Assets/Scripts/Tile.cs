/*
 * Gives each floor piece a Types value that ProcessStep reads to decide movement.
 */
using UnityEngine;

[System.Serializable]
public class Tile : MonoBehaviour {
	public Types type;
}

[System.Serializable]
public enum Types {Blocked, Corridor, StairsDown, StairsUp};
