/*
 * Component marking a GameObject with one IDs value in its type field.
 */
using UnityEngine;

[System.Serializable]
public class ID : MonoBehaviour 
{
	public IDs type;
}
