/*
 * Runs a turn-based grid dungeon: it builds each floor, advances turns for the player and enemies,
 * resolves moves and colour-based attacks, and draws the HUD. Awake stores the instance in the
 * static script field and builds the first floor. The static Step and EndGame reach shared state
 * through that field and the @ref object. A Step moves the player by a direction, then lets each
 * enemy choose its own move, and every move goes through ProcessStep, which walks onto a tile,
 * descends via GenerateLevel or starts ProcessAttack. Update also issues idle steps on a timer
 * once the player has moved on the current floor.
 */
using UnityEngine;

[System.Serializable]
public class StepHandler : MonoBehaviour {
	public bool				randomGenerator;
	public References		@ref;
	[System.NonSerialized]
	public static StepHandler	script;
	[System.NonSerialized]
	public static bool			ProcessingStep;
	/// <summary>
	/// Time after which Update issues an automatic step; Step pushes it one second ahead and Update
	/// half a second.
	/// </summary>
	public float				StepTimer;
	public Characters			character;
	public bool					GenerateLevelForced;
	
	//GUI
	public 	Font		GUIFont;
	public 	Texture2D	GUI_hero_above;
	public 	Texture2D	GUI_hero_below;
	public 	Texture2D	GUI_health;
	public 	Texture2D	GUI_health_lost;

	public virtual void Awake()
	{
		script = this;
		GenerateLevel();
	}
	
	public virtual void Update () {
		//Step
		if(StepTimer < Time.time && script.@ref.Turn != 0) {
			// GenerateLevel resets Turn to 0, so idle steps start only after the first step on a
			// floor; a zero direction moves only the enemies.
			Step(Vector2.zero);
			StepTimer = Time.time + .5f;
		}
		
		//Generate Level
		if(GenerateLevelForced == true) {
			// The flag is cleared before generating, so one request builds exactly one floor.
			GenerateLevelForced = false;
			GenerateLevel();
		}
		
		//Exit Level
		if(script.@ref.End == true && Input.GetKeyDown(KeyCode.Space))
			Application.LoadLevel("main");
	}
	
