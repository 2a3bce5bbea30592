using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	static void Frame(KeyCode key = KeyCode.None, float seconds = 0.03f) { Application.Frame(seconds, key); }

	[Fact]
	public void SpaceStartsAGameOnFloorOneWithTheHeroOnTheStairsUp()
	{
		MainScene.Load();
		Frame();
		Assert.Single(Object.FindObjectsOfType<MenuController>());
		Frame(KeyCode.Space);
		Assert.Empty(Object.FindObjectsOfType<MenuController>());
		References game = StepHandler.script.@ref;
		Assert.Equal(1, game.Level);
		Vector3 hero = StepHandler.script.character.Player.transform.position;
		Assert.Contains(game.GeneratedTiles, t => t.GetComponent<Tile>().type == Types.StairsUp && t.transform.position == hero);
	}
}
