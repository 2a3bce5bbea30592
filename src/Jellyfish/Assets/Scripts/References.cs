/*
 * Shared prefabs, jelly materials, level-generation lists, run counters and end-screen elements,
 * reached by other scripts as StepHandler.script.@ref. NewGameController resets the counters,
 * stair location, final level, vignette intensity and End flag for each new game.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class References
{
	public Material[] JellyMaterials;
	public GameObject FloorTile;
	public GameObject WallTile;
	public GameObject StairsDown;
	public GameObject StairsUp;
	public GameObject Throne;
	public GameObject Enemy;
	public GameObject EnemyKing;
	
	//generation stuff is static after generation
	public int LevelSize_x = 11;
	public int LevelSize_z = 11;
	public List<GameObject> GeneratedTiles = new List<GameObject>();
	public List<GameObject> FreeFloorTiles = new List<GameObject>();
	
	//these change as the game goes on
	public int Level;
	public int Turn;
	public int TurnTotal;
	public int Score_total;
	public int Score_level;
	
	public int FinalLevel;
	
	/// <summary>
	/// Starts far outside any grid position, and NewGame puts it back there.
	/// </summary>
	public Vector3 StairLocation = new Vector3(-9999,-9999,-9999);
	
	public GameObject DeathParticles;
	
	public GameObject EndScreen;
	public GUIText EndText;
	public GUIText EndScore;
	public bool End = false;
	
	public Vignetting Vignette;
}
