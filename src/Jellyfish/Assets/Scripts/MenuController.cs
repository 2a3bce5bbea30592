/*
 * On Space, enables the game object, starts a new game through NewGameController, then hides this
 * menu.
 */
using UnityEngine;

[System.Serializable]
public class MenuController : MonoBehaviour 
{
	public GameObject newGameScript;
	
	public virtual void Update()
	{
		if (Input.GetKeyDown(KeyCode.Space))
		{
			newGameScript.SetActive(true);
			newGameScript.GetComponent<NewGameController>().NewGame();
			gameObject.SetActive(false);
		}
	}
}