	public virtual void GenerateLevel()
	{
		// Each call advances to the next floor: the floor's score is banked into the total and the
		// player is healed before the old tiles and enemies are destroyed.
		@ref.Level ++;
		@ref.Turn = 0;
		@ref.Score_total += @ref.Score_level;
		@ref.Score_level = 0;
		character.Player.GetComponent<Player>().Heal();
		
		foreach(GameObject tile in @ref.GeneratedTiles)
			Object.Destroy(tile);
		@ref.GeneratedTiles = new System.Collections.Generic.List<GameObject>();
		@ref.FreeFloorTiles = new System.Collections.Generic.List<GameObject>();
		
		foreach(GameObject enemy in character.Enemies)
			Object.Destroy(enemy);
		character.Enemies = new System.Collections.Generic.List<GameObject>();

		
		// Tiles are centred on the origin using half the x size for both axes; for a size of 10
		// the x coordinates run from -5 to 4.
		int max = @ref.LevelSize_x/2;
		for(int x = 0; x < @ref.LevelSize_x; x++) {
			for(int z = 0; z < @ref.LevelSize_z; z++) {
				GameObject newTile = (GameObject)Object.Instantiate(@ref.FloorTile, new Vector3(x-max, 0, z-max), Quaternion.identity);
				newTile.transform.parent = transform;
				// Random.Range with ints excludes 5, so each tile turns by 0 to 4 quarter turns.
				newTile.transform.Rotate(Vector3.up * 90 * Random.Range(0,5));

				@ref.GeneratedTiles.Add(newTile);
				@ref.FreeFloorTiles.Add(newTile);
			}
		}

		//Place stairs up & player
		GameObject stairsUp = null;
		int ri = Random.Range(0, @ref.FreeFloorTiles.Count);
		
		// This vector marks that no earlier stairs down exist, so the stairs up and the player go
		// on a random tile; otherwise they go where the previous floor's stairs down were, which
		// keeps the player's position across floors.
		if(@ref.StairLocation == new Vector3(-9999,-9999,-9999)) {
			
			//place stairs up
			stairsUp = (GameObject)Object.Instantiate(@ref.StairsUp, @ref.FreeFloorTiles[ri].transform.position, Quaternion.identity);
			character.Player.GetComponent<Player>().SetPosition(@ref.FreeFloorTiles[ri].transform.position);
			@ref.GeneratedTiles.Add(stairsUp);
			// The floor tile under the stairs is sunk far below the level and removed from the
			// free list so nothing else spawns there; it stays in GeneratedTiles and is destroyed
			// with the floor.
			@ref.FreeFloorTiles[ri].transform.position = new Vector3(@ref.FreeFloorTiles[ri].transform.position.x, -99999, @ref.FreeFloorTiles[ri].transform.position.z);
			@ref.FreeFloorTiles.RemoveAt(ri);

			stairsUp.transform.parent = transform;
		}
		else {
			for(int i = 0; i < @ref.FreeFloorTiles.Count; i++)
			if(@ref.FreeFloorTiles[i].transform.position == @ref.StairLocation)
			{
				stairsUp = (GameObject)Object.Instantiate(@ref.StairsUp, @ref.FreeFloorTiles[i].transform.position, Quaternion.identity);
				character.Player.GetComponent<Player>().SetPosition(@ref.FreeFloorTiles[i].transform.position);
				@ref.GeneratedTiles.Add(stairsUp);
				@ref.FreeFloorTiles[i].transform.position = new Vector3(@ref.FreeFloorTiles[i].transform.position.x, -99999, @ref.FreeFloorTiles[i].transform.position.z);
				@ref.FreeFloorTiles.RemoveAt(i);

				stairsUp.transform.parent = transform;
			}
		}

		//Place stairs down
		while(true)
		{
			// Redraws random free tiles until one lies more than 6 units from the stairs up.
			ri = Random.Range(0, @ref.FreeFloorTiles.Count);
			if(Vector3.Distance(stairsUp.transform.position, @ref.FreeFloorTiles[ri].transform.position) > 6) {
			break;
			}
		}
		
		GameObject stairsDown = (GameObject)Object.Instantiate(@ref.StairsDown, @ref.FreeFloorTiles[ri].transform.position, Quaternion.identity);
		@ref.GeneratedTiles.Add(stairsDown);
		
		@ref.FreeFloorTiles[ri].transform.position = new Vector3(@ref.FreeFloorTiles[ri].transform.position.x, -99999, @ref.FreeFloorTiles[ri].transform.position.z);
		@ref.FreeFloorTiles.RemoveAt(ri);
		
		stairsDown.transform.parent = transform;

		// Saved so the next floor puts its stairs up and the player on this spot.
		@ref.StairLocation = stairsDown.transform.position;


		//Spawn Enemies
		int enemyAmount = @ref.Level;
		// One enemy per floor number, each on a distinct free tile because the chosen tile leaves
		// the list; floor 3 gets 3 enemies.
		for(int i = 0; i < enemyAmount; i++)
		{
			ri = Random.Range(0, @ref.FreeFloorTiles.Count);
			GameObject newEnemy = (GameObject)Object.Instantiate(@ref.Enemy, @ref.FreeFloorTiles[ri].transform.position, Quaternion.identity);
			character.Enemies.Add(newEnemy);
			@ref.FreeFloorTiles.RemoveAt(ri);
		}

		// On the last floor the king and its throne are placed at the origin and the stairs down
		// become plain floor, so this floor can only end through EndGame.
		if(@ref.Level == @ref.FinalLevel) {
			GameObject king = (GameObject)Object.Instantiate(@ref.EnemyKing, Vector3.zero, Quaternion.identity);
			character.Enemies.Add(king);

			GameObject throne = (GameObject)Object.Instantiate(@ref.Throne, Vector3.zero, Quaternion.identity);
			throne.GetComponent<ThroneController>().king = king;

			//destroy stairs and replace with floor
			Object.Instantiate(@ref.FloorTile, stairsDown.transform.position, Quaternion.identity);
			Object.Destroy(stairsDown);
		}

	}
	
	public static void Step(Vector2 direction)
	{
		if(ProcessingStep == true) return;  //fixes forced double steps from Update
		ProcessingStep = true;		//fixes random double steps from Update
		// Delays the next automatic step by a full second after any step, including steps the
		// player makes.
		script.StepTimer = Time.time + 1;
		script.@ref.Turn ++;
		script.@ref.TurnTotal ++;
		
		//Interpret Step
		if(direction != Vector2.zero)
		{
			Vector3 oldPos = script.character.Player.transform.position;
			// Direction y maps to world z; moves are one grid unit on the floor plane.
			script.ProcessStep(script.character.Player, new Vector3(oldPos.x + direction.x, 0, oldPos.z + direction.y));
		}
		
		//Enemies move
		if(script.@ref.Turn != 0) {
			// Turn was just incremented, so it is 0 here only when the player reached the stairs
			// down and GenerateLevel reset it; in that case no enemy moves on the new floor.
			foreach(GameObject enemy in script.character.Enemies)
			{
				if(enemy == null) continue; //because of double steps

				if(enemy.GetComponent<Enemy>().turnProcessed == false)  //1 attack per step
				{
					Vector2 direction2 = enemy.GetComponent<Enemy>().Step();
					Vector3 oldPos = enemy.transform.position;
					script.ProcessStep(enemy, new Vector3(oldPos.x + direction2.x, 0, oldPos.z + direction2.y));
				}
				else {
					// An enemy hit during the previous step skips its move once, and its flag is
					// cleared for the next step.
					enemy.GetComponent<Enemy>().turnProcessed = false;
				}
			}
		}
		
		ProcessingStep = false;
	}
		
