/*
 * Resets the shared counters, step timer, vignette and player health for a fresh run, then reruns
 * StepHandler.Awake and Player.Start by hand. End is cleared only after both calls.
 */
using UnityEngine;

[System.Serializable]
public class NewGameController : MonoBehaviour 
{
	public Player playerScript;
	public StepHandler stepHandlerScript;

	public virtual void NewGame () 
	{
		stepHandlerScript.@ref.Level = 0;
		stepHandlerScript.@ref.Turn = 0;
		stepHandlerScript.@ref.Score_total = 0;
		stepHandlerScript.@ref.Score_level = 0;
		stepHandlerScript.@ref.StairLocation = new Vector3(-9999,-9999,-9999);
		// ProcessingStep is static, so it is reset on the class.
		StepHandler.ProcessingStep = false;
		stepHandlerScript.StepTimer = 0.0f;
		stepHandlerScript.@ref.TurnTotal = 0;
		stepHandlerScript.@ref.Vignette.intensity = 2;
		stepHandlerScript.@ref.FinalLevel = 15;
		playerScript.stat.statHealth = 5;
		stepHandlerScript.Awake();
		playerScript.Start();
		stepHandlerScript.@ref.End = false;
	}
}
