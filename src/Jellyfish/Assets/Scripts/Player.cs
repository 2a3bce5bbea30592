/*
 * Handles the player jelly. Each frame it turns one WASD press into a StepHandler.Step call with a
 * grid direction, then slides the mesh_jelly child toward the transform as enemies do. Damage and
 * AttackOffset nudge that trailing position for hit and lunge effects, and Kill hides the player
 * and ends the game through StepHandler.EndGame(false). Heal caps health at 5, the value
 * NewGameController restores.
 */
using UnityEngine;

[System.Serializable]
public class Player : MonoBehaviour
{
    public Statistics stat;

    //timing fix
	public Vector3 lastPosition;
	public Renderer skin;
	public GameObject crown;
	
    public virtual void Start()
    {
        if (StepHandler.script.randomGenerator == true)
        {
            Material[] colors = StepHandler.script.@ref.JellyMaterials;            
            stat.statColor = colors[Random.Range(0, colors.Length)];            
            skin.material = stat.statColor;
        }
	
		lastPosition = transform.position;
    }

    public virtual void Update()
    {
    	//move
    	if (Input.GetKeyDown(KeyCode.A))
    		StepHandler.Step(new Vector2(-1,0));
    	else if (Input.GetKeyDown(KeyCode.D))
    		StepHandler.Step(new Vector2(1,0));
    	else if (Input.GetKeyDown(KeyCode.W))
    		StepHandler.Step(new Vector2(0,1));
    	else if (Input.GetKeyDown(KeyCode.S))
    		StepHandler.Step(new Vector2(0,-1));
    	
    	//smooth
        lastPosition = Vector3.Lerp(lastPosition, transform.position, 7.5f * Time.deltaTime);
        transform.Find ("mesh_jelly").position = lastPosition;
		
	    // Reapplies statColor when it was changed elsewhere; reading sharedMaterial for the check
	    // creates no material instance.
	    if (skin.sharedMaterial != stat.statColor)
	    	skin.material = stat.statColor;
    }
    
    /// <summary>
    /// Sets the true and shown positions together, so the mesh jumps there instead of sliding.
    /// </summary>
    public virtual void SetPosition(Vector3 to)
    {
		transform.position = to;
		lastPosition = to;
    }

    public virtual void Damage(int value, Vector3 from)
    {
        // Knockback works as on enemies; at zero health or below the player is killed.
        stat.statHealth -= value;
        
        //backing
        if (from.x - 0.5f > lastPosition.x)
            lastPosition.x -= 0.5f;
        else if (from.x + 0.5f < lastPosition.x)
            lastPosition.x += 0.5f;
        
        if (from.z - 0.5f > lastPosition.z)
            lastPosition.z -= 0.5f;
        else if (from.z + 0.5f < lastPosition.z)
            lastPosition.z += 0.5f;

		if (stat.statHealth <= 0)
			Kill(value);
    }
    
    public virtual void Kill(int value)
    {
        Object.Instantiate(StepHandler.script.@ref.DeathParticles, transform.position, Quaternion.identity);
        // Deactivated rather than destroyed, so the object and this script stay in the scene.
        gameObject.SetActive(false);
        StepHandler.EndGame(false);
    }
    
    public virtual void AttackOffset(Vector3 towards)
    {
        if (towards.x - 0.5f > lastPosition.x)
            lastPosition.x += 0.5f;
        else if (towards.x + 0.5f < lastPosition.x)
            lastPosition.x -= 0.5f;
        
        if (towards.z - 0.5f > lastPosition.z)
            lastPosition.z += 0.5f;
        else if (towards.z + 0.5f < lastPosition.z)
            lastPosition.z -= 0.5f;
    }

	public virtual void Heal()
	{
		// Adds one health only while below the cap of 5.
		if (stat.statHealth < 5)
            stat.statHealth += 1;
	}
}
