/*
 * Serializable holder for one player object and a list of enemy objects.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Characters
{
	public GameObject Player;
	public List<GameObject> Enemies = new List<GameObject>();
}
