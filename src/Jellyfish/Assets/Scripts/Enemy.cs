/*
 * Drives one jelly enemy. It sets health from the level, picks a random color, and on each Step
 * call returns one grid move toward or around the player. The transform holds the logical
 * position, while lastPosition trails it and is copied onto the mesh_jelly child each frame, so
 * moves slide. Damage and AttackOffset nudge lastPosition half a unit to show a hit or a lunge,
 * and the same smoothing pulls it back. At zero health Damage calls Kill, which adds one to the
 * level score and destroys the enemy.
 */
using UnityEngine;

[System.Serializable]
public class Enemy : MonoBehaviour
{
	public EnemyTypes enemyType;
	

    public Statistics stat;
    
    //timing fix
    public Vector3 lastPosition;
    public bool turnProcessed = false;
    /// <summary>
    /// Redrawn between 0.75 and 1.25 on every Step; it scales the chance of chasing along x rather
    /// than z.
    /// </summary>
    public float AIRandom = 1f;
    
    /// <summary>
    /// Kings keep their prefab scale and health; other enemies get 1 + Level / 2 health in integer
    /// division, so level 5 gives 3.
    /// </summary>
    public virtual void Awake()
    {
        if (enemyType != EnemyTypes.King)
        {
            float scale = 0.6f + (StepHandler.script.@ref.Level / 40);
            stat.statHealth = 1 + (StepHandler.script.@ref.Level / 2);
            transform.localScale = new Vector3(scale,scale,scale);  
        }  
    }

    public virtual void Start()
    {
        if (StepHandler.script.randomGenerator == true)
        {
            Material[] colors = StepHandler.script.@ref.JellyMaterials;
            stat.statColor = colors[Random.Range(0, colors.Length)];            
            transform.Find("mesh_jelly").Find("jelly").renderer.material = stat.statColor;
        }
        
        
        // Starting the trail at the spawn point keeps the mesh from sliding in from an earlier
        // value.
        lastPosition = transform.position;
    }
    
    /// <summary>
    /// Returns a direction in grid units, with x for world x and y for world z; zero means stay.
    /// Within 5 units of the player it moves along x with chance 0.5 times AIRandom, so 0.375 to
    /// 0.625, and along z otherwise, going negative on ties. Farther away it takes a random
    /// cardinal step half the time and stays otherwise. With no object tagged Player it returns
    /// zero.
    /// </summary>
    public virtual Vector2 Step()
    {
        AIRandom = Random.Range(0.75f, 1.25f);
        
        Vector2 stepLocation = Vector2.zero;
        GameObject target = GameObject.FindWithTag("Player");
        Vector3 targetLocation;
        if (target != null) targetLocation = target.transform.position;
        else return stepLocation;
        
        if (Vector3.Distance(transform.position, targetLocation) < 5
            && (Random.Range(0.0f, 1.0f) <= 0.5f * AIRandom))
        {
            if (targetLocation.x > transform.position.x)
                stepLocation = new Vector2(1,0);
            if (targetLocation.x <= transform.position.x)
                stepLocation = new Vector2(-1,0);
        }
        else if (Vector3.Distance(transform.position, targetLocation) < 5)
        {
            if (targetLocation.z > transform.position.z)
                stepLocation = new Vector2(0,1);
            if (targetLocation.z <= transform.position.z)
                stepLocation = new Vector2(0,-1);
        }
        else if (Random.Range(0.0f, 1.0f) <= 0.5f)
        {
            float random = Random.Range(0.0f, 1.0f);
            if (random > 0.75f)
                stepLocation = new Vector2(-1,0);
            else if (random > 0.50f)
                stepLocation = new Vector2(1,0);
            else if (random > 0.25f)
                stepLocation = new Vector2(0,-1);
            else
                stepLocation = new Vector2(0,1);
        }
        
        return stepLocation;
    }
    
    public virtual void Update()
    {
        // Covers 7.5 times deltaTime of the gap each frame, about 12.5 percent at 60 fps.
        lastPosition = Vector3.Lerp(lastPosition, transform.position, 7.5f * Time.deltaTime);
        transform.Find ("mesh_jelly").position = lastPosition;
    }
    
    public virtual void Damage(int value, Vector3 from)
    {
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
        else if (enemyType == EnemyTypes.King)
        {
            Material[] colors = StepHandler.script.@ref.JellyMaterials;
            stat.statColor = colors[Random.Range(0, colors.Length)];            
            transform.Find("mesh_jelly").Find("jelly").renderer.material = stat.statColor;
        }
    }

    public virtual void Kill(int value)
    {
        Object.Instantiate(StepHandler.script.@ref.DeathParticles, transform.position, Quaternion.identity);
        StepHandler.script.@ref.Score_level ++;
        Object.Destroy(gameObject);
    }
    
    /// <summary>
    /// Mirror of the Damage knockback: moves the mesh half a unit toward the target.
    /// </summary>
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
}
