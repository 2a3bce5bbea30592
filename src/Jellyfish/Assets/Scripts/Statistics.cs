/*
 * Per-character health and jelly material, used by both Player and Enemy.
 */
using UnityEngine;

[System.Serializable]
public class Statistics
{
	public int statHealth;
	public Material statColor;
}
