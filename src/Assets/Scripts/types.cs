/*
 * Category tags that ProcessStep reads through the ID component; EnemyTypes names the enemy kinds.
 */
using UnityEngine;


[System.Serializable]
public enum IDs 		{ Tile, Enemy, Player };
[System.Serializable]
public enum EnemyTypes 	{ Jelly, King };