	/// <summary>
	/// Resolves one move by looking at what lies within 0.1 units of the target cell: a player or
	/// enemy there outranks a tile, and if nothing is found the move is dropped.
	/// </summary>
	public virtual void ProcessStep(GameObject character, Vector3 targetPosition)
	{
		Collider[] hits = Physics.OverlapSphere(targetPosition, 0.1f);
		// Priority order, matched against the name of each hit's ID type enum.
		string[]	types = {"Player", "Enemy", "Tile"};
		GameObject goHit = null;
		IDs 	characterType = character.GetComponent<ID>().type;
		
		//Priority hit, get hit object etc
		for(int t = 0; t < types.Length; t++)
		{
			for(int i = 0; i < hits.Length; i++)
			{
				if(!hits[i].GetComponent<ID>()) break;
				if(hits[i].GetComponent<ID>().type + "" == types[t]) {
					goHit = hits[i].gameObject;
					break;
				}
			}
			if(goHit != null) break;
		}
		
		if(goHit == null) return;
		
        // Hit valid targets
		if(goHit.GetComponent<ID>().type + "" == "Tile")
		{
			//Tile movements
			Tile tile = goHit.GetComponent<Tile>();
			// Only the player descends; an enemy simply steps onto the stairs down.
			if(tile.type + "" == "StairsDown") {
				if(characterType == IDs.Player) GenerateLevel();
				else character.transform.position = targetPosition;
			}
			else if(tile.type + "" != "Blocked")
			{
				//check for enemies & player at targetPosition
				bool canMove = true;
				// A tile move is refused if the player or any live enemy already stands on the
				// target.
				if(targetPosition == script.character.Player.transform.position) canMove = false;
				foreach(GameObject enemy in script.character.Enemies)
					if(enemy != null && targetPosition == enemy.transform.position) canMove = false;

				if(canMove == true) character.transform.position = targetPosition;
			}
		}
		else if(goHit.GetComponent<ID>().type + "" == "Enemy" && characterType == IDs.Player) ProcessAttack(true, character.GetComponent<Player>(), goHit.GetComponent<Enemy>());
		else if(goHit.GetComponent<ID>().type + "" == "Player" && characterType == IDs.Enemy) ProcessAttack(false, goHit.GetComponent<Player>(), character.GetComponent<Enemy>());

	}
	
	/// <summary>
	/// Resolves a bump between the player and an enemy by their colours: the same colour deals 1
	/// damage to both sides, each listed opposite pair deals 9999 to the defender, and any other
	/// pairing deals 2 to the defender only.
	/// </summary>
	public virtual void ProcessAttack(bool playerAttacks, Player player, Enemy enemy)
	{
		Statistics attacker 	= null;
		Statistics defender 	= null;
		GameObject goAttacker 	= null;
		GameObject goDefender 	= null;
		
		if(playerAttacks)
		{
			attacker 				= player.stat;
			defender 				= enemy.stat;
			goAttacker 				= player.gameObject;
			goDefender 				= enemy.gameObject;
		}
		else
		{
			attacker 				= enemy.stat;
			defender 				= player.stat;
			goAttacker 				= enemy.gameObject;
			goDefender 				= player.gameObject;
		}
		
		int damageDealt = 0;	//1 - neutral, 2 - weak, 9999 - strong
		// The same colour object counts as neutral before any colour name is compared.
		if(attacker.statColor == defender.statColor)
			damageDealt = 1;
		else if(attacker.statColor.name == "green" 		&& defender.statColor.name == "red")
			damageDealt = 9999;
		else if(attacker.statColor.name == "red" 		&& defender.statColor.name == "green")
			damageDealt = 9999;
		else if(attacker.statColor.name == "orange" 	&& defender.statColor.name == "blue")
			damageDealt = 9999;
		else if(attacker.statColor.name == "yellow" 	&& defender.statColor.name == "magenda")
			damageDealt = 9999;
		else if(attacker.statColor.name == "magenda" 	&& defender.statColor.name == "yellow")
			damageDealt = 9999;
		else if(attacker.statColor.name == "blue" 		&& defender.statColor.name == "orange")
			damageDealt = 9999;
		else
			damageDealt = 2;
		
		// In a neutral clash the attacker also takes the 1 point of damage; otherwise it only
		// plays its attack offset toward the defender.
		if(damageDealt == 1) {
			if(goAttacker.GetComponent<Player>()) goAttacker.GetComponent<Player>().Damage(damageDealt, goDefender.transform.position);
			else if(goAttacker.GetComponent<Enemy>()) goAttacker.GetComponent<Enemy>().Damage(damageDealt, goDefender.transform.position);
		}
		else {
			if(goAttacker.GetComponent<Player>()) goAttacker.GetComponent<Player>().AttackOffset(goDefender.transform.position);
			else if(goAttacker.GetComponent<Enemy>()) goAttacker.GetComponent<Enemy>().AttackOffset(goDefender.transform.position);
		}

		// An enemy that is hit is marked so that Step skips its next move.
		if(goDefender.GetComponent<Player>()) goDefender.GetComponent<Player>().Damage(damageDealt, goAttacker.transform.position);
		else if(goDefender.GetComponent<Enemy>()) {
			goDefender.GetComponent<Enemy>().Damage(damageDealt, goAttacker.transform.position);
			goDefender.GetComponent<Enemy>().turnProcessed = true;
		}
	}
	
