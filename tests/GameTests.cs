/*
 * Drives the game through the stub engine one frame at a time: each fact or theory case loads the
 * scene with MainScene.Load, presses Space to start, then reaches game state through
 * StepHandler.script and its References. Helpers put the hero and the first living jelly on chosen
 * cells with a chosen colour and health, and park every other jelly far off the floor so only the
 * chosen pair can meet. Engine state is static and shared, so tests run one after another.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	/// <summary>
	/// Runs one engine frame with at most one key; the default 0.03 s is added to Time.time, so the
	/// seconds argument is how tests wait for timed behaviour.
	/// </summary>
	static void Frame(KeyCode key = KeyCode.None, float seconds = 0.03f) { Application.Frame(seconds, key); }
	static References Ref { get { return StepHandler.script.@ref; } }
	static Player Hero { get { return StepHandler.script.character.Player.GetComponent<Player>(); } }
	/// <summary>
	/// Cells lie on the y = 0 plane; the stub's Vector3 equality allows 1e-5, so a position that
	/// reached a cell compares equal to At of it.
	/// </summary>
	static Vector3 At(float x, float z) { return new Vector3(x, 0, z); }
	static Material Colour(string name) { return Ref.JellyMaterials.First(m => m.name == name); }

	static void StartGame()
	{
		MainScene.Load();
		// The second frame runs Start and Update for behaviours made during the Space frame,
		// because Application.Frame only starts those it found when the frame began.
		Frame(KeyCode.Space);
		Frame();
	}

	// the first jelly of the floor, placed and coloured; the others are moved off the floor
	static Enemy Jelly(Vector3 at, string colour, int health)
	{
		// Destroyed jellies fail e != null through the engine's equality and drop out; At(99, 99)
		// is far outside the floor's -5..5 span and the stub's one-unit contact range.
		GameObject[] jellies = StepHandler.script.character.Enemies.Where(e => e != null).ToArray();
		foreach (GameObject other in jellies) other.transform.position = At(99, 99);
		// jellies[0] throws when no jelly is left, and because the first living one is always
		// taken, repeated calls in a test return the same jelly.
		Enemy jelly = jellies[0].GetComponent<Enemy>();
		jelly.transform.position = at;
		jelly.stat.statColor = Colour(colour);
		jelly.stat.statHealth = health;
		return jelly;
	}

	static Player PlaceHero(Vector3 at, string colour, int health)
	{
		Hero.SetPosition(at);
		Hero.stat.statColor = Colour(colour);
		Hero.stat.statHealth = health;
		return Hero;
	}

	// from the stairs up, a step towards the middle never reaches the stairs down
	static KeyCode Inward() { return Hero.transform.position.x > 0 ? KeyCode.A : KeyCode.D; }
	/// <summary>
	/// The cell one unit nearer x = 0, where the key from Inward should lead; e.g. from (-5, 2) it
	/// is (-4, 2), and at x = 0 both pick the +x side.
	/// </summary>
	static Vector3 Ahead() { Vector3 p = Hero.transform.position; return At(p.x > 0 ? p.x - 1 : p.x + 1, p.z); }

	static GameObject Stairs(Types type) { return Ref.GeneratedTiles.First(t => t != null && t.GetComponent<Tile>().type == type); }

	[Fact]
	public void MenuLightFlickersAndSpaceStartsAGameOnFloorOneWithTheHeroOnTheStairsUp()
	{
		MainScene.Load();
		Frame();
		Light light = Object.FindObjectsOfType<Light>().Single();
		float intensity = light.intensity;
		Frame();
		Assert.NotEqual(intensity, light.intensity);
		Frame(KeyCode.Space);
		Assert.Empty(Object.FindObjectsOfType<MenuController>());
		Assert.Equal(1, Ref.Level);
		Assert.Equal(Hero.transform.position, Stairs(Types.StairsUp).transform.position);
	}

	[Fact]
	public void AFloorIsElevenByElevenWithStairsApartAndAsManyColouredJelliesAsItsNumber()
	{
		StartGame();
		StepHandler.script.GenerateLevelForced = true;
		Frame();
		Frame();
		Assert.Equal(2, Ref.Level);
		// Counts tiles at height 0 inside -5..5 on both axes: 11 columns times 11 rows gives 121;
		// tiles above or outside that square are ignored.
		Assert.Equal(121, Ref.GeneratedTiles.Where(t => t.transform.position.y == 0).Select(t => t.transform.position)
			.Count(p => p.x >= -5 && p.x <= 5 && p.z >= -5 && p.z <= 5));
		Assert.Equal(Hero.transform.position, Stairs(Types.StairsUp).transform.position);
		Assert.True(Vector3.Distance(Stairs(Types.StairsUp).transform.position, Stairs(Types.StairsDown).transform.position) > 6);
		Enemy[] jellies = Object.FindObjectsOfType<Enemy>();
		Assert.Equal(2, jellies.Length);
		Assert.All(jellies, j => Assert.Contains(j.stat.statColor, Ref.JellyMaterials));
		Assert.All(jellies, j => Assert.Equal(2, j.stat.statHealth));
	}

	[Fact]
	public void AKeyMovesTheHeroOneCellOntoFreeFloorOnlyAndCountsATurn()
	{
		StartGame();
		Vector3 next = Ahead();
		Jelly(At(99, 99), "red", 1);
		Frame(Inward());
		Assert.Equal(next, Hero.transform.position);
		Assert.Equal(1, Ref.TurnTotal);

		// x = 5 is the floor's edge, so D, which would lead to x = 6, leaves the hero in place.
		PlaceHero(At(5, 0), "green", 5);
		Frame(KeyCode.D);
		Assert.Equal(At(5, 0), Hero.transform.position);
		// A green jelly with 9 health fills the cell W leads to, so that key is refused too.
		Jelly(At(5, 1), "green", 9);
		Frame(KeyCode.W);
		Assert.Equal(At(5, 0), Hero.transform.position);
		// Both refused keys still count: the total goes from 1 to 3.
		Assert.Equal(3, Ref.TurnTotal);
	}

	[Fact]
	public void JelliesStepOnEachHeroMoveAndEveryHalfSecondAfterItButNotWhenHit()
	{
		StartGame();
		Enemy jelly = Jelly(At(99, 99), "blue", 9);
		Frame(seconds: 2);
		Assert.Equal(1, jelly.AIRandom);
		// AIRandom is zeroed before each check, so a non-zero value afterwards shows the jelly
		// stepped in between.
		jelly.AIRandom = 0;
		Frame(Inward());
		Assert.NotEqual(0, jelly.AIRandom);
		jelly.AIRandom = 0;
		// 0.9 s after the move brings no step; 0.2 s more, 1.1 s in all, brings one, and a later
		// single frame of 0.6 s brings another.
		Frame(seconds: 0.9f);
		Assert.Equal(0, jelly.AIRandom);
		Frame(seconds: 0.2f);
		Assert.NotEqual(0, jelly.AIRandom);
		jelly.AIRandom = 0;
		Frame(seconds: 0.6f);
		Assert.NotEqual(0, jelly.AIRandom);

		PlaceHero(Hero.transform.position, "green", 5);
		// Jelly returns the first living jelly again, so this is the same object as jelly, now in
		// the hero's path; walking into it costs it 2 of its 9 health and it makes no step that
		// frame.
		Jelly(Ahead(), "blue", 9).AIRandom = 0;
		Frame(Inward());
		Assert.Equal(0, jelly.AIRandom);
		Assert.Equal(7, jelly.stat.statHealth);

		PlaceHero(At(0, 0), "green", 5);
		Jelly(At(2, 2), "blue", 9);
		Frame(seconds: 1.1f);
		// The jelly starts about 2.83 units away, the square root of 8, and must close to under
		// 2.5 within 1.1 s.
		Assert.True(Vector3.Distance(jelly.transform.position, At(0, 0)) < 2.5f);
	}

	[Fact]
	public void AStrongPairKillsTheJellyAttackedLeavingParticlesAndAPoint()
	{
		StartGame();
		PlaceHero(At(0, 0), "green", 5);
		GameObject jelly = Jelly(At(1, 0), "red", 9).gameObject;
		Frame(KeyCode.D);
		// The overloaded equality makes a destroyed GameObject equal null.
		Assert.True(jelly == null);
		Assert.Equal(1, Ref.Score_level);
		Assert.Equal(5, Hero.stat.statHealth);
		Assert.Contains(GameObject.FindObjectsOfType<Transform>(), t => t.name == "DeathParticles" && t.position == At(1, 0));
	}

	[Theory]
	[InlineData(true, "blue", "blue", 4, 8)]
	[InlineData(false, "blue", "blue", 4, 8)]
	[InlineData(true, "green", "blue", 5, 7)]
	[InlineData(false, "green", "blue", 3, 9)]
	[InlineData(false, "green", "red", 0, 9)]
	[InlineData(true, "red", "green", 5, 0)]
	[InlineData(true, "orange", "blue", 5, 0)]
	[InlineData(true, "blue", "orange", 5, 0)]
	[InlineData(true, "yellow", "magenda", 5, 0)]
	[InlineData(true, "magenda", "yellow", 5, 0)]
	public void ColoursDecideWhoIsHurtWhicheverSideAttacks(bool heroAttacks, string hero, string jelly, int heroHealth, int jellyHealth)
	{
		// Hero starts at 5 and jelly at 9; e.g. a green hero against a blue jelly takes nothing
		// and deals 2 when attacking, but takes 2 and deals nothing when attacked.
		StartGame();
		Player player = PlaceHero(At(0, 0), hero, 5);
		Enemy enemy = Jelly(At(1, 0), jelly, 9);
		StepHandler.script.ProcessAttack(heroAttacks, player, enemy);
		// Health at or below zero is read as 0, so a kill matches whatever the overshoot.
		Assert.Equal(heroHealth, player.stat.statHealth <= 0 ? 0 : player.stat.statHealth);
		Assert.Equal(jellyHealth, enemy.stat.statHealth <= 0 ? 0 : enemy.stat.statHealth);
	}

	[Fact]
	public void TheStairsDownLeadToTheNextFloorCarryingTheScoreAndHealingTheHero()
	{
		StartGame();
		Vector3 down = Stairs(Types.StairsDown).transform.position;
		Vector3 beside = At(down.x > 0 ? down.x - 1 : down.x + 1, down.z);
		Enemy jelly = Jelly(beside, "red", 9);
		// ProcessStep puts a jelly on the stairs down without moving the game to the next floor.
		StepHandler.script.ProcessStep(jelly.gameObject, down);
		Assert.Equal(down, jelly.transform.position);
		Assert.Equal(1, Ref.Level);
		Jelly(At(99, 99), "red", 9);
		PlaceHero(beside, "green", 3);
		// With 4 level points and 3 health, taking the stairs gives a total of 4, a fresh level
		// score of 0 and 4 health.
		Ref.Score_level = 4;
		Frame(down.x > 0 ? KeyCode.D : KeyCode.A);
		Assert.Equal(2, Ref.Level);
		Assert.Equal(4, Ref.Score_total);
		Assert.Equal(0, Ref.Score_level);
		Assert.Equal(4, Hero.stat.statHealth);
		Assert.Equal(down, Stairs(Types.StairsUp).transform.position);
		Assert.Equal(down, Hero.transform.position);

		Hero.stat.statHealth = 5;
		Hero.Heal();
		Assert.Equal(5, Hero.stat.statHealth);
	}

	[Fact]
	public void OnTheLastFloorTheHeroKillsTheKingAndWinsOnHisThrone()
	{
		StartGame();
		Ref.Level = 14;
		Ref.StairLocation = At(-5, -5);
		StepHandler.script.GenerateLevelForced = true;
		Frame();
		Frame();
		Assert.Equal(15, Ref.Level);
		Assert.DoesNotContain(Object.FindObjectsOfType<Tile>(), t => t.type == Types.StairsDown);
		Assert.Equal(At(0, 0), Object.FindObjectsOfType<ThroneController>().Single().transform.position);
		Enemy king = Object.FindObjectsOfType<Enemy>().Single(e => e.enemyType == EnemyTypes.King);
		Assert.Equal(At(0, 0), king.transform.position);
		foreach (Enemy other in Object.FindObjectsOfType<Enemy>().Where(e => e != king)) other.transform.position = At(99, 99);

		// Two Find calls, because the stub's Find takes only direct children, not a path.
		Renderer kingSkin = king.transform.Find("mesh_jelly").Find("jelly").renderer;
		// Clearing the material shows that the hit frame itself puts the king's stat colour back
		// on the skin, one of the jelly materials.
		kingSkin.material = null;
		king.stat.statColor = Colour("blue");
		PlaceHero(At(1, 0), "green", 5);
		Frame(KeyCode.A);
		Assert.Equal(1, king.stat.statHealth);
		Assert.Equal(king.stat.statColor, kingSkin.material);
		Assert.Contains(kingSkin.material, Ref.JellyMaterials);

		Ref.Score_total = 10;
		Hero.stat.statColor = king.stat.statColor;
		Frame(KeyCode.A);
		Assert.True(king == null);
		Frame(KeyCode.A);
		Frame();
		Assert.True(Ref.End);
		Assert.True(Hero.crown.activeSelf);
		Assert.Equal("The betrayer king is dead!", Ref.EndText.text);
		Assert.Equal("End score 55 (Score * Turn Bonus * King Bonus)", Ref.EndScore.text);
	}

	[Fact]
	public void TheGameEndsWhenTheHerosHealthReachesNothing()
	{
		StartGame();
		Enemy jelly = Jelly(At(1, 0), "blue", 9);
		PlaceHero(At(0, 0), "blue", 1);
		Ref.Score_total = 5;
		Frame(KeyCode.D);
		// Blue on blue costs the attacker 1, so attacking spends the hero's last health point and
		// his GameObject is deactivated.
		Assert.False(Hero.gameObject.activeInHierarchy);
		Assert.True(Ref.EndScreen.activeInHierarchy);
		Assert.Equal("You have failed in your task...", Ref.EndText.text);
		Assert.Equal("End score 10 (Score * Turn Bonus)", Ref.EndScore.text);
		// Once the game has ended, a jelly's Step gives Vector2.zero under the stub's per-axis
		// 1e-5 equality.
		Assert.Equal(Vector2.zero, jelly.Step());
	}

	[Fact]
	public void AfterTheEndSpaceBringsBackTheMenu()
	{
		StartGame();
		Frame(KeyCode.Space);
		Assert.Empty(Object.FindObjectsOfType<MenuController>());
		StepHandler.EndGame(false);
		Frame(KeyCode.Space);
		Assert.Single(Object.FindObjectsOfType<MenuController>());
		Assert.Empty(Object.FindObjectsOfType<StepHandler>());
	}

	[Fact]
	public void TheHudShowsTurnFloorScoresHeartsAndTheHeroMarkerBeforeTheFirstTurn()
	{
		StartGame();
		PlaceHero(At(0, 0), "green", 3);
		Frame();
		// drawn is cleared before each OnGUI pass, so it holds only this frame's draws in order;
		// at 3 health, 3 full hearts and 2 lost ones fill 5 slots.
		Assert.Equal(new[] { "Turn 0", "Floor 1", "0 Total", "0 Score", "hero_above", "health", "health", "health", "health_lost", "health_lost" }, GUI.drawn);
		PlaceHero(At(0, 5), "green", 3);
		Frame();
		// At z = 5 the marker switches from hero_above to hero_below.
		Assert.Contains("hero_below", GUI.drawn);
		Frame(KeyCode.W);
		Assert.DoesNotContain(GUI.drawn, d => d.StartsWith("hero"));
		Assert.Equal("Turn 1", GUI.drawn[0]);
	}

	[Fact]
	public void TheStairsUpAreHiddenWhileTheHeroStandsOnThem()
	{
		StartGame();
		Renderer visual = Stairs(Types.StairsUp).transform.Find("visual").renderer;
		Assert.False(visual.enabled);
		Jelly(At(99, 99), "red", 9);
		Vector3 start = Hero.transform.position;
		Frame(Inward());
		Frame();
		Assert.True(visual.enabled);
		Jelly(start, "red", 9);
		Frame();
		Assert.True(visual.enabled);
	}
}
