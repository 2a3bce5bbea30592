/*
 * Registers a builder for the level "main" and loads it, then renders the running scene as text.
 * Build makes a camera with a vignette, an inactive holder of templates (floor and stair tiles,
 * throne, two jelly enemies, death particles), a References bundle handed to the StepHandler, an
 * inactive Game object holding the hero, and an active Menu whose controller is given that Game
 * object. View reads whatever objects exist on each call, so its output follows state changes from
 * frame to frame.
 */
using System.Linq;
using System.Text;
using UnityEngine;

// The scene "main", built in code as the engine would load it, and what a screen of it shows.
public static class MainScene
{
	public static void Load()
	{
		// Build is stored under the name "main" before LoadLevel is asked for that same name.
		Application.levels["main"] = Build;
		Application.LoadLevel("main");
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	/// <summary>
	/// Every template made here carries an ID component set to the given kind and a Collider.
	/// </summary>
	static GameObject Prefab(GameObject prefabs, string name, IDs id)
	{
		GameObject prefab = Child(prefabs, name);
		prefab.AddComponent<ID>().type = id;
		prefab.AddComponent<Collider>();
		return prefab;
	}

	static GameObject Tile(GameObject prefabs, string name, Types type)
	{
		GameObject tile = Prefab(prefabs, name, IDs.Tile);
		tile.AddComponent<Tile>().type = type;
		return tile;
	}

	/// <summary>
	/// The renderer sits at mesh_jelly/jelly, the same nesting the hero's skin uses below; plain
	/// jellies get health 1, the king 3.
	/// </summary>
	static GameObject Jelly(GameObject prefabs, string name, EnemyTypes type, int health)
	{
		GameObject jelly = Prefab(prefabs, name, IDs.Enemy);
		Enemy enemy = jelly.AddComponent<Enemy>();
		enemy.enemyType = type;
		enemy.stat = new Statistics { statHealth = health };
		Child(Child(jelly, "mesh_jelly"), "jelly").AddComponent<Renderer>();
		return jelly;
	}

	static void Build()
	{
		GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.transform.position = new Vector3(0, 10, 0);
		camera.AddComponent<Camera>();
		Vignetting vignette = camera.AddComponent<Vignetting>();

		// prefabs stay out of the running scene under an inactive holder
		GameObject prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);
		GameObject stairsUp = Tile(prefabs, "StairsUp", Types.StairsUp);
		// Only the up-stairs tile has a trigger collider and a visual child.
		stairsUp.GetComponent<Collider>().isTrigger = true;
		stairsUp.AddComponent<drawingUpStairs>();
		Child(stairsUp, "visual").AddComponent<Renderer>();
		GameObject throne = Child(prefabs, "Throne");
		throne.AddComponent<ThroneController>();

		GameObject endScreen = new GameObject("EndScreen");
		References references = new References {
			JellyMaterials = new[] { "green", "red", "orange", "blue", "yellow", "magenda" }.Select(n => new Material { name = n }).ToArray(),
			FloorTile = Tile(prefabs, "FloorTile", Types.Corridor),
			StairsDown = Tile(prefabs, "StairsDown", Types.StairsDown),
			StairsUp = stairsUp,
			Throne = throne,
			Enemy = Jelly(prefabs, "Enemy", EnemyTypes.Jelly, 1),
			EnemyKing = Jelly(prefabs, "EnemyKing", EnemyTypes.King, 3),
			DeathParticles = Child(prefabs, "DeathParticles"),
			EndScreen = endScreen,
			EndText = Child(endScreen, "EndText").AddComponent<GUIText>(),
			EndScore = Child(endScreen, "EndScore").AddComponent<GUIText>(),
			Vignette = vignette };
		// Deactivated only after its two GUITexts are created and stored in references.
		endScreen.SetActive(false);

		GameObject game = new GameObject("Game");
		GameObject hero = Child(game, "Hero Jelly");
		hero.tag = "Player";
		hero.AddComponent<ID>().type = IDs.Player;
		Player player = hero.AddComponent<Player>();
		player.stat = new Statistics { statHealth = 5 };
		player.skin = Child(Child(hero, "mesh_jelly"), "jelly").AddComponent<Renderer>();
		player.crown = Child(hero, "crown");
		player.crown.SetActive(false);
		hero.AddComponent<Collider>();

		StepHandler stepHandler = Child(game, "StepHandler").AddComponent<StepHandler>();
		stepHandler.randomGenerator = true;
		stepHandler.@ref = references;
		stepHandler.character = new Characters { Player = hero };
		stepHandler.GUIFont = new Font();
		stepHandler.GUI_hero_above = new Texture2D { name = "hero_above" };
		stepHandler.GUI_hero_below = new Texture2D { name = "hero_below" };
		stepHandler.GUI_health = new Texture2D { name = "health" };
		stepHandler.GUI_health_lost = new Texture2D { name = "health_lost" };
		NewGameController newGame = game.AddComponent<NewGameController>();
		newGame.playerScript = player;
		newGame.stepHandlerScript = stepHandler;
		// The hero and StepHandler are built under Game while it is still active; Game is switched
		// off only after all its parts are set.
		game.SetActive(false);

		GameObject menu = new GameObject("Menu");
		menu.AddComponent<MenuController>().newGameScript = game;
		GameObject light = Child(menu, "Light");
		light.AddComponent<Light>();
		light.AddComponent<menuLightMover>();
	}