	/// <summary>
	/// Marks the run as ended, shows the end screen and computes the score: the banked score plus
	/// the current floor's score, scaled by 1 + (1 - TurnTotal/500), then by 2.5 on a win. With 0
	/// turns a score of 100 becomes 200, or 500 on a win.
	/// </summary>
	public static void EndGame(bool win)
	{
		int endScore = script.@ref.Score_total + script.@ref.Score_level; 
		endScore = (int)(endScore*(1+(1-(script.@ref.TurnTotal / 500))));
		string endText = null;
		string endAdds = null;
		
		// Setting End hides the OnGUI HUD and lets Update reload the main scene when Space is
		// pressed.
		script.@ref.End = true;
		script.@ref.Vignette.intensity = 10;
		
		if(win) {
			endScore = (int)(endScore*2.5f);
			endText = "The betrayer king is dead!";
			endAdds = "(Score * Turn Bonus * King Bonus)";
			script.character.Player.GetComponent<Player>().crown.SetActive(true);
		}
		else {
			endText = "You have failed in your task...";
			endAdds = "(Score * Turn Bonus)";
		}
		
		script.@ref.EndScreen.SetActive(true);
		script.@ref.EndText.text = endText;
		script.@ref.EndScore.text = "End score " + endScore + " " + endAdds;
	}
	
	/// <summary>
	/// Draws turn and floor at the top left, total and floor score at the top right, and health
	/// pips at the top centre, only while the run is not over.
	/// </summary>
	public virtual void OnGUI() {
		if(@ref.End == true) return;
		
		GUI.skin.font = GUIFont;
		GUI.color = new Color(0.8235f, 0.7333f, 0.6825f, 1.0f);
		
		GUI.skin.label.fontSize = 30;
		GUI.skin.label.alignment = TextAnchor.UpperLeft;
		GUI.Label(new Rect(10, -2, Screen.width, 50), "Turn " + script.@ref.TurnTotal);
		GUI.skin.label.fontSize = 20;
		GUI.Label(new Rect(10, 28, Screen.width, 50), "Floor " + script.@ref.Level);
			
		GUI.skin.label.fontSize = 30;
		GUI.skin.label.alignment = TextAnchor.UpperRight;
		GUI.Label(new Rect(0, -2, Screen.width-10, 50), "" + script.@ref.Score_total + " Total");
		GUI.skin.label.fontSize = 20;
		GUI.Label(new Rect(0, 28, Screen.width-10, 50), "" + script.@ref.Score_level + " Score");

		// Before the first step of a floor a hero graphic is drawn over the player; screen y
		// counts from the bottom, so a player in the lower three quarters of the screen gets the
		// image drawn above it.
		if(script.@ref.Turn == 0) {
			Vector3 cpos = Camera.main.WorldToScreenPoint(character.Player.transform.position);
			
			Texture2D hero = null;
			if(cpos.y <= Screen.height-Screen.height/4) hero = GUI_hero_above;
			else hero = GUI_hero_below;
			
			GUI.DrawTexture(new Rect(cpos.x-55, Screen.height-cpos.y-184+30,  107, 276), hero, ScaleMode.ScaleAndCrop);
		}
		
		int health = character.Player.GetComponent<Player>().stat.statHealth;
		// Always draws five slots 59 pixels apart, filled for each remaining health point and
		// empty for the rest.
		for(int i = 0; i < 5; i++)
			if(i < health) GUI.DrawTexture(new Rect(Screen.width/2-150 + i*59, 0, 54, 54), GUI_health, ScaleMode.ScaleAndCrop);
			else GUI.DrawTexture(new Rect(Screen.width/2-150 + i*59, 0, 54, 54), GUI_health_lost, ScaleMode.ScaleAndCrop);
		
	}
}