	// what a screen would show: the GUI drawn this frame, the GUITexts, and the floor seen from above
	public static string View()
	{
		StringBuilder view = new StringBuilder();
		// The prompt shows whenever any MenuController exists.
		if (Object.FindObjectsOfType<MenuController>().Length > 0) view.AppendLine("JELLYFISH - press space to start");
		if (GUI.drawn.Count > 0) view.AppendLine(string.Join(" | ", GUI.drawn));
		foreach (GUIText text in Object.FindObjectsOfType<GUIText>()) view.AppendLine(text.text);
		Tile[] tiles = Object.FindObjectsOfType<Tile>();
		if (tiles.Length == 0) return view.ToString();
		// The grid covers world x and z from -5 to 5, which Mark shifts by +5 into indices 0 to
		// 10.
		char[,] map = new char[11, 11];
		// Layers are drawn in order, so a later mark overwrites an earlier one: enemies cover
		// tiles and the hero covers everything.
		foreach (Tile tile in tiles) Mark(map, tile, tile.type == Types.StairsUp ? '<' : tile.type == Types.StairsDown ? '>' : '.');
		foreach (ThroneController throne in Object.FindObjectsOfType<ThroneController>()) Mark(map, throne, '#');
		foreach (Enemy enemy in Object.FindObjectsOfType<Enemy>())
		{
			// The first letter of the colour material names the enemy, for example "red" gives 'r'
			// and a red king 'R'; the six colour names all start with different letters.
			char letter = enemy.stat.statColor == null ? '?' : enemy.stat.statColor.name[0];
			Mark(map, enemy, enemy.enemyType == EnemyTypes.King ? char.ToUpper(letter) : letter);
		}
		Player[] heroes = Object.FindObjectsOfType<Player>();
		foreach (Player hero in heroes) Mark(map, hero, '@');
		// Rows run from z = 10 down, so larger z appears at the top; unmarked cells hold char 0
		// and print as spaces.
		for (int z = 10; z >= 0; z--)
		{
			for (int x = 0; x < 11; x++) view.Append(map[x, z] == 0 ? ' ' : map[x, z]);
			view.AppendLine();
		}
		// Only the first hero found is named.
		if (heroes.Length > 0) view.AppendLine("You are " + heroes[0].stat.statColor.name);
		return view.ToString();
	}

	static void Mark(char[,] map, Component thing, char sign)
	{
		Vector3 p = thing.transform.position;
		// Math.Round rounds halves to even, so 2.5 maps to 2. For example, (-2.4, 0, 4.6) gives x
		// = -2 + 5 = 3 and z = 5 + 5 = 10.
		int x = (int)System.Math.Round(p.x) + 5, z = (int)System.Math.Round(p.z) + 5;
		// Objects at y = -1 or below, or outside the grid, are left off the map.
		if (p.y > -1 && x >= 0 && x < 11 && z >= 0 && z < 11) map[x, z] = sign;
	}
}
